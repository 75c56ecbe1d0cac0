/*
 * Spins the object about its z axis by riotationSpeed degrees per second while animationOn is
 * true. The x and y Euler angles are written back as read.
 */
using UnityEngine;

namespace Gartera.YAnimation {
public class YRotationAnimation2D : MonoBehaviour {
    /// <summary>
    /// アニメーションが有効か
    /// </summary>
    public bool animationOn = true;

    /// <summary>
    /// 第二引数の毎秒あたりの回転速度
    /// </summary>
    public float riotationSpeed = 1f;

    public void Update() {
        if (!animationOn) {
            return;
        }

        // Scaling by deltaTime keeps the speed independent of frame rate. For example, speed 90
        // over a 0.02 s frame turns the object 1.8 degrees.
        _UpdateRotation(riotationSpeed * Time.deltaTime);
    }

    private void _UpdateRotation(float dx) {
        // x,y軸が関与しないz軸をオイラー角で回しています
        Vector3 euler = gameObject.transform.rotation.eulerAngles;
        euler.z += dx;
        gameObject.transform.rotation = Quaternion.Euler( euler );
    }
	
}

}
