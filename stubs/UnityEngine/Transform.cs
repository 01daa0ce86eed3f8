// Stand-in for the Unity engine (UnityEngine): Transform, the position, rotation and scale of a GameObject
// relative to its parent, and the hierarchy. World values are computed from the parent chain when asked
// (points exactly; lossyScale per axis, ignoring skew). Assigning parent keeps the world pose, as in Unity 4.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = Normalized(value); } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get
			{
				Vector3 p = m_LocalPosition;
				for (Transform t = m_Parent; t != null; t = t.m_Parent) p = t.ToParent(p);
				return p;
			}
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get
			{
				Quaternion q = m_LocalRotation;
				for (Transform t = m_Parent; t != null; t = t.m_Parent) q = t.m_LocalRotation * q;
				return q;
			}
			set { m_LocalRotation = Normalized(m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value); }
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_LocalScale;
				for (Transform t = m_Parent; t != null; t = t.m_Parent) s = Mul(t.m_LocalScale, s);
				return s;
			}
		}

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (ReferenceEquals(value, m_Parent)) return;
				for (Transform t = value; t != null; t = t.m_Parent)
				{
					if (ReferenceEquals(t, this))
					{
						Debug.LogError("Cannot make " + name + " a child of its own descendant.");
						return;
					}
				}
				Vector3 p = position;
				Quaternion q = rotation;
				Vector3 s = lossyScale;
				if (m_Parent != null) m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (value != null) value.m_Children.Add(this);
				position = p;
				rotation = q;
				m_LocalScale = value == null ? s : Div(s, value.lossyScale);
				Engine.HierarchyChanged(m_GameObject);
			}
		}

		// Sets the parent without touching the local values (used when copying hierarchies).
		internal void AttachTo(Transform parent)
		{
			m_Parent = parent;
			parent.m_Children.Add(this);
		}

		internal void DetachFromParent()
		{
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = null;
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }

		// A child by name, inactive ones too; "a/b" walks down a path.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform child in t.m_Children)
				{
					if (child.name == part) { next = child; break; }
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		/// <summary>
		/// Enumerates a copy of the child list taken when the loop starts, so every child present
		/// at that moment is visited even if children are reparented during the loop. Unity's
		/// enumerator reads the live hierarchy by index instead, so there, detaching a child inside
		/// the loop makes the loop skip the next child.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		// ---- moving ----

		public void Rotate(Vector3 eulerAngles) { localRotation = m_LocalRotation * Quaternion.Euler(eulerAngles); }
		public void Rotate(Vector3 axis, float angle) { localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }

		// Unity 3 form: turns about the world axis through the object's own position, by degrees.
		[Obsolete("use Transform.Rotate instead.")]
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.x == 0f && d.y == 0f && d.z == 0f) return;
			rotation = Quaternion.LookRotation(d, worldUp);
		}

		// ---- space conversion ----

		Vector3 ToParent(Vector3 p) { return m_LocalRotation * Mul(m_LocalScale, p) + m_LocalPosition; }
		Vector3 FromParent(Vector3 p) { return Div(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale); }

		public Vector3 TransformPoint(Vector3 position)
		{
			for (Transform t = this; t != null; t = t.m_Parent) position = t.ToParent(position);
			return position;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			if (m_Parent != null) position = m_Parent.InverseTransformPoint(position);
			return FromParent(position);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
		public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
		}

		static Quaternion Normalized(Quaternion q)
		{
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (m < 1E-12f) return Quaternion.identity;
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
	}
}
