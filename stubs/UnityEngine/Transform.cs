// Stand-in for UnityEngine's Transform and RectTransform (hierarchy, positions composed from parents, UI sizes).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component
	{
		[SerializeField] internal Vector3 _localPosition;
		[SerializeField] internal Quaternion _localRotation = Quaternion.identity;
		[SerializeField] internal Vector3 _localScale = Vector3.one;
		Transform _parent;
		// Children in parenting order.
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws List's ArgumentOutOfRangeException in this stub, while
		/// Unity throws a UnityException saying the transform child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		internal Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }

		public Transform parent
		{
			get { return _parent; }
			set
			{
				// The same parent again changes nothing (the child keeps its place among its siblings).
				if (value == _parent) return;
				// Keeps the world position, rotation and scale, as the engine does.
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool was = gameObject.activeInHierarchy;
				SetParentRaw(value);
				position = pos;
				rotation = rot;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				bool now = gameObject.activeInHierarchy;
				if (!gameObject.isAsset && was != now)
				{
					if (now) StandIn.World.Activate(gameObject); else StandIn.World.Deactivate(gameObject);
				}
			}
		}

		internal void SetParentRaw(Transform value)
		{
			for (Transform t = value; t != null; t = t._parent)
				if (t == this) return;
			if (_parent != null) StandIn.World.RemoveRef(_parent.children, this);
			_parent = value;
			if (value != null) value.children.Add(this);
		}

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : Quaternion.Mul(_parent.rotation, _localRotation); }
			set { _localRotation = _parent == null ? value : Quaternion.Mul(Quaternion.Inverse(_parent.rotation), value); }
		}

		internal Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = _localPosition + Quaternion.Rotate(_localRotation, Vector3.Scale(_localScale, position));
			return _parent == null ? p : _parent.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 p = (_parent == null ? world : _parent.InverseTransformPoint(world)) - _localPosition;
			p = Quaternion.Rotate(Quaternion.Inverse(_localRotation), p);
			return new Vector3(Div(p.x, _localScale.x), Div(p.y, _localScale.y), Div(p.z, _localScale.z));
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.World ? translation : Quaternion.Rotate(rotation, translation));
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		// Swaps this Transform for a RectTransform in place (AddComponent<RectTransform>()).
		internal RectTransform ReplaceWithRect()
		{
			var rt = new RectTransform { _localPosition = _localPosition, _localRotation = _localRotation, _localScale = _localScale };
			if (_parent != null) { _parent.children[_parent.children.FindIndex(t => ReferenceEquals(t, this))] = rt; rt._parent = _parent; }
			foreach (Transform c in children) { c._parent = rt; rt.children.Add(c); }
			children.Clear();
			_parent = null;
			gameObject._transform = rt;
			gameObject.Attach(rt);
			destroyed = true;
			return rt;
		}
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		[SerializeField] Vector2 _sizeDelta = new Vector2(100, 100);

		internal RectTransform() { }

		public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }

		// Anchors and pivot are taken as centred, so the anchored position is the local position.
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		/// <summary>
		/// The rect here always has x and y of 0, while Unity's rect starts at minus the pivot
		/// times the size (minus half the size for a centred pivot).
		/// </summary>
		public Rect rect { get { return new Rect { width = _sizeDelta.x, height = _sizeDelta.y }; } }

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) _sizeDelta.x = size; else _sizeDelta.y = size;
		}
	}
}
