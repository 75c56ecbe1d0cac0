/*
 * Maps a point to one of six 60-degree sectors around a center, counted counterclockwise from
 * straight up. Only the x and y of both points are used.
 */
using UnityEngine;

namespace Gartera.Geometry {
using Gartera;

public class Circle : MonoBehaviour
{
	public enum SegmentPoint {
		TOP_LEFT = 0,
		LEFT = 1,
		BOTTOM_LEFT = 2,
		BOTTOM_RIGHT = 3,
		RIGHT = 4,
		TOP_RIGHT = 5,
	};
	
	private const float _anglePerSegment = 60;

    public static SegmentPoint CalcSegmentPoint(Vector3 point, Vector2 tpoint) {
		// 中心点から入力位置までの距離
		Vector2 distPos = new Vector2(tpoint.x-point.x, tpoint.y-point.y);

		float rad = Mathf.Atan2(distPos.y, distPos.x);
		// Atan2 measures counterclockwise from +x, and subtracting 90 moves zero to straight up.
		// For example, a point directly left gives 180-90=90 degrees, and 90/60=1.5 truncates to
		// 1, LEFT.
		float deg = rad*Mathf.Rad2Deg-90; // XY平面なのでこれでいいらしい
		Debug.Log("Circle Angle: " + deg);
		// Atan2 lies in -180..180, so deg lies in -270..90, and this wraps it into 0..360.
		if (deg < 0) deg += 360;
		
		float segment = deg / _anglePerSegment;
		
		int segment_int = (int)(segment+1e-11f); // 誤差分(切り捨て)
		return (SegmentPoint)(segment_int);
	}
}

}
