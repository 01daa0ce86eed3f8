// Stand-in for the Unity engine (UnityEngine): Collider, kept plain: an axis-aligned world box. A plain
// Collider spans its transform (centre = position, size = lossyScale); BoxCollider gives its own box.
// A rotated box is enclosed by the smallest axis-aligned box around it.
namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;

		// Unity toggles colliders without OnEnable/OnDisable messages.
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get
			{
				Vector3 center, extents;
				GetWorldBox(out center, out extents);
				return new Bounds(center, extents * 2f);
			}
		}

		// The box in the transform's local frame, already scaled: world centre and half-size along the local axes.
		internal virtual void GetLocalBox(Transform t, out Vector3 center, out Vector3 halfSize)
		{
			center = t.position;
			halfSize = t.lossyScale * 0.5f;
		}

		internal void GetWorldBox(out Vector3 center, out Vector3 extents)
		{
			Transform t = transform;
			Vector3 h;
			GetLocalBox(t, out center, out h);
			h = new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z));
			Quaternion q = t.rotation;
			if (q.x == 0f && q.y == 0f && q.z == 0f)
			{
				extents = h;
				return;
			}
			Vector3 r = q * Vector3.right, u = q * Vector3.up, f = q * Vector3.forward;
			extents = new Vector3(
				Mathf.Abs(r.x) * h.x + Mathf.Abs(u.x) * h.y + Mathf.Abs(f.x) * h.z,
				Mathf.Abs(r.y) * h.x + Mathf.Abs(u.y) * h.y + Mathf.Abs(f.y) * h.z,
				Mathf.Abs(r.z) * h.x + Mathf.Abs(u.z) * h.y + Mathf.Abs(f.z) * h.z);
		}

		// Takes part in physics: enabled, alive, on an active object.
		internal bool IsLive { get { return this != null && m_Enabled && gameObject.activeInHierarchy; } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (!IsLive) return false;
			Vector3 center, extents;
			GetWorldBox(out center, out extents);
			return RaycastBox(this, center, extents, ray, distance, out hitInfo);
		}

		// Slab test against a world box; as in Unity a ray that starts inside the box does not hit it.
		internal static bool RaycastBox(Collider c, Vector3 center, Vector3 extents, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = ray.origin, d = ray.direction;
			Vector3 b0 = center - extents, b1 = center + extents;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < b0[i] || o[i] > b1[i]) return false;
					continue;
				}
				float t1 = (b0[i] - o[i]) / d[i];
				float t2 = (b1[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tMin) { tMin = t1; axis = i; }
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (axis < 0 || tMin < 0f || tMin > maxDistance) return false;
			hit = new RaycastHit(ray.GetPoint(tMin), tMin, c);
			return true;
		}
	}
}
