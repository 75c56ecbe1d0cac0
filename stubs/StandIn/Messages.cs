// Stand-in engine messages: script methods found by name through reflection (most derived class first) and called safely.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
	internal static class Messages
	{
		internal sealed class Lifecycle
		{
			internal MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy;
		}

		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<(Type, string), MethodInfo[]> _found = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<Type, Lifecycle> _lifecycles = new Dictionary<Type, Lifecycle>();

		internal static Lifecycle For(Type t)
		{
			if (!_lifecycles.TryGetValue(t, out Lifecycle l))
				_lifecycles[t] = l = new Lifecycle
				{
					Awake = Find(t, "Awake", 0), OnEnable = Find(t, "OnEnable", 0), Start = Find(t, "Start", 0),
					FixedUpdate = Find(t, "FixedUpdate", 0), Update = Find(t, "Update", 0),
					OnDisable = Find(t, "OnDisable", 0), OnDestroy = Find(t, "OnDestroy", 0),
				};
			return l;
		}

		// The methods of that name declared by the most derived class that declares any (cached).
		internal static MethodInfo[] Find(Type t, string name)
		{
			if (_found.TryGetValue((t, name), out MethodInfo[] ms)) return ms;
			ms = Array.Empty<MethodInfo>();
			for (Type k = t; k != null && ms.Length == 0; k = k.BaseType)
				ms = k.GetMethods(Declared).Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
			return _found[(t, name)] = ms;
		}

		internal static MethodInfo Find(Type t, string name, int parameters)
		{
			return Find(t, name).FirstOrDefault(m => m.GetParameters().Length == parameters);
		}

		// Calls a script method; an exception is reported as the engine's console would and the caller goes on.
		internal static object Call(object target, MethodInfo m, params object[] args)
		{
			if (m == null) return null;
			try { return m.Invoke(target, args); }
			catch (Exception e) { Engine.Report(e); }
			return null;
		}

		// Delivers a message to every script on the object (disabled ones too); false when none has it.
		// A method without parameters still receives a message sent with an argument.
		internal static bool Deliver(GameObject go, string name, object arg, bool hasArg)
		{
			bool found = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = (hasArg ? Find(c.GetType(), name, 1) : null) ?? Find(c.GetType(), name, 0);
				if (m == null)
				{
					if (Find(c.GetType(), name).Length > 0)
						Engine.Print("Failed to call function " + name + " of class " + c.GetType().Name + ": wrong number of parameters");
					continue;
				}
				found = true;
				if (m.GetParameters().Length == 0) Call(c, m); else Call(c, m, arg);
			}
			return found;
		}

		internal static void Send(GameObject go, string name, object arg, bool hasArg)
		{
			if (!go.activeInHierarchy || !Deliver(go, name, arg, hasArg))
				Engine.Print("SendMessage " + name + " has no receiver!");
		}
	}
}
