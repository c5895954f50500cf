// Stand-in for the Unity engine (UnityEngine): sprites, textures (PNG encoding), materials, renderers, cameras, canvas, audio, particles and animator.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		byte[] rgba;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			rgba = new byte[width * height * 4];
		}

		// Nothing is drawn: the screen reads as the main camera's background colour.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Camera cam = Camera.main;
			Color c = cam != null ? cam.backgroundColor : Color.black;
			byte[] px = { Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a) };
			for (int y = 0; y < (int)source.height && destY + y < height; y++)
			{
				for (int x = 0; x < (int)source.width && destX + x < width; x++)
				{
					Array.Copy(px, 0, rgba, ((destY + y) * width + destX + x) * 4, 4);
				}
			}
		}

		static byte Byte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);

		/// <summary>
		/// Does nothing, because the pixels live only in the array that EncodeToPNG reads. In
		/// Unity, Apply uploads the pixel changes to the GPU.
		/// </summary>
		public void Apply()
		{
		}

		// A real PNG (8-bit RGBA, rows top first) of the pixels.
		public byte[] EncodeToPNG()
		{
			var raw = new byte[height * (width * 4 + 1)];
			for (int y = 0; y < height; y++)
			{
				Array.Copy(rgba, (height - 1 - y) * width * 4, raw, y * (width * 4 + 1) + 1, width * 4);
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true))
			{
				z.Write(raw, 0, raw.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] block = new byte[data.Length + 12];
			BigEndian(block, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
			{
				block[4 + i] = (byte)type[i];
			}
			data.CopyTo(block, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < data.Length + 8; i++)
			{
				crc ^= block[i];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			BigEndian(block, data.Length + 8, ~crc);
			s.Write(block, 0, block.Length);
		}
	}

	// Keeps the values set on it, to be read back.
	public class Material : Object
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		public int renderQueue = -1;

		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetVector(string name, Vector4 value) => values[name] = value;
		public void SetFloat(string name, float value) => values[name] = value;
		public void SetTexture(string name, Texture value) => values[name] = value;
		public Vector4 GetVector(string name) => values.TryGetValue(name, out object v) && v is Vector4 x ? x : default(Vector4);
		public float GetFloat(string name) => values.TryGetValue(name, out object v) && v is float f ? f : 0;
		public Texture GetTexture(string name) => values.TryGetValue(name, out object v) ? v as Texture : null;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class TrailRenderer : Renderer
	{
		/// <summary>
		/// Empty because no trail points are kept here, while Unity's Clear removes every point of
		/// the trail.
		/// </summary>
		public void Clear()
		{
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor = Color.black;
		public float fieldOfView = 60;

		// The first active, enabled camera on an object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera cam = go.GetComponent<Camera>();
						if (cam != null && cam.enabled)
						{
							return cam;
						}
					}
				}
				return null;
			}
		}

		// A perspective projection by the camera's transform and fieldOfView; z is the depth.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * p.z, w = h * Screen.width / Screen.height;
			return new Vector3((p.x / w + 1) / 2 * Screen.width, (p.y / h + 1) / 2 * Screen.height, p.z);
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		public float planeDistance = 100;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		// Names of the clips heard, in order.
		public static List<string> played = new List<string>();
		public AudioClip clip;
		public bool mute;

		public void Play() => Sound(clip);
		public void PlayOneShot(AudioClip clip) => Sound(clip);

		void Sound(AudioClip c)
		{
			if (c != null && !mute && isActiveAndEnabled)
			{
				played.Add(c.name);
				Console.WriteLine("[Sound] " + c.name);
			}
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("[Particles] " + name + " play");
		}

		public void Stop() => isPlaying = false;
	}

	public class Animator : Behaviour
	{
		static Dictionary<int, string> names = new Dictionary<int, string>();
		// What was asked of this animator, e.g. "play CircleObstacle", "trigger isTrigger".
		public List<string> calls = new List<string>();

		public static int StringToHash(string name)
		{
			// Uses its own rolling hash and records the name so Play can print it. The numbers
			// differ from those Unity's StringToHash gives for the same name.
			int hash = name.Aggregate(17, (h, c) => unchecked(h * 31 + c));
			names[hash] = name;
			return hash;
		}

		public void Play(int stateNameHash) => Record("play " + (names.TryGetValue(stateNameHash, out string state) ? state : stateNameHash.ToString()));

		public void SetTrigger(string name) => Record("trigger " + name);

		void Record(string call)
		{
			calls.Add(call);
			Console.WriteLine("[Animator] " + name + " " + call);
		}
	}
}
