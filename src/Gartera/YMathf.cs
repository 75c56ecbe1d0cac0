using UnityEngine;

namespace Gartera {
public static class YMathf {
	/// <summary>
	/// The vector's direction at the given length; a zero vector stays zero.
	/// </summary>
	public static Vector2 AdaptVectorToPower(this Vector2 vector, float power) {
		float length = vector.magnitude;
		if (length == 0) return Vector2.zero;
		return vector * (power / length);
	}

	public static Vector3 AdaptVectorToPower(Vector3 vector, float power) {
		float length = vector.magnitude;
		if (length == 0) return Vector3.zero;
		return vector * (power / length);
	}

	/// <summary>
	/// Turns the vector counter-clockwise by the given degrees.
	/// </summary>
	public static Vector2 RotateVector2(this Vector2 vector, float degrees) {
		float rad = degrees * Mathf.Deg2Rad;
		float cos = Mathf.Cos(rad);
		float sin = Mathf.Sin(rad);
		return new Vector2(vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos);
	}
}
}
