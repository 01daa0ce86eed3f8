// Stand-in for the Unity engine (UnityEngine): messages by name. A message reaches every MonoBehaviour of
// an active object that has an instance method of that name (any visibility, inherited) taking no
// parameter or one; a method returning IEnumerator is started as a coroutine. Lookups are cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		internal sealed class Lifecycle
		{
			public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
			public Action<MonoBehaviour> UpdateFn, LateUpdateFn;   // compiled, for the per-frame calls
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<Type, Lifecycle> s_Lifecycles = new Dictionary<Type, Lifecycle>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The methods of that name with at most one parameter, most derived first, overrides counted once.
		internal static MethodInfo[] Find(Type type, string name)
		{
			MethodInfo[] found;
			if (s_Methods.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			List<MethodInfo> bases = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
					MethodInfo b = m.GetBaseDefinition();
					if (bases.Contains(b)) continue;
					bases.Add(b);
					list.Add(m);
				}
			}
			found = list.ToArray();
			s_Methods[(type, name)] = found;
			return found;
		}

		static MethodInfo FindNoArgs(Type type, string name)
		{
			foreach (MethodInfo m in Find(type, name))
			{
				if (m.GetParameters().Length == 0) return m;
			}
			return null;
		}

		internal static Lifecycle GetLifecycle(Type type)
		{
			Lifecycle l;
			if (s_Lifecycles.TryGetValue(type, out l)) return l;
			l = new Lifecycle();
			l.Awake = FindNoArgs(type, "Awake");
			l.OnEnable = FindNoArgs(type, "OnEnable");
			l.Start = FindNoArgs(type, "Start");
			l.Update = FindNoArgs(type, "Update");
			l.LateUpdate = FindNoArgs(type, "LateUpdate");
			l.OnDisable = FindNoArgs(type, "OnDisable");
			l.OnDestroy = FindNoArgs(type, "OnDestroy");
			l.UpdateFn = Compile(l.Update);
			l.LateUpdateFn = Compile(l.LateUpdate);
			s_Lifecycles[type] = l;
			return l;
		}

		static Action<MonoBehaviour> Compile(MethodInfo m)
		{
			if (m == null) return null;
			ParameterExpression p = Expression.Parameter(typeof(MonoBehaviour), "mb");
			Expression call = Expression.Call(Expression.Convert(p, m.DeclaringType), m);
			return Expression.Lambda<Action<MonoBehaviour>>(call, p).Compile();
		}

		internal static void Call(MonoBehaviour target, Action<MonoBehaviour> fn)
		{
			try { fn(target); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// Calls one method; exceptions are logged as Unity does, and an IEnumerator result runs as a coroutine.
		internal static void Call(MonoBehaviour target, MethodInfo method, object[] args)
		{
			if (method == null) return;
			try
			{
				object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				IEnumerator routine = result as IEnumerator;
				if (routine != null && target) Coroutines.Start(target, routine);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		// Calls the best method of that name on target with the value; false if it has none.
		internal static bool Invoke(MonoBehaviour target, string name, object value)
		{
			MethodInfo[] methods = Find(target.GetType(), name);
			if (methods.Length == 0) return false;
			MethodInfo none = null, match = null, other = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; }
				else if (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)) { if (match == null) match = m; }
				else if (other == null) other = m;
			}
			MethodInfo chosen = value != null ? (match ?? none ?? other) : (none ?? match ?? other);
			object[] args = null;
			if (chosen.GetParameters().Length == 1)
			{
				Type pt = chosen.GetParameters()[0].ParameterType;
				object arg = value;
				if (arg == null)
				{
					if (pt.IsValueType) arg = Activator.CreateInstance(pt);
				}
				else if (!pt.IsInstanceOfType(arg))
				{
					try { arg = Convert.ChangeType(arg, pt); }
					catch (Exception)
					{
						Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the parameter does not take a " + value.GetType().Name);
						return true;
					}
				}
				args = new object[] { arg };
			}
			Call(target, chosen, args);
			return true;
		}

		static bool SendToObject(GameObject go, string name, object value)
		{
			if (!go || !go.activeInHierarchy || go.m_IsPrefab) return false;
			bool received = false;
			List<Component> list = go.m_Components;
			Component[] components = list.Count == 1 ? null : list.ToArray();
			int n = components == null ? list.Count : components.Length;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = (components == null ? list[i] : components[i]) as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				if (Invoke(mb, name, value)) received = true;
			}
			return received;
		}

		static void NoReceiver(string name, object value, SendMessageOptions options)
		{
			if (options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
		{
			if (!SendToObject(go, name, value)) NoReceiver(name, value, options);
		}

		internal static void Broadcast(GameObject go, string name, object value, SendMessageOptions options)
		{
			List<GameObject> all = new List<GameObject>();
			Collect(go, all);
			bool received = false;
			foreach (GameObject g in all)
			{
				if (SendToObject(g, name, value)) received = true;
			}
			if (!received) NoReceiver(name, value, options);
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			if (!go || !go.activeInHierarchy) return;
			all.Add(go);
			foreach (Transform child in go.m_Transform.m_Children) Collect(child.m_GameObject, all);
		}

		// To every MonoBehaviour of every active live object (application and level events).
		internal static void SendToAll(string name, object value)
		{
			foreach (MonoBehaviour mb in Engine.AllMonoBehaviours())
			{
				if (mb.m_Destroyed || mb.m_GameObject.m_IsPrefab || !mb.m_GameObject.activeInHierarchy) continue;
				Invoke(mb, name, value);
			}
		}
	}
}
