/*
 * Counts down time seconds over coroutine frames, moving a value linearly from beginValue toward
 * endValue and sending each frame's value to every listener. Calling StartTimer again mid-run
 * restarts the countdown and the value without starting a second coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DOValueTimer : MonoBehaviour, DOIValueTimerListener
{
	public float time;
	public float beginValue;
	public float endValue;

	public List<DOValueTimerListener> listeners;

	private bool _isTimer;
	private float _curTime;
	private float _step;
	private float _value;

	public void StartTimer()
	{
		_curTime = time;
		_value = beginValue;
		_step = (endValue - beginValue) / time;

		if (!_isTimer)
		{
			_isTimer = true;
			StartCoroutine(IETimer());
		}
	}

	IEnumerator IETimer()
	{
		while (_curTime > 0)
		{
			_curTime -= Time.deltaTime;
			_value += _step * Time.deltaTime;

			OnValueTimerStep(_value);

			yield return null;
		}

		_isTimer = false;
	}

	public void OnValueTimerStep(float __value)
	{
		foreach (var listener in listeners)
		{
			listener.OnValueTimerStep(__value);
		}
	}
}
