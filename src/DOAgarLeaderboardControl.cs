/*
 * Picks the free-for-all or team leaderboard on Awake, according to the app's game mode. That
 * board is initialized and shown, and all later calls are forwarded to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class DOagarLeaderboardControl : MonoBehaviour {

	[SerializeField] private DOAgarAdaptCanvas _canvasAdapter;

	[SerializeField] private DOAgarPlayerInterface _ui;

	[SerializeField] private DOAgarLeaderboard _ffaLb;

	[SerializeField] private DOAgarLeaderboard _teamLb;

	private DOAgarGameServerParameters.Type _type;//режим игры

	private bool _isFirstSet;

	private DOAgarLeaderboard _activeLb;

	private void Awake() {
		_InitializeMode();
		_SetActiveLB();
	}

	private void _InitializeMode() {
		// When the app is not initialized, the mode falls back to FFA.
		_type = DOAgarApp.isInitialize ? DOAgarApp.i.type :
			DOAgarGameServerParameters.Type.FFA;
	}

	private void _SetActiveLB() {
		switch (_type) {
		// Any mode other than FFA or TEAM uses the team board.
		default:
			_Activate(_teamLb);
			break;

		case DOAgarGameServerParameters.Type.FFA:
			_Activate(_ffaLb);
			break;

		case DOAgarGameServerParameters.Type.TEAM:
			_Activate(_teamLb);
			break;
		}
	}

	private void _Activate(DOAgarLeaderboard _lb) {
		_activeLb = _lb;
		// Initialize runs here, so the board has its rows before any forwarded setter reaches it.
		_lb.Initialize();
		_lb.gameObject.SetActive(true);
	}

	public void SetTop(SortedDictionary<int, string> names) {
		if (!_isFirstSet) _isFirstSet = true;

		_activeLb.SetTop(names);
	}

	public void SetTopColor(Color[] colors) {
		_activeLb.SetTopColor(colors);
	}

	public void SetTopPercent(SortedDictionary<float, string> names) {
		_activeLb.SetTopPercent(names);
	}

	public void SetActiveTop(bool active) {
		// This hides this control's whole object, including both boards beneath it.
		gameObject.SetActive(active);
	}
}
