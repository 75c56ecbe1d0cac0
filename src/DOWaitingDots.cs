using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Cycles trailing dots, e.g. ".", "..", "...", then "." again when dotsNumber is 3.
/// </summary>
public class DOWaitingDots : MonoBehaviour
{
	public Text textUI;
	public float refreshRate = 0.5f;
	public int dotsNumber = 3;
	public string dot = ".";
	public bool startAtLoad = true;

	bool _isSwitchOn;
	int _curNumber;

	void Start()
	{
		if (startAtLoad)
		{
			SwitchOn();
		}
	}

	/// <summary>
	/// A call while the dots run changes nothing. Calling it again within one refreshRate of
	/// SwitchOff leaves the old loop running as well.
	/// </summary>
	public void SwitchOn()
	{
		if (_isSwitchOn) return;
		textUI.text = string.Empty;
		_curNumber = 0;
		_isSwitchOn = true;

		StartCoroutine(IEWaiting(refreshRate));
	}

	/// <summary>
	/// The loop exits at its next wake-up. The text is cleared straight away.
	/// </summary>
	public void SwitchOff()
	{
		_isSwitchOn = false;
		textUI.text = string.Empty;
	}

	IEnumerator IEWaiting(float time)
	{
		while (_isSwitchOn)
		{
			if (_curNumber >= dotsNumber)
			{
				textUI.text = string.Empty;
				_curNumber = 0;
			}

			textUI.text += dot;
			_curNumber++;
			yield return new WaitForSeconds(time);
		}
	}
}
