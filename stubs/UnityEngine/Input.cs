// Stand-in for UnityEngine's Input: keys, axes, mouse and touches, set by the typed commands (key, axis, mouse, touch).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Escape = 27, Space = 32, C = 99, W = 119, KeypadMinus = 269, KeypadPlus = 270,
	}

	public struct Touch
	{
		internal Vector2 _position;
		public Vector2 position { get { return _position; } }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly List<Vector2> touches = new List<Vector2>();
		internal static Vector3 _mousePosition;
		internal static bool mouseDown;

		internal static void BeginFrame() { keysDown.Clear(); }

		internal static void Reset()
		{
			keysDown.Clear();
			axes.Clear();
			touches.Clear();
			_mousePosition = Vector3.zero;
			mouseDown = false;
		}

		// Down only in the frame the `key` command was applied.
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
		public static Vector3 mousePosition { get { return _mousePosition; } }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return new Touch { _position = touches[index] }; }
	}
}
