// Stand-in for the Unity engine (UnityEngine): the engine's object bookkeeping. Every GameObject and
// component is registered here (components indexed by type), woken (Awake, OnEnable) when its object is
// first active, told when it is enabled or disabled, and destroyed at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Engine
	{
		static List<GameObject> s_GameObjects = new List<GameObject>();
		static Dictionary<Type, List<Component>> s_ByType = new Dictionary<Type, List<Component>>();
		static Dictionary<Type, List<Type>> s_Assignable = new Dictionary<Type, List<Type>>();
		static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<MonoBehaviour> s_Updaters = new List<MonoBehaviour>();
		static List<MonoBehaviour> s_LateUpdaters = new List<MonoBehaviour>();
		static List<MonoBehaviour> s_ToStart = new List<MonoBehaviour>();
		static List<Component> s_PendingWake = new List<Component>();
		static HashSet<Component> s_Pending = new HashSet<Component>(ReferenceEqualityComparer.Instance);
		static List<Object> s_DestroyQueue = new List<Object>();
		static List<KeyValuePair<Object, double>> s_DelayedDestroy = new List<KeyValuePair<Object, double>>();
		static bool s_DeferWake;     // a scene builder is running: wake after it returns
		static bool s_InBuilder;
		static int s_Dead;

		internal static void RegisterGameObject(GameObject go)
		{
			go.m_MadeByBuilder = s_InBuilder;
			s_GameObjects.Add(go);
		}

		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			List<Component> bucket;
			if (!s_ByType.TryGetValue(type, out bucket))
			{
				bucket = new List<Component>();
				s_ByType[type] = bucket;
				s_Assignable.Clear();
			}
			bucket.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.m_Methods = Messages.GetLifecycle(type);
				s_Behaviours.Add(mb);
				if (mb.m_Methods.Update != null) s_Updaters.Add(mb);
				if (mb.m_Methods.LateUpdate != null) s_LateUpdaters.Add(mb);
			}
			return c;
		}

		// A component added by AddComponent: wakes now if its object is active, or after the running builder.
		internal static void ComponentAdded(Component c)
		{
			GameObject go = c.m_GameObject;
			if (go.m_IsPrefab) return;
			if (s_DeferWake) Pend(c);
			else Wake(new List<Component> { c });
		}

		static void Pend(Component c)
		{
			if (s_Pending.Add(c)) s_PendingWake.Add(c);
		}

		// Awake for every component of the list on an active live object, then OnEnable for the enabled
		// ones: so a script's OnEnable can rely on what the others set up in Awake.
		static void Wake(List<Component> list)
		{
			foreach (Component c in list)
			{
				GameObject go = c.m_GameObject;
				if (c.m_Awoken || c.m_Destroyed || go.m_IsPrefab || !go.m_ActiveInHierarchy) continue;
				c.m_Awoken = true;
				c.InternalAwake();
			}
			foreach (Component c in list)
			{
				Behaviour b = c as Behaviour;
				if (b != null) RefreshEnabled(b);
			}
		}

		static void WakePending()
		{
			List<Component> list = s_PendingWake;
			s_PendingWake = new List<Component>();
			s_Pending.Clear();
			Wake(list);
		}

		// Copies made by Instantiate wake together once all their state is in place.
		internal static void WakeCopies(List<Component> copies)
		{
			if (!s_DeferWake)
			{
				Wake(copies);
				return;
			}
			foreach (Component c in copies) Pend(c);
		}

		// OnEnable/OnDisable when "enabled, awake and on an active live object" changes.
		internal static void RefreshEnabled(Behaviour b)
		{
			GameObject go = b.m_GameObject;
			bool on = b.m_Awoken && !b.m_Destroyed && b.m_Enabled && go.m_ActiveInHierarchy && !go.m_IsPrefab;
			if (on == b.m_EnabledNotified) return;
			b.m_EnabledNotified = on;
			if (on)
			{
				b.InternalEnable();
				MonoBehaviour mb = b as MonoBehaviour;
				if (mb != null && !mb.m_Started) s_ToStart.Add(mb);
			}
			else b.InternalDisable();
		}

		// After SetActive or a parent change: updates activeInHierarchy below go, then wakes, enables or
		// disables the components whose object changed, stopping the coroutines of deactivated ones.
		internal static void UpdateActive(GameObject go)
		{
			List<GameObject> changed = new List<GameObject>();
			CollectActiveChanges(go, changed);
			if (changed.Count == 0 || go.m_IsPrefab) return;
			List<Component> activated = new List<Component>();
			foreach (GameObject g in changed)
			{
				if (g.m_Destroyed) continue;
				foreach (Component c in g.m_Components.ToArray())
				{
					if (c.m_Destroyed) continue;
					if (g.m_ActiveInHierarchy)
					{
						if (!c.m_Awoken && s_DeferWake) Pend(c);
						else activated.Add(c);
						continue;
					}
					Behaviour b = c as Behaviour;
					if (b != null) RefreshEnabled(b);
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) Coroutines.Stop(mb);
				}
			}
			if (activated.Count > 0) Wake(activated);
		}

		static void CollectActiveChanges(GameObject go, List<GameObject> changed)
		{
			Transform parent = go.m_Transform.m_Parent;
			bool now = go.m_ActiveSelf && (parent == null || parent.m_GameObject.m_ActiveInHierarchy);
			if (now == go.m_ActiveInHierarchy) return;
			go.m_ActiveInHierarchy = now;
			changed.Add(go);
			foreach (Transform child in go.m_Transform.m_Children) CollectActiveChanges(child.m_GameObject, changed);
		}

		internal static void HierarchyChanged(GameObject go)
		{
			Transform parent = go.m_Transform.m_Parent;
			if (parent != null && parent.m_GameObject.m_IsPrefab != go.m_IsPrefab) SetPrefab(go, parent.m_GameObject.m_IsPrefab);
			UpdateActive(go);
		}

		static void SetPrefab(GameObject go, bool prefab)
		{
			go.m_IsPrefab = prefab;
			if (prefab)
			{
				foreach (Component c in go.m_Components)
				{
					Behaviour b = c as Behaviour;
					if (b != null) b.m_EnabledNotified = false;
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) Coroutines.Stop(mb);
				}
			}
			foreach (Transform child in go.m_Transform.m_Children) SetPrefab(child.m_GameObject, prefab);
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj, float t)
		{
			if (t > 0f) s_DelayedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
			else s_DestroyQueue.Add(obj);
		}

		// OnDisable and OnDestroy first (the object still counts as alive in them), then gone.
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> all = new List<GameObject>();
				CollectTree(go, all);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components.ToArray()) Farewell(c);
				}
				go.m_Transform.DetachFromParent();
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components) Kill(c);
					g.m_Destroyed = true;
					s_Dead++;
				}
			}
			else if (comp != null)
			{
				Farewell(comp);
				comp.m_GameObject.m_Components.Remove(comp);
				Kill(comp);
			}
			else obj.m_Destroyed = true;
		}

		static void CollectTree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.m_Transform.m_Children) CollectTree(child.m_GameObject, all);
		}

		static void Farewell(Component c)
		{
			if (c.m_Destroyed) return;
			Behaviour b = c as Behaviour;
			if (b != null && b.m_EnabledNotified)
			{
				b.m_EnabledNotified = false;
				b.InternalDisable();
			}
			if (c.m_Awoken && !c.m_GameObject.m_IsPrefab) c.InternalDestroy();
		}

		static void Kill(Component c)
		{
			if (c.m_Destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) Coroutines.Stop(mb);
			c.m_Destroyed = true;
			s_Dead++;
		}

		static void ProcessDestroys()
		{
			if (s_DelayedDestroy.Count > 0)
			{
				double now = Time.s_Time;
				for (int i = 0; i < s_DelayedDestroy.Count; i++)
				{
					if (s_DelayedDestroy[i].Value > now) continue;
					s_DestroyQueue.Add(s_DelayedDestroy[i].Key);
					s_DelayedDestroy.RemoveAt(i--);
				}
			}
			for (int i = 0; i < s_DestroyQueue.Count; i++) DestroyNow(s_DestroyQueue[i]);
			s_DestroyQueue.Clear();
		}

		// Drops destroyed entries from the registries (once a frame, when something died).
		static void Compact()
		{
			if (s_Dead == 0) return;
			s_Dead = 0;
			s_GameObjects.RemoveAll(o => o.m_Destroyed);
			foreach (List<Component> bucket in s_ByType.Values) bucket.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(o => o.m_Destroyed);
			s_Updaters.RemoveAll(o => o.m_Destroyed);
			s_LateUpdaters.RemoveAll(o => o.m_Destroyed);
		}

		// ---- queries ----

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			for (int i = 0; i < s_GameObjects.Count; i++)
			{
				GameObject go = s_GameObjects[i];
				if (!go.m_Destroyed && !go.m_IsPrefab) yield return go;
			}
		}

		internal static MonoBehaviour[] AllMonoBehaviours() { return s_Behaviours.ToArray(); }

		internal static T[] ToTypedArray<T>(List<T> list, Type type)
		{
			T[] array = (T[])Array.CreateInstance(type, list.Count);
			for (int i = 0; i < array.Length; i++) array[i] = list[i];
			return array;
		}

		// Active live objects only; components whether enabled or not; never prefab assets.
		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			bool mixed = false;
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				foreach (GameObject go in s_GameObjects)
				{
					if (!go.m_Destroyed && !go.m_IsPrefab && go.m_ActiveInHierarchy) result.Add(go);
				}
			}
			List<Type> types;
			if (!s_Assignable.TryGetValue(type, out types))
			{
				types = new List<Type>();
				foreach (Type t in s_ByType.Keys)
				{
					if (type.IsAssignableFrom(t)) types.Add(t);
				}
				s_Assignable[type] = types;
			}
			foreach (Type t in types)
			{
				if (result.Count > 0) mixed = true;
				foreach (Component c in s_ByType[t])
				{
					GameObject go = c.m_GameObject;
					if (!c.m_Destroyed && !go.m_IsPrefab && go.m_ActiveInHierarchy) result.Add(c);
				}
			}
			if (mixed) result.Sort((a, b) => a.m_InstanceID.CompareTo(b.m_InstanceID));
			return ToTypedArray(result, typeof(Object).IsAssignableFrom(type) ? type : typeof(Object));
		}

		// ---- prefabs ----

		public static void MakePrefab(GameObject root)
		{
			root.m_SceneAsset = root.m_MadeByBuilder;
			SetPrefab(root, true);
		}
	}
}
