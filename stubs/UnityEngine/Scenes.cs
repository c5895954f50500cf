// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes the host registers and builds in code, and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
		public string name { get; internal set; }
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		static Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string name, Action build)>();
		static Scene active = new Scene { buildIndex = -1, name = "" };
		static int? pending;
		static bool loading;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		// The host's call: a scene as the engine would load it from its file.
		public static void AddScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

		public static Scene GetActiveScene() => active;

		public static void LoadScene(int sceneBuildIndex)
		{
			if (!scenes.ContainsKey(sceneBuildIndex))
			{
				throw new ArgumentException("Scene " + sceneBuildIndex + " is not registered.");
			}
			pending = sceneBuildIndex;
			if (!Engine.inFrame && !loading)
			{
				RunPending();
			}
		}

		public static void LoadScene(string sceneName)
		{
			foreach (KeyValuePair<int, (string name, Action build)> scene in scenes)
			{
				if (scene.Value.name == sceneName)
				{
					LoadScene(scene.Key);
					return;
				}
			}
			throw new ArgumentException("Scene '" + sceneName + "' is not registered.");
		}

		// Inside a frame a load waits for the frame's end; the engine calls this then.
		internal static void RunPending()
		{
			while (pending != null)
			{
				int index = pending.Value;
				pending = null;
				Load(index);
			}
		}

		static void Load(int index)
		{
			loading = true;
			try
			{
				active = new Scene { buildIndex = index, name = scenes[index].name };
				foreach (GameObject go in Engine.objects.ToArray())
				{
					if (!go.destroyed && go.transform.parent == null && !go.keep)
					{
						Object.Destroy(go);
					}
				}
				Engine.objects.RemoveAll(g => g.destroyed);
				Engine.building++;
				try
				{
					scenes[index].build();
				}
				finally
				{
					Engine.building--;
				}
				Engine.WakeAll();
				try
				{
					sceneLoaded?.Invoke(active, LoadSceneMode.Single);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				Engine.SendToAll("OnLevelWasLoaded", index);
			}
			finally
			{
				loading = false;
			}
		}
	}
}
