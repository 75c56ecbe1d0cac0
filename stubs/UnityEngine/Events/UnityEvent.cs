// Stand-in for UnityEngine.Events' UnityEvent: inspector-wired (persistent) calls and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		// What the inspector wires: copied (and remapped) by Instantiate.
		[Serializable]
		internal sealed class PersistentCall
		{
			[SerializeField] internal Object target;
			[SerializeField] internal string method;
			[SerializeField] internal object argument;
		}

		[SerializeField] List<PersistentCall> _persistent = new List<PersistentCall>();
		// Added at run time: not copied by Instantiate.
		readonly List<UnityAction> _listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { _listeners.Add(call); }

		// For the host program, in place of the inspector: a method (any visibility, zero or one parameter) of a
		// component, or a message sent to a GameObject.
		public void AddPersistentCall(Object target, string method, object argument = null)
		{
			_persistent.Add(new PersistentCall { target = target, method = method, argument = argument });
		}

		public void Invoke()
		{
			foreach (PersistentCall p in _persistent.ToArray())
			{
				if (p.target == null) continue;
				if (p.target is GameObject go)
				{
					if (p.argument == null) go.SendMessage(p.method);
					else go.SendMessage(p.method, p.argument);
					continue;
				}
				MethodInfo m = Messages.Find(p.target.GetType(), p.method, 1) ?? Messages.Find(p.target.GetType(), p.method, 0);
				if (m == null) throw new MissingMethodException(p.target.GetType().Name, p.method);
				m.Invoke(p.target, m.GetParameters().Length == 0 ? null : new[] { p.argument });
			}
			foreach (UnityAction a in _listeners.ToArray()) a();
		}
	}
}
