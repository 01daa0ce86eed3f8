// Stand-in for the Unity engine (UnityEngine): Object, the base of everything the engine owns. A destroyed
// object compares equal to null and converts to false, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId = 1;

		[NonSerialized] internal int m_InstanceID;
		[NonSerialized] internal bool m_Destroyed;
		string m_Name = "";

		/// <summary>
		/// IDs count up from 1 for every object, clones included; Unity assigns them itself and
		/// gives runtime-created objects negative ones.
		/// </summary>
		public Object() { m_InstanceID = s_NextId++; }

		internal virtual Object CloneShallow()
		{
			Object o = (Object)MemberwiseClone();
			o.m_InstanceID = s_NextId++;
			return o;
		}

		/// <summary>
		/// Here name still reads and writes after Destroy; Unity throws a MissingReferenceException
		/// instead.
		/// </summary>
		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override bool Equals(object o)
		{
			Object rhs = o as Object;
			if (rhs == null && o != null && !(o is Object)) return false;
			return Compare(this, rhs);
		}

		static bool Compare(Object x, Object y)
		{
			bool xNull = (object)x == null || x.m_Destroyed;
			bool yNull = (object)y == null || y.m_Destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator ==(Object x, Object y) { return Compare(x, y); }
		public static bool operator !=(Object x, Object y) { return !Compare(x, y); }
		public static implicit operator bool(Object exists) { return (object)exists != null && !exists.m_Destroyed; }

		public static Object Instantiate(Object original)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Instantiate(original, true, position, rotation);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null) return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null) go = c.gameObject;
			if (go == null) return;
			go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjectsOfType(type); }

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = Engine.FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
	}
}
