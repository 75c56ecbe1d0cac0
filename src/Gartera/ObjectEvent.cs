using UnityEngine;

namespace Gartera {
/// <summary>
/// An inspector target: a method name sent to a GameObject.
/// </summary>
[System.Serializable]
public class ObjectEvent {
	public GameObject target;
	public string method;

	public void Call(object argument) {
		if (target != null) {
			target.SendMessage(method, argument);
		}
	}
}
}
