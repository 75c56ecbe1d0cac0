using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maps four configurable keys to split, shoot and camera zoom actions for the local player.
/// </summary>
public class DOAgarWindPlayerAdapter : MonoBehaviour 
{
	[SerializeField]
	private DOAgarPlayerController	_controller;

	[SerializeField]
	private KeyCode					_splitKey;

	[SerializeField]
	private KeyCode					_shootKey;

	[SerializeField]
	private KeyCode 				_zoomPlusKey;

	[SerializeField]
	private KeyCode					_zoomMinusKey;

	private Dictionary<KeyCode,bool>				_isPress;

	void Awake ()
	{
		// If two fields hold the same KeyCode, this initializer throws on the duplicate key.
		_isPress=new Dictionary<KeyCode, bool> ()
		{
			{_splitKey,false},
			{_shootKey,false},
			{_zoomPlusKey,false},
			{_zoomMinusKey,false}
		};
	}

	/// <summary>
	/// GetKeyDown is sampled at the start of Update, so a press in a frame with no physics step is
	/// seen too.
	/// </summary>
	void _ReadKeys ()
	{
		_isPress[_splitKey]=Input.GetKeyDown (_splitKey);
		_isPress[_shootKey]=Input.GetKeyDown (_shootKey);
		_isPress[_zoomPlusKey]=Input.GetKeyDown (_zoomPlusKey);
		_isPress[_zoomMinusKey]=Input.GetKeyDown (_zoomMinusKey);
	}

	void Update ()
	{
		_ReadKeys ();

		if (!_controller.IsMine())
			return;

		if (_isPress[_splitKey])
			_controller.SplitCircles ();

		if (_isPress[_shootKey])
			_controller.Shoot ();

		if (_isPress[_zoomPlusKey])
			_controller.PlusCamera ();

		if (_isPress[_zoomMinusKey])
			_controller.MinusCamera ();

		// Flags are cleared after acting so a single press fires at most once.
		_isPress[_splitKey]=false;
		_isPress[_shootKey]=false;
		_isPress[_zoomPlusKey]=false;
		_isPress[_zoomMinusKey]=false;
	}
}
