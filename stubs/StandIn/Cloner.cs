// Stand-in for the engine's Instantiate: copies an object tree, then its serialized fields, with references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, (Vector3 pos, Quaternion rot)? place, Action<GameObject> beforeWake)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, null, map);
			foreach (var pair in map)
				if (pair.Key is Component c) CopyFields(c.GetType(), c, pair.Value, map, 0);
			root.name = source.name + "(Clone)";
			if (place != null)
			{
				root.transform.position = place.Value.pos;
				root.transform.rotation = place.Value.rot;
			}
			beforeWake?.Invoke(root);
			if (!root.isAsset && !World.building && root.activeInHierarchy) World.Activate(root);
			return map[original];
		}

		// New objects and new component instances of the same types (their field initializers run), no messages.
		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go._activeSelf = source._activeSelf;
			map[source] = go;
			foreach (Component c in source.components)
			{
				if (c.destroyed) continue;
				Component copy;
				if (c is Transform) copy = c is RectTransform ? go.transform.ReplaceWithRect() : go.transform;
				else go.Attach(copy = (Component)Activator.CreateInstance(c.GetType(), true));
				map[c] = copy;
			}
			go.transform.SetParentRaw(parent);
			foreach (Transform child in source.transform.children.ToArray()) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		// Public or [SerializeField] instance fields, not readonly, not [NonSerialized], of a serializable type,
		// over the whole class hierarchy (private base fields too).
		internal static FieldInfo[] SerializedFields(Type t)
		{
			if (_fields.TryGetValue(t, out FieldInfo[] fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f))
						list.Add(f);
			return _fields[t] = list.ToArray();
		}

		static bool Serializable(FieldInfo f)
		{
			// Engine types keep an untyped argument (a UnityEvent's persistent call).
			if (f.FieldType == typeof(object)) return f.DeclaringType.Assembly == typeof(Object).Assembly;
			return Serializable(f.FieldType);
		}

		// Copied as they are: primitives, enums, strings, engine objects and engine structs.
		static bool Kept(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Assembly == typeof(Object).Assembly;
		}

		static bool Serializable(Type t)
		{
			if (Kept(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly;
		}

		static void CopyFields(Type type, object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(type))
				f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
		}

		// Serializable classes, structs, arrays and lists are deep-copied (never null, as the engine's
		// serializer leaves them); objects of the copied tree are pointed at their copies.
		static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (Kept(type)) return value;
			if (type == typeof(object)) return value is ValueType || value is string ? value : null;
			if (depth > 7) return null;
			if (type.IsArray)
			{
				Type e = type.GetElementType();
				var src = (Array)value ?? Array.CreateInstance(e, 0);
				Array arr = Array.CreateInstance(e, src.Length);
				for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), e, map, depth + 1), i);
				return arr;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type e = type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(type);
				if (value != null)
					foreach (object item in (IList)value) list.Add(CopyValue(item, e, map, depth + 1));
				return list;
			}
			bool plain = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
			object result = plain ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			if (value != null) CopyFields(type, value, result, map, depth + 1);
			return result;
		}
	}
}
