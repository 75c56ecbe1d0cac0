// Stand-in for UnityEngine's camera, renderers, sprites, canvas and screen (no drawing: `dump` shows the scene).
using StandIn;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		[SerializeField] float _orthographicSize = 5;

		internal Camera() { }

		public float orthographicSize { get { return _orthographicSize; } set { _orthographicSize = value; } }

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera c in World.cameras)
					if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		// Orthographic projection over the whole screen, origin at the bottom left.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Rotate(Quaternion.Inverse(transform.rotation), position - transform.position);
			float h = _orthographicSize, w = h * Screen.width / Screen.height;
			return new Vector3((local.x / w + 1) / 2 * Screen.width, (local.y / h + 1) / 2 * Screen.height, local.z);
		}
	}

	public sealed class SpriteRenderer : Component
	{
		[SerializeField] Color _color = Color.white;

		internal SpriteRenderer() { }

		public Color color { get { return _color; } set { _color = value; } }
	}

	public sealed class MeshRenderer : Component
	{
		internal MeshRenderer() { }
	}

	// A placeholder image loaded from the Resources folder, named after its file.
	public sealed class Sprite : Object
	{
		internal Sprite() { }
	}

	public sealed class Texture2D : Object
	{
		internal Texture2D() { }
	}

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		[SerializeField] RenderMode _renderMode;

		internal Canvas() { }

		// A screen-space canvas is sized to the screen; a world-space one keeps its size.
		public RenderMode renderMode
		{
			get { return _renderMode; }
			set
			{
				_renderMode = value;
				if (value != RenderMode.WorldSpace && transform is RectTransform rt) rt.sizeDelta = new Vector2(Screen.width, Screen.height);
			}
		}
	}

	public sealed class CanvasGroup : Component
	{
		[SerializeField] float _alpha = 1;

		internal CanvasGroup() { }

		public float alpha { get { return _alpha; } set { _alpha = value; } }
	}

	public static class Screen
	{
		public static int width { get { return Engine.ScreenWidth; } }
		public static int height { get { return Engine.ScreenHeight; } }
		public static int sleepTimeout { get; set; } = -2; // the system setting
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
