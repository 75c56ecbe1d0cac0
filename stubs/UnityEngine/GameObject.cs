// Stand-in for UnityEngine's GameObject (components, activation, tag, layer, SendMessage).
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		// Asset objects (prefabs) live outside every scene and get no messages.
		internal readonly bool isAsset;
		// Marked by DontDestroyOnLoad: survives scene loads.
		internal bool kept;

		public GameObject(string name)
		{
			_name = name;
			isAsset = World.assetDepth > 0;
			_transform = new Transform();
			Attach(_transform);
			if (!isAsset) World.objects.Add(this);
		}

		/// <summary>
		/// Any string is accepted here. Unity throws when the tag is not defined in the project's
		/// tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		int _layer;

		public int layer
		{
			get { return _layer; }
			set
			{
				if (value < 0 || value > 31) Engine.Print("A game object can only be in one layer. The layer needs to be in the range [0...31]");
				else _layer = value;
			}
		}
		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t.parent)
					if (!t.gameObject._activeSelf) return false;
				return !destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (isAsset || destroyed) return;
			bool now = activeInHierarchy;
			if (!was && now) World.Activate(this);
			else if (was && !now) World.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.type != null && GetComponent(req.type) == null) AddComponent(req.type);
			if (type == typeof(Transform)) return _transform;
			if (type == typeof(RectTransform) && _transform is RectTransform) return _transform;
			Component c;
			if (type == typeof(RectTransform)) c = _transform.ReplaceWithRect();
			else Attach(c = (Component)Activator.CreateInstance(type, true));
			if (c is MonoBehaviour mb && !isAsset && !World.building && activeInHierarchy) World.Wake(mb);
			return c;
		}

		// Adds a component with no messages (used by AddComponent and by Instantiate).
		internal void Attach(Component c)
		{
			c.gameObject = this;
			if (c is Transform t) { if (components.Count > 0) components[0] = t; else components.Add(t); }
			else components.Add(c);
			if (!isAsset) World.Register(c);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true); }
	}
}
