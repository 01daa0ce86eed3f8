// Stand-in for the Unity engine (UnityEngine): ScriptableObject and Resources. Resources.Load reads a
// ScriptableObject asset from the JSON file "Resources/<path>.json" next to the game's assemblies: the
// object is made with its constructor, then its serialized fields (public or [SerializeField]) are set from
// the JSON object's properties of the same names; enums may be given by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public static class Resources
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// Only ScriptableObject assets exist here; anything else, or a missing file, gives null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance)) return null;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file)) return null;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				ScriptableObject asset = ScriptableObject.CreateInstance(systemTypeInstance);
				asset.name = Path.GetFileName(path);
				Fill(asset, doc.RootElement);
				return asset;
			}
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Done = true;
			return op;
		}

		static void Fill(object target, JsonElement json)
		{
			if (json.ValueKind != JsonValueKind.Object) return;
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					JsonElement value;
					if (!TryGet(json, f.Name, out value)) continue;
					f.SetValue(target, Convert(value, f.FieldType));
				}
			}
		}

		static bool TryGet(JsonElement json, string name, out JsonElement value)
		{
			if (json.TryGetProperty(name, out value)) return true;
			foreach (JsonProperty p in json.EnumerateObject())
			{
				if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					value = p.Value;
					return true;
				}
			}
			return false;
		}

		static object Convert(JsonElement json, Type type)
		{
			if (json.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsEnum)
			{
				if (json.ValueKind == JsonValueKind.String) return Enum.Parse(type, json.GetString(), true);
				return Enum.ToObject(type, json.GetInt64());
			}
			if (typeof(Object).IsAssignableFrom(type)) return null;   // no asset references in JSON
			if (type.IsArray)
			{
				Type e = type.GetElementType();
				List<object> items = new List<object>();
				foreach (JsonElement item in json.EnumerateArray()) items.Add(Convert(item, e));
				Array array = Array.CreateInstance(e, items.Count);
				for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in json.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0]));
				return list;
			}
			if (type.IsClass && type != typeof(string) && type.Assembly != typeof(Object).Assembly && type.IsDefined(typeof(SerializableAttribute), false))
			{
				object obj = Activator.CreateInstance(type, true);
				Fill(obj, json);
				return obj;
			}
			return JsonSerializer.Deserialize(json.GetRawText(), type, s_Options);
		}
	}
}
