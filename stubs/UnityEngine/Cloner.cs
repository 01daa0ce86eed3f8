// Stand-in for the Unity engine (UnityEngine): what Object.Instantiate does. The whole hierarchy of the
// original's GameObject is copied: each component is made with its constructor, then gets the original's
// serialized state as Unity serialization would copy it (public and [SerializeField] fields of serializable
// types; [Serializable] classes, arrays and lists deep-copied; engine components copy their own state).
// References to objects inside the copied hierarchy are redirected to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_Engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_GameFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> s_EngineFields = new Dictionary<Type, FieldInfo[]>();
		static readonly FieldInfo s_EnabledField = typeof(Behaviour).GetField("m_Enabled", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static Object Instantiate(Object original, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject;
			Component srcComp = original as Component;
			if (srcComp != null) srcRoot = srcComp.m_GameObject;
			if (srcRoot == null)
			{
				Object copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			List<Component> copies = new List<Component>();
			GameObject root = CopyTree(srcRoot, null, map, sources, copies);
			for (int i = 0; i < sources.Count; i++) CopyComponent(sources[i], copies[i], map);

			Transform rt = root.m_Transform;
			if (setPose)
			{
				rt.m_LocalPosition = position;
				rt.m_LocalRotation = rotation;
			}
			else
			{
				rt.m_LocalPosition = srcRoot.m_Transform.position;
				rt.m_LocalRotation = srcRoot.m_Transform.rotation;
			}
			root.name = srcRoot.name + "(Clone)";
			Engine.WakeCopies(copies);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources, List<Component> copies)
		{
			GameObject dst = new GameObject(true);
			dst.name = src.name;
			dst.m_Tag = src.m_Tag;
			dst.m_Layer = src.m_Layer;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = dst;
			foreach (Component c in src.m_Components)
			{
				Component d = Engine.CreateComponent(dst, c.GetType());
				if (d is Transform) dst.m_Transform = (Transform)d;
				map[c] = d;
				sources.Add(c);
				copies.Add(d);
			}
			if (parent != null) dst.m_Transform.AttachTo(parent);
			dst.m_ActiveInHierarchy = dst.m_ActiveSelf && (parent == null || parent.m_GameObject.m_ActiveInHierarchy);
			foreach (Transform child in src.m_Transform.m_Children) CopyTree(child.m_GameObject, dst.m_Transform, map, sources, copies);
			return dst;
		}

		static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Type type = src.GetType();
			bool engine = type.Assembly == s_Engine;
			foreach (FieldInfo f in engine ? EngineFields(type) : GameFields(type))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
			if (!engine && src is Behaviour) s_EnabledField.SetValue(dst, s_EnabledField.GetValue(src));
		}

		// Unity's rules for game types: public or [SerializeField], not static/readonly/const/[NonSerialized],
		// of a serializable type; base classes too, up to the engine's own.
		static FieldInfo[] GameFields(Type type)
		{
			FieldInfo[] fields;
			if (s_GameFields.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t.Assembly != s_Engine && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!IsSerializable(f.FieldType, 0)) continue;
					list.Add(f);
				}
			}
			fields = list.ToArray();
			s_GameFields[type] = fields;
			return fields;
		}

		// Engine types copy their whole state except [NonSerialized] bookkeeping and collections of other kinds.
		static FieldInfo[] EngineFields(Type type)
		{
			FieldInfo[] fields;
			if (s_EngineFields.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					Type ft = f.FieldType;
					if (ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || ft.IsArray || IsList(ft) || ft.Assembly == s_Engine)
						list.Add(f);
				}
			}
			fields = list.ToArray();
			s_EngineFields[type] = fields;
			return fields;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool IsSerializable(Type t, int depth)
		{
			if (depth > 8) return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == s_Engine) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && IsSerializable(t.GetElementType(), depth + 1);
			if (IsList(t))
			{
				Type e = t.GetGenericArguments()[0];
				return !e.IsArray && !IsList(e) && IsSerializable(e, depth + 1);
			}
			return IsCustomSerializable(t);
		}

		// A [Serializable] class or struct of the game or a plug-in (not of the .NET libraries).
		static bool IsCustomSerializable(Type t)
		{
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.IsAbstract || t.IsGenericType || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			string asm = t.Assembly.GetName().Name;
			return !asm.StartsWith("System") && asm != "mscorlib" && asm != "netstandard";
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null value stays null in this stub, unlike Unity, whose serialization cannot store
			// null for a field of a [Serializable] class, so such a field on the copy holds a new
			// instance built with default values.
			if (value == null) return null;
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string) return value;
			if (depth > 10) return null;
			if (t.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
				return dst;
			}
			if (IsList(t))
			{
				IList src = (IList)value;
				IList dst = (IList)Activator.CreateInstance(t, src.Count);
				foreach (object item in src) dst.Add(CopyValue(item, map, depth + 1));
				return dst;
			}
			if (t.Assembly == s_Engine)
			{
				if (t.IsValueType) return value;
				object e = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(value, e, EngineFields(t), map, depth);
				return e;
			}
			if (!IsCustomSerializable(t)) return t.IsValueType ? value : null;
			object copy;
			if (t.IsValueType) copy = RuntimeHelpers.GetObjectValue(value);
			else if (t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null) copy = Activator.CreateInstance(t, true);
			else copy = RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(value, copy, GameFields(t), map, depth);
			return copy;
		}

		static void CopyFields(object src, object dst, FieldInfo[] fields, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in fields) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth + 1));
		}
	}
}
