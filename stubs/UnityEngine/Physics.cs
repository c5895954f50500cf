// Stand-in for the Unity engine (UnityEngine): colliders, a plain raycast over box colliders, layer masks and rigidbodies.
namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Collider2D : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		// The nearest active box collider on a layer in the mask whose world box (rotation ignored) the ray enters.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			hitInfo = default(RaycastHit);
			Vector3 d = direction.normalized;
			if (d == Vector3.zero)
			{
				return false;
			}
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					if (c is BoxCollider box && box.enabled && !box.destroyed)
					{
						Vector3 scale = go.transform.lossyScale;
						Vector3 center = go.transform.position + Vector3.Scale(box.center, scale);
						Vector3 half = Vector3.Scale(box.size, scale) / 2;
						float t = Enter(origin, d, center, half);
						if (t >= 0 && t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
						{
							hitInfo = new RaycastHit { collider = box, point = origin + d * t, distance = t };
						}
					}
				}
			}
			return hitInfo.collider != null;
		}

		// Distance along the ray to where it enters the box, or -1 (also when it starts inside).
		static float Enter(Vector3 o, Vector3 d, Vector3 c, Vector3 half)
		{
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, cs = { c.x, c.y, c.z }, hs = { half.x, half.y, half.z };
			for (int i = 0; i < 3; i++)
			{
				float min = cs[i] - Mathf.Abs(hs[i]), max = cs[i] + Mathf.Abs(hs[i]);
				if (Mathf.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < min || os[i] > max)
					{
						return -1;
					}
					continue;
				}
				float t1 = (min - os[i]) / ds[i], t2 = (max - os[i]) / ds[i];
				enter = Mathf.Max(enter, Mathf.Min(t1, t2));
				exit = Mathf.Min(exit, Mathf.Max(t1, t2));
			}
			return enter <= exit ? enter : -1;
		}
	}

	public class Rigidbody : Component
	{
		public void MovePosition(Vector3 position) => transform.position = position;
		public void MoveRotation(Quaternion rot) => transform.rotation = rot;
	}

	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public float angularVelocity;
		public float angularDrag = 0.05f;

		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) => angularVelocity += torque;

		// One fixed step: turn by the angular velocity (degrees/s) about z, then let the drag slow it.
		internal void Step(float dt)
		{
			transform.localRotation = transform.localRotation * Quaternion.Euler(0, 0, angularVelocity * dt);
			angularVelocity *= 1 / (1 + dt * angularDrag);
		}
	}
}
