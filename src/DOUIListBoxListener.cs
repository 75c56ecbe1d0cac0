/*
 * Relays each item click to the inspector-assigned behaviours in _listeners, in array order,
 * treating each as a DOUIIListBoxListener.
 */
using UnityEngine;

public class DOUIListBoxListener : MonoBehaviour, DOUIIListBoxListener
{
	[SerializeField]
	MonoBehaviour[] _listeners;

	#region Listener implementation
	public void OnClickListItem(DOUIListItem item)
	{
		foreach (MonoBehaviour listener in _listeners)
		{
			(listener as DOUIIListBoxListener).OnClickListItem(item);
		}
	}
	#endregion
}
