// Stand-in for the Unity engine (UnityEngine): ScriptableObject and Resources. Resources.Load reads a
// ScriptableObject asset from the JSON file "Resources/<path>.json" next to the game's assemblies: the
// object is made with its constructor, then its serialized fields (public or [SerializeField]) are set from
// the JSON object's properties of the same names; enums may be given by name. As in Unity, the engine's
// Random may not be called from a ScriptableObject constructor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		internal static bool s_Constructing;

		public static ScriptableObject CreateInstance(Type type)
		{
			s_Constructing = true;
			try { return (ScriptableObject)Activator.CreateInstance(type, true); }
			finally { s_Constructing = false; }
		}
	}

	public static class Resources
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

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
					if (!json.TryGetProperty(f.Name, out value)) continue;
					f.SetValue(target, Convert(value, f.FieldType));
				}
			}
		}

		static object Convert(JsonElement json, Type type)
		{
			if (type.IsEnum) return Enum.Parse(type, json.GetString());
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
