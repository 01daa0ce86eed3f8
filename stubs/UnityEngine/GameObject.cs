// Stand-in for the Unity engine (UnityEngine): GameObject, a named node holding components, with its own
// and inherited active state, tag and layer, lookups by name and tag, and messages by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform m_Transform;
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_ActiveInHierarchy = true;
		internal bool m_IsPrefab;
		internal bool m_DontDestroyOnLoad;
		internal bool m_MadeByBuilder;      // created while a scene builder ran
		internal bool m_SceneAsset;         // a prefab root made by a builder: goes with its scene
		internal int m_Layer;
		internal string m_Tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			Engine.RegisterGameObject(this);
			m_Transform = (Transform)Engine.CreateComponent(this, typeof(Transform));
		}

		// Used by Instantiate: the transform is copied in later.
		internal GameObject(bool forClone)
		{
			Engine.RegisterGameObject(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }

		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		/// <summary>
		/// This stub accepts any tag string and stores null as "Untagged"; Unity throws for a tag
		/// that is not defined in its tag manager.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveInHierarchy && !m_Destroyed; } }

		// Unity 4 kept the 3.x property: reading gives activeInHierarchy, writing works like SetActive.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			// On a destroyed object this stub returns without doing anything; Unity throws a
			// MissingReferenceException when a destroyed GameObject is used.
			if (m_Destroyed || m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.UpdateActive(this);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return m_Transform;
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			}
			Component c = Engine.CreateComponent(this, componentType);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			List<Component> list = m_Components;
			for (int i = 0; i < list.Count; i++)
			{
				T c = list[i] as T;
				if (c != null) return c;
			}
			return null;
		}

		public Component GetComponent(Type type)
		{
			List<Component> list = m_Components;
			for (int i = 0; i < list.Count; i++)
			{
				if (type.IsInstanceOfType(list[i])) return list[i];
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> result = new List<T>();
			foreach (Component c in m_Components)
			{
				T t = c as T;
				if (t != null) result.Add(t);
			}
			return result.ToArray();
		}

		// Depth first from this object, active objects only.
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in m_Transform.m_Children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<Component> result = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, result);
			T[] array = new T[result.Count];
			for (int i = 0; i < array.Length; i++) array[i] = (T)result[i];
			return array;
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> result)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c)) result.Add(c);
			}
			foreach (Transform child in m_Transform.m_Children) child.gameObject.CollectInChildren(type, includeInactive, result);
		}

		// ---- shortcuts (Unity 4) ----

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// ---- messages ----

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options); }

		public void BroadcastMessage(string methodName, object parameter) { Messages.Broadcast(this, methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messages.Broadcast(this, methodName, parameter, options); }

		// ---- finding ----

		// An active scene object by name, or by a path such as "a/b" ("/a/b" starts at a root).
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rootOnly = name.StartsWith("/");
			if (rootOnly) name = name.Substring(1);
			int slash = name.IndexOf('/');
			string first = slash < 0 ? name : name.Substring(0, slash);
			string rest = slash < 0 ? null : name.Substring(slash + 1);
			foreach (GameObject go in Engine.LiveGameObjects())
			{
				if (go.name != first || !go.activeInHierarchy) continue;
				if (rootOnly && go.m_Transform.m_Parent != null) continue;
				if (rest == null) return go;
				Transform t = go.m_Transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		/// <summary>
		/// This stub gives null both for a tag that no active object carries and for a tag that was
		/// never defined; Unity returns null only in the first case and throws for an undefined
		/// tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.LiveGameObjects())
			{
				if (go.m_Tag == tag && go.activeInHierarchy) return go;
			}
			return null;
		}
	}
}
