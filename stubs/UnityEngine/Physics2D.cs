// Stand-in for UnityEngine's 2D physics components: Rigidbody2D, circle and box colliders, layers, Physics2D queries.
using StandIn;

namespace UnityEngine
{
	public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1 }

	public sealed class Rigidbody2D : Component
	{
		[SerializeField] float _mass = 1;
		[SerializeField] bool _isKinematic;
		[SerializeField] bool _simulated = true;
		[SerializeField] RigidbodyInterpolation2D _interpolation;
		[SerializeField] Vector2 _velocity;

		internal Rigidbody2D() { }

		public float mass { get { return _mass; } set { _mass = value; } }
		public bool isKinematic { get { return _isKinematic; } set { _isKinematic = value; } }
		public bool simulated { get { return _simulated; } set { _simulated = value; } }
		public RigidbodyInterpolation2D interpolation { get { return _interpolation; } set { _interpolation = value; } }
		public Vector2 velocity { get { return _velocity; } set { _velocity = value; } }

		/// <summary>
		/// This reads and writes the Transform directly. In Unity, the body keeps its own position,
		/// which reaches the Transform only when the physics step runs.
		/// </summary>
		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}
	}

	public class Collider2D : Behaviour
	{
		[SerializeField] bool _isTrigger;
		[SerializeField] Vector2 _offset;

		internal Collider2D() { }

		public bool isTrigger { get { return _isTrigger; } set { _isTrigger = value; } }
		public Vector2 offset { get { return _offset; } set { _offset = value; } }
	}

	public sealed class CircleCollider2D : Collider2D
	{
		[SerializeField] float _radius = 0.5f;

		internal CircleCollider2D() { }

		public float radius { get { return _radius; } set { _radius = value; } }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		[SerializeField] Vector2 _size = new Vector2(1, 1);

		internal BoxCollider2D() { }

		public Vector2 size { get { return _size; } set { _size = value; } }
	}

	public struct LayerMask
	{
		// Layer names by number, set by the host (Engine.SetLayers).
		internal static readonly string[] names = new string[32];

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < names.Length; i++)
				if (names[i] == layerName && !string.IsNullOrEmpty(layerName)) return i;
			return -1;
		}

		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? string.Empty : string.Empty; }
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			return Physics.OverlapCircle(point, radius, layerMask);
		}
	}
}
