/*
 * When sent the OnSend message, passes this GameObject's name to target's Call.
 */
using UnityEngine;

public class SendObjectName : MonoBehaviour {
	public Gartera.ObjectEvent target;

	void OnSend() {
		target.Call(gameObject.name);
	}
}
