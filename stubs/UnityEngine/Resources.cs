// Stand-in for the Unity engine's Resources, ScriptableObject and TextAsset (not the real engine).
// Assets live under Host.ResourcesRoot: <path>.json for a ScriptableObject (its serialized fields by name,
// optional "$type" naming the asset's class), <path>.txt (or .json) for a TextAsset. Art with no file
// (GameObject, AudioClip, Material, Texture...) gives a blank placeholder named after the last path part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class ScriptableObject : Object { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>
		/// Tries only TextAsset, then GameObject; Unity's untyped Load looks for an asset of any
		/// type at the path.
		/// </summary>
		public static Object Load(string path) { return Load(path, typeof(TextAsset)) ?? Load(path, typeof(GameObject)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			string key = type.FullName + "|" + path;
			if (cache.TryGetValue(key, out Object hit) && hit) return hit;
			Object asset = LoadAsset(path, type);
			if (asset != null) cache[key] = asset;
			return asset;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string dir = Path.Combine(Host.ResourcesRoot, path);
			if (!Directory.Exists(dir)) return found.ToArray();
			List<string> names = new List<string>();
			foreach (string file in Directory.GetFiles(dir))
			{
				string n = Path.GetFileNameWithoutExtension(file);
				if (!names.Contains(n)) names.Add(n);
			}
			names.Sort(StringComparer.Ordinal);
			foreach (string n in names)
			{
				Object o = Load(path.TrimEnd('/') + "/" + n, systemTypeInstance);
				if (o != null && systemTypeInstance.IsInstanceOfType(o)) found.Add(o);
			}
			return found.ToArray();
		}

		internal static void Register(string path, Object asset) { cache[asset.GetType().FullName + "|" + path] = asset; }

		/// <summary>
		/// Unloads nothing and returns a fresh operation; Unity frees the assets that are no longer
		/// referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		internal static void Reset()
		{
			foreach (Object o in cache.Values) Host.DestroyNow(o);
			cache.Clear();
		}

		static Object LoadAsset(string path, Type type)
		{
			string file = Path.Combine(Host.ResourcesRoot, path);
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(TextAsset))
			{
				foreach (string ext in new[] { ".txt", ".json" })
					if (File.Exists(file + ext))
						return new TextAsset { name = name, text = File.ReadAllText(file + ext) };
				return null;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (!File.Exists(file + ".json")) return null;
				try
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".json"), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
					{
						JsonElement root = doc.RootElement;
						Type actual = type;
						if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("$type", out JsonElement tn))
							actual = Host.FindType(tn.GetString());
						if (actual == null || !type.IsAssignableFrom(actual)) return null;
						Object asset = (Object)Json.Read(root, actual);
						asset.name = name;
						return asset;
					}
				}
				catch (Exception e)
				{
					Debug.LogError("Resources.Load(" + path + "): " + e.Message);
					return null;
				}
			}
			// With no file on disk this still returns a blank object named after the last path
			// part, as the placeholder branch below does for other types; Unity returns null when
			// no asset exists at the path.
			if (type == typeof(GameObject)) return new GameObject(name, false);
			if (type.Assembly == typeof(Object).Assembly && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
				&& type.GetConstructor(Type.EmptyTypes) != null)
			{
				Object placeholder = (Object)Activator.CreateInstance(type);
				placeholder.name = name;
				return placeholder;
			}
			return null;
		}

		/// Maps JSON onto the serialized fields of game and engine types.
		static class Json
		{
			internal static object Read(JsonElement e, Type t)
			{
				if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
				if (typeof(Object).IsAssignableFrom(t) && e.ValueKind == JsonValueKind.String) return Load(e.GetString(), t);
				if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
				if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
				if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False ? e.GetBoolean() : e.GetDecimal() != 0;
				if (t.IsPrimitive)
				{
					decimal d = e.ValueKind == JsonValueKind.String ? decimal.Parse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture) : e.GetDecimal();
					return Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
				}
				if (t.IsArray)
				{
					Type et = t.GetElementType();
					Array a = Array.CreateInstance(et, e.GetArrayLength());
					int i = 0;
					foreach (JsonElement item in e.EnumerateArray()) a.SetValue(Read(item, et), i++);
					return a;
				}
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					IList list = (IList)Activator.CreateInstance(t);
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item, t.GetGenericArguments()[0]));
					return list;
				}
				object obj = t.IsValueType ? Activator.CreateInstance(t) : Cloner.CreateInstance(t);
				foreach (JsonProperty p in e.EnumerateObject())
				{
					if (p.Name == "$type") continue;
					FieldInfo f = Cloner.FindSerializedField(t, p.Name);
					if (f == null) { Debug.LogWarning("Resources: " + t.Name + " has no field '" + p.Name + "'"); continue; }
					f.SetValue(obj, Read(p.Value, f.FieldType));
				}
				return obj;
			}
		}
	}
}
