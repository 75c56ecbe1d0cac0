/*
 * Drives the in-game HUD for one player. Initialize(controller, isLeft) must run first, because
 * UpdateUI reads the controller. It shows held bonuses at full or dimmed alpha and picks the
 * joystick side. For a right-hand layout it mirrors the camera, the listed rects and the reverse
 * components. The remaining members update score, union time and the sync indicator, and forward
 * leaderboard calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public class DOAgarPlayerInterface : MonoBehaviour {

	private DOAgarPlayerController _controller;

	private CNJoystick _joystick;

	public CNJoystick joystick {
		get { return _joystick; }
	}

	[System.Serializable]
	public struct ImageAndBonus {
		public DOAgarBonuses.Bonus bonus;
		public Image image;
	}

	[SerializeField] private ImageAndBonus[] _images;

	[System.Serializable]
	public struct TimerAndBonus {
		public DOAgarBonuses.Bonus bonus;
		public DOUIImageTimer timer;
	}

	[SerializeField] private TimerAndBonus[] _timers;

	[SerializeField] private GameObject _controllerObject;

	[SerializeField] private CNJoystick _leftJoystick;
	[SerializeField] private CNJoystick _rightJoystick;

	[SerializeField] private GameObject _iCamera;

	[SerializeField] private DOAgarAdaptCanvas _canvasAdapter;
	
	public float adaptCanvasCoef {
		get { return _canvasAdapter.coef; }
	}

	[SerializeField] private DOAgarPIShowActiveBonus _activeBonus;

	[SerializeField] private float _noneAlpha = 0.2f;

	[SerializeField] private RectTransform[] _rtForReverse;

	[SerializeField] private DOAgarRectTransformReverse[] _reverse;

	public void Initialize(DOAgarPlayerController __controller, bool isLeft) {
		_controller = __controller;

		_InitializeButtons();
		_InitializeControllerSide(isLeft);

		_controllerObject.SetActive(true);

		// The leaderboard visibility comes from the player's showTop setting.
		SetActiveTop(_controller.playerData.config.showTop);
	}

	private void _InitializeButtons() {
		UpdateUI();
	}

	private void _InitializeControllerSide(bool isLeft) {
		Debug.Log("_InitializeControllerSide: " + isLeft);
		// The left layout is the unmirrored default. Any other side mirrors the UI and uses the
		// right joystick.
		if (!isLeft) {
			_ReverseController();
			_joystick = _rightJoystick;
		}
		else _joystick = _leftJoystick;
	}

	public void UpdateUI() {
		foreach (ImageAndBonus curImage in _images) {
			// A held bonus shows at alpha 1. A missing one drops to _noneAlpha, 0.2 by default.
			if (_controller.HasBonus(curImage.bonus)) _Activate(curImage.image);
			else _Deactivate(curImage.image);
		}
	}

	public void ShowBonus(DOAgarBonuses.Bonus bonus) {
		_activeBonus.ShowBonus(bonus);
	}

	public void StopTimer(DOAgarBonuses.Bonus bonus) {
		foreach (TimerAndBonus tb in _timers) {
			// Every entry that matches the bonus is stopped, so duplicate entries are all handled.
			if (tb.bonus == bonus) tb.timer.StopTimer();
		}
	}

	private void _Activate(Image img) {
		_SetAlpha(img, 1);
	}

	private void _Deactivate(Image img) {
		_SetAlpha(img, _noneAlpha);
	}

	private void _SetAlpha(Image img, float _alpha) {
		// Only alpha changes, and the RGB values are kept.
		img.color = new Color(img.color.r, img.color.g, img.color.b, _alpha);
	}

	private void _ReverseController() {
		Vector3 scale = _iCamera.transform.localScale;
		// Negating the x scale mirrors the camera's view horizontally.
		scale.x *= -1;
		_iCamera.transform.localScale = scale;

		_leftJoystick.gameObject.SetActive(false);
		_rightJoystick.gameObject.SetActive(true);

		// Negating the sign flips each rect, and a second call would restore it.
		foreach (RectTransform rt in _rtForReverse) rt.localScale =
			new Vector3(-rt.localScale.x, rt.localScale.y, rt.localScale.z);

		for (int i = 0; i < _reverse.Length; i++) _reverse[i].Reverse();
	}

	[SerializeField] private CanvasGroup _shootButtonsCanvasGroup;

	public void SetActiveShootButtons(bool active) {
		// Only opacity changes: disabled buttons show at half alpha and stay visible.
		_shootButtonsCanvasGroup.alpha = active ? 1 : 0.5f;
	}

	[SerializeField] private Text _scoreui;

	public void SetScore(float score) {
		// The "0" format rounds, so 12.6 shows as "13".
		_scoreui.text = score.ToString("0");
	}

	[SerializeField] private GameObject _unionObject;
	[SerializeField] private Text _unionValueUI;

	public void SetUnionTime(float time) {
		// A zero or negative time hides the union panel. Otherwise the panel is shown with the
		// time rounded to whole units.
		if (time <= 0) {
			_DeactivateUnion();
			return;
		}

		_ActivateUnion();

		_unionValueUI.text = time.ToString("0");
	}

	private void _ActivateUnion() {
		_unionObject.SetActive(true);
	}

	private void _DeactivateUnion() {
		_unionObject.SetActive(false);
	}

	[SerializeField] private GameObject _syncUI;

	[SerializeField] private DOWaitingDots _waitingDots;

	public void WaitingForSynchronization(bool switchOn) {
		_syncUI.SetActive(switchOn);

		// The dots animation is switched together with the sync panel.
		if (switchOn) _waitingDots.SwitchOn();
		else _waitingDots.SwitchOff();
	}

	[SerializeField] private DOagarLeaderboardControl _lbcontrol;

	public DOagarLeaderboardControl lbcontrol {
		get { return _lbcontrol; }
	}

	public void SetTop(SortedDictionary<int, string> names) {
		_lbcontrol.SetTop(names);
	}

	public void SetActiveTop(bool active) {
		_lbcontrol.SetActiveTop(active);
	}

}
