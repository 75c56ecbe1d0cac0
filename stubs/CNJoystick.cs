// Stand-in for the CNJoystick on-screen joystick control: it reads the stand-in device's axes (the `axis` command).
using UnityEngine;

public class CNJoystick : MonoBehaviour
{
	public float GetAxis(string axisName) { return Input.GetAxis(axisName); }
}
