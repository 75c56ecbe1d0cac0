/*
 * Relays each timer value to the behaviours in listeners, in list order, treating each as a
 * DOIValueTimerListener.
 */
using UnityEngine;
using System.Collections.Generic;

public class DOValueTimerListener : MonoBehaviour, DOIValueTimerListener
{
	public List<MonoBehaviour> listeners;

	public void OnValueTimerStep(float value)
	{
		foreach (var listener in listeners)
		{
			(listener as DOIValueTimerListener).OnValueTimerStep(value);
		}
	}
}
