using UnityEngine;
using System.Collections.Generic;

namespace Gartera {
public class YRandom {
	/// <summary>
	/// Draws a key with the weight of its value; weights need not add up to one.
	/// </summary>
	public static T AbsProb<T>(Dictionary<T, float> probs) {
		float sum = 0;
		foreach (KeyValuePair<T, float> pair in probs) sum += pair.Value;

		float value = Random.Range(0f, sum);
		T last = default(T);
		foreach (KeyValuePair<T, float> pair in probs) {
			if (pair.Value <= 0) continue;
			last = pair.Key;
			if (value < pair.Value) return pair.Key;
			value -= pair.Value;
		}
		return last;
	}

	public static Vector3 GetRandomVector3(float min, float max) {
		return new Vector3(Random.Range(min, max), Random.Range(min, max), Random.Range(min, max));
	}

	public static Vector2 GetRandomVector2(float min, float max) {
		return new Vector2(Random.Range(min, max), Random.Range(min, max));
	}
}
}
