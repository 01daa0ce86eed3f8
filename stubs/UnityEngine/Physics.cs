// Stand-in for the Unity engine (UnityEngine): Physics, kept plain. Raycasts test the colliders' world boxes;
// Simulate (called by the frame loop once a frame, before Update) moves rigidbodies, then turns starting and
// ending box overlaps into OnTriggerEnter/Exit and OnCollisionEnter/Exit messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);



		// ---- raycasts ----

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}

		// The nearest hit among the live colliders whose layer is in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 center, extents;
				c.GetWorldBox(out center, out extents);
				RaycastHit hit;
				if (Collider.RaycastBox(c, center, extents, ray, distance, out hit) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		// Every hit, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 center, extents;
				c.GetWorldBox(out center, out extents);
				RaycastHit hit;
				if (Collider.RaycastBox(c, center, extents, ray, distance, out hit)) hits.Add(hit);
			}
			// The nearest-first sort is this stub's own; Unity's RaycastAll returns hits in no set
			// order.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = o as Collider;
				if (c != null && c.IsLive) list.Add(c);
			}
			return list;
		}

		// ---- the frame's simulation ----

		sealed class PairComparer : IEqualityComparer<Pair>
		{
			public bool Equals(Pair p, Pair q) { return (ReferenceEquals(p.a, q.a) && ReferenceEquals(p.b, q.b)) || (ReferenceEquals(p.a, q.b) && ReferenceEquals(p.b, q.a)); }
			public int GetHashCode(Pair p) { return RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b); }
		}

		struct Pair
		{
			public Collider a, b;
			public bool trigger;
		}

		struct Entry
		{
			public Collider collider;
			public Rigidbody body;
			public Vector3 min, max;
		}

		static HashSet<Pair> s_Overlaps = new HashSet<Pair>(new PairComparer());

		public static void Simulate()
		{
			// Physics advances once a frame by the frame's deltaTime here; Unity steps it in fixed
			// steps of Time.fixedDeltaTime, zero or more times a frame.
			float dt = Time.deltaTime;
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody body = o as Rigidbody;
				if (body != null) body.Step(dt);
			}

			List<Entry> entries = new List<Entry>();
			foreach (Collider c in LiveColliders())
			{
				Vector3 center, extents;
				c.GetWorldBox(out center, out extents);
				Entry e;
				e.collider = c;
				e.body = c.attachedRigidbody;
				e.min = center - extents;
				e.max = center + extents;
				entries.Add(e);
			}

			// Sweep and prune along the axis where the boxes spread most.
			int axis = SpreadAxis(entries);
			entries.Sort((p, q) => p.min[axis].CompareTo(q.min[axis]));
			HashSet<Pair> now = new HashSet<Pair>(new PairComparer());
			int n = entries.Count;
			for (int i = 0; i < n; i++)
			{
				Entry a = entries[i];
				float end = a.max[axis];
				for (int j = i + 1; j < n; j++)
				{
					Entry b = entries[j];
					if (b.min[axis] > end) break;
					if (a.body == null && b.body == null) continue;
					if (a.body != null && ReferenceEquals(a.body, b.body)) continue;
					if (a.min.x > b.max.x || a.max.x < b.min.x || a.min.y > b.max.y || a.max.y < b.min.y || a.min.z > b.max.z || a.max.z < b.min.z) continue;
					Pair p;
					p.a = a.collider;
					p.b = b.collider;
					p.trigger = a.collider.isTrigger || b.collider.isTrigger;
					now.Add(p);
				}
			}

			List<Pair> exits = new List<Pair>();
			foreach (Pair p in s_Overlaps)
			{
				// A collider destroyed, disabled or deactivated just drops its pairs, as in Unity.
				if (!now.Contains(p) && p.a.IsLive && p.b.IsLive) exits.Add(p);
			}
			List<Pair> enters = new List<Pair>();
			foreach (Pair p in now)
			{
				if (!s_Overlaps.Contains(p)) enters.Add(p);
			}
			s_Overlaps = now;

			// Only enter and exit messages are sent; Unity also sends OnTriggerStay and
			// OnCollisionStay every physics step while a pair keeps overlapping.
			foreach (Pair p in exits) Send(p, false);
			foreach (Pair p in enters) Send(p, true);
		}

		static int SpreadAxis(List<Entry> entries)
		{
			if (entries.Count == 0) return 0;
			Vector3 lo = entries[0].min, hi = entries[0].max;
			foreach (Entry e in entries)
			{
				lo = Vector3.Min(lo, e.min);
				hi = Vector3.Max(hi, e.max);
			}
			Vector3 s = hi - lo;
			if (s.x >= s.y && s.x >= s.z) return 0;
			return s.y >= s.z ? 1 : 2;
		}

		static void Send(Pair p, bool enter)
		{
			if (p.trigger)
			{
				string message = enter ? "OnTriggerEnter" : "OnTriggerExit";
				SendTo(p.a, message, p.b);
				SendTo(p.b, message, p.a);
			}
			else
			{
				string message = enter ? "OnCollisionEnter" : "OnCollisionExit";
				SendTo(p.a, message, new Collision(p.b));
				SendTo(p.b, message, new Collision(p.a));
			}
		}

		// To the collider's object, and to its rigidbody's object when that is another one.
		static void SendTo(Collider c, string message, object arg)
		{
			if (c == null) return;
			GameObject go = c.gameObject;
			Rigidbody body = c.attachedRigidbody;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != go) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
