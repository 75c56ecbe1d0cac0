// Stand-in for UnityEngine's Object (null semantics of destroyed objects, Instantiate, Destroy) and the script attributes.
using System;
using StandIn;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		internal readonly int id = ++_nextId;
		// Set once the object is destroyed (or dropped by a reset): it then compares equal to null.
		internal bool destroyed;
		internal string _name = string.Empty;

		public string name
		{
			get { return this is Component c ? c.gameObject._name : _name; }
			set { if (this is Component c) c.gameObject._name = value; else _name = value; }
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed, yNull = (object)y == null || y.destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return exists != null; }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, (position, rotation), null);
		}

		public static void Destroy(Object obj) { World.Destroy(obj); }
		public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A target under a parent marks its root as kept, and so the whole tree; Unity only
			// keeps root objects and warns for any other.
			if (go != null) go.transform.root.gameObject.kept = true;
		}
	}

	public class UnityException : Exception { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute
	{
		/// <summary>
		/// The item name is dropped here, while Unity keeps it in the attribute's menuItem field.
		/// </summary>
		public ContextMenu(string itemName) { }
	}
}
