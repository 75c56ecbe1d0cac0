/*
 * Returns a copy of a Color struct with only its alpha replaced.
 */
using UnityEngine;

namespace Gartera {
public class YColor {
	public static Color SetAlpha(Color color, float alpha) {
		color.a = alpha;
		return color;
	}
}
}
