// Stand-in for the Unity engine's Instantiate (not the real engine): clones a GameObject tree with its
// components' serialized fields (Unity's rules), re-pointing references inside the tree to the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;

		/// A new instance with its field initializers run (Unity's way); without a parameterless constructor, a blank one.
		internal static object CreateInstance(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			object blank = RuntimeHelpers.GetUninitializedObject(t);
			(blank as Object)?.InitBlank();
			return blank;
		}

		/// Engine classes keep all their state; game classes keep their public fields of serializable types.
		static bool IsSerialized(FieldInfo f, bool anyType = false)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (f.DeclaringType.Assembly == engine) return true;
			// Only public fields of game classes are copied here, while Unity also serializes
			// private fields marked [SerializeField], so such fields keep their default values in
			// a clone this stub makes.
			return f.IsPublic && (anyType || IsSerializable(f.FieldType));
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == engine) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			return t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		/// The field a JSON asset fills: a public one, of any type.
		internal static FieldInfo FindSerializedField(Type type, string name)
		{
			FieldInfo loose = null;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!IsSerialized(f, true)) continue;
					if (f.Name == name) return f;
					if (loose == null && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)) loose = f;
				}
			return loose;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (IsSerialized(f)) f.SetValue(dst, Remap(f.GetValue(src), map, depth));
		}

		static object Remap(object value, Dictionary<object, object> map, int depth)
		{
			switch (value)
			{
				// In this stub a null field stays null in the copy. Unity's serializer instead
				// gives a null field of a serializable class, array or List type a new, empty
				// value.
				case null: return null;
				case Object o: return map.TryGetValue(o, out object m) ? m : o;
				case string _: return value;
				case Array a:
					Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map, depth), i);
					return arr;
				case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					IList copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) copy.Add(Remap(item, map, depth));
					return copy;
			}
			Type vt = value.GetType();
			if (vt.IsPrimitive || vt.IsEnum || vt.Assembly == engine || depth >= 7 || !IsSerializable(vt)) return value;
			object clone = vt.IsValueType ? value : CreateInstance(vt);
			CopyFields(value, clone, map, depth + 1);
			return clone;
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (srcRoot == null)
			{
				Object copy;
				if (original is ScriptableObject)
				{
					copy = (Object)CreateInstance(original.GetType());
					CopyFields(original, copy, map, 0);
				}
				else copy = original.ShallowClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			List<Component> sources = new List<Component>();
			GameObject root = CloneTree(srcRoot, map, sources);
			foreach (Component c in sources) CopyFields(c, map[c], map, 0);
			root.name = srcRoot.name + "(Clone)";
			root.transform.localPosition = position ?? srcRoot.transform.position;
			root.transform.localRotation = rotation ?? srcRoot.transform.rotation;
			Host.EnterScene(root);
			Host.Refresh(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name, false);
			go.activeFlag = src.activeFlag;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)CreateInstance(c.GetType());
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
				sources.Add(c);
			}
			foreach (Transform child in src.transform.children)
				CloneTree(child.gameObject, map, sources).transform.SetParentKeepLocal(go.transform);
			return go;
		}
	}
}
