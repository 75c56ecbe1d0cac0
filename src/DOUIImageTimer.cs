/*
 * Fills _image from 0 to 1 over _startTime seconds, then clicks _finish. StartTimer resets the
 * values and starts the coroutine only when none is running. StopTimer clears _isTimer and zeroes
 * the time, which ends the loop without firing _finish.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DOUIImageTimer : MonoBehaviour 
{
	[SerializeField]
	private Image				_image;
	[SerializeField]
	private Button				_finish;
	[SerializeField]
	private float				_startTime;

	private bool				_isTimer;
	private bool				_isRunning;

	private float				_time;

	private float				_step;
	private float				_value;

	void Start ()
	{
		StartTimer ();
	}

	public void StartTimer ()
	{
		_time=_startTime;
		// A 5-second timer adds 0.2 to the fill each second.
		_step=1f/_time;
		_value=0f;
		_isTimer=true;

		if (!_isRunning)
			StartCoroutine (IETimer ());
	}

	private IEnumerator IETimer ()
	{
		_isRunning=true;
		while (_time>0f)
		{
			_time-=Time.deltaTime;
			_value+=_step*Time.deltaTime;
			_image.fillAmount=_value;

			yield return null;
		}
		_isRunning=false;
		if (_isTimer)
			_EndTimer ();
	}

	private void _EndTimer ()
	{
		_finish.onClick.Invoke ();
		StopTimer ();
	}

	public void StopTimer ()
	{
		_image.fillAmount=_value=0f;
		_time=0f;
		_isTimer=false;
	}
}
