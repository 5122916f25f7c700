// Stand-in for the Unity engine's message dispatch (not the real engine): SendMessage and the lifecycle
// callbacks find their methods by name through reflection, private and inherited ones included.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	internal static class Messages
	{
		static readonly Dictionary<(Type, string), List<MethodInfo>> cache = new Dictionary<(Type, string), List<MethodInfo>>();

		/// Instance methods with that name and at most one parameter, most derived class first.
		static List<MethodInfo> Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out List<MethodInfo> found)) return found;
			found = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) found.Add(m);
			cache[(type, name)] = found;
			return found;
		}

		internal static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name).Count > 0; }

		/// Calls a parameterless callback (Awake, Update...); returns what it returned.
		internal static object Callback(MonoBehaviour mb, string name)
		{
			foreach (MethodInfo m in Find(mb.GetType(), name))
				if (m.GetParameters().Length == 0) return Call(mb, m, null);
			return null;
		}

		/// Calls `name` with `value` as its argument when the method takes one (a null value means none).
		internal static object Invoke(MonoBehaviour mb, string name, object value)
		{
			List<MethodInfo> methods = Find(mb.GetType(), name);
			MethodInfo none = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { none = none ?? m; continue; }
				if (value == null) continue;
				Type pt = ps[0].ParameterType;
				if (pt.IsInstanceOfType(value)) return Call(mb, m, new[] { value });
				if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(pt) && pt.IsPrimitive)
					return Call(mb, m, new[] { Convert.ChangeType(value, pt) });
			}
			if (none != null) return Call(mb, none, null);
			if (methods.Count > 0)
				Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": the argument does not fit its parameter");
			return null;
		}

		static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Host.LogException(e); return null; }
		}

		internal static void Send(List<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed || !Has(mb, name)) continue;
					received = true;
					Invoke(mb, name, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
