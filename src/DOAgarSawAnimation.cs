/*
 * Each Animate call turns the object about z by _riotationSpeed degrees per second, scaled by
 * deltaTime.
 */
using UnityEngine;

public class DOAgarSawAnimation : MonoBehaviour 
{
	[SerializeField]
	private float							_riotationSpeed=1;

	public void Animate ()
	{
		_UpdateRotation(_riotationSpeed*Time.deltaTime);
	}

	private void _UpdateRotation(float dx)
	{
		Vector3 ang=gameObject.transform.rotation.eulerAngles;
		ang.z+=dx;
		gameObject.transform.rotation=Quaternion.Euler (ang);
	}
}
