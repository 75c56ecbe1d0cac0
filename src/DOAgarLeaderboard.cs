/*
 * Builds a fixed number of leaderboard rows from a prefab and stacks them evenly inside its own
 * rect. Each row is also registered with the mirroring component. Initialize must run before any
 * setter, because it creates the row list. SetTop and SetTopPercent blank every row and then fill
 * rows in the dictionary's ascending key order.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class DOAgarLeaderboard : MonoBehaviour {

	[SerializeField] private int _topNumber = 5;

	[SerializeField] private GameObject _textPrefab;

	[SerializeField] private bool _initOnStart;

	[SerializeField] private DOAgarRectTransformReverse _reverse;

	/// <summary>
	/// Holds one row's object and the components used to place it and write to it.
	/// </summary>
	public class DOAgarLeaderboardPlace {
		public RectTransform rt { get; set; }
		public Text text { get; set; }
		public GameObject gobj { get; set; }
	}

	private List<DOAgarLeaderboardPlace> _places;

	private RectTransform _rt;

	/*DO_DEBUG*/
	private void _Test() {
		
	}

	private void Awake() {
		if (_initOnStart) Initialize();
	}

	public void Initialize() {
		_rt = GetComponent<RectTransform>();

		_InitializePositions();

		_Test();
	}

	/*DO_INITALIZE*/
	private void _InitializePositions() {
		_places = new List<DOAgarLeaderboardPlace>();

		for (int i = 0; i < _topNumber; i++) _AddPosition();

		_CalcTransformsPositions();
	}

	/*DO_CALCULATING*/
	private void _AddPosition() {
		DOAgarLeaderboardPlace place = new DOAgarLeaderboardPlace();

		place.gobj = Instantiate(_textPrefab);
		place.rt   = place.gobj.GetComponent<RectTransform>();
		place.text = place.gobj.GetComponent<Text>();

		// The row is parented here, and _CalcTransformPosition then sets its size, position and
		// scale.
		place.rt.parent = _rt;

		_places.Add(place);

		// Registering the row means a later Reverse call mirrors it too.
		_reverse.AddRect(place.rt);
	}

	/*DO_UPDATING_GAME*/
	private void _CalcTransformsPositions() {
		for (int i = 0; i < _places.Count; i++)
			_CalcTransformPosition(_places[i].rt, i);
	}

	/*DO_CALCULATING*/
	private void _CalcTransformPosition(RectTransform tr, int index) {
		// Each row gets an equal share of the height. A 200-unit rect with 5 rows gives 40 per
		// row, so row 2 sits at y = -80.
		float height = _rt.rect.height / _places.Count;

		tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _rt.rect.width);
		tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

		tr.localPosition = new Vector3(0, -height * index, 0);
		// This resets the scale, which can change when the row is reparented.
		tr.localScale    = new Vector3(1, 1, 1);
	}

	/*DO_UPDATING_GAME*/
	public void SetTop(SortedDictionary<int, string> names) {
		// The lowest key takes rank 1. With 3 names and 5 rows, count is 3, rows 0 to 2 are
		// filled, and the loop breaks when rank reaches 4. An empty dictionary leaves every row
		// blank.
		int count = Mathf.Min(names.Count, _places.Count);

		int rank = 1;

		for (int i = 0; i < _places.Count; i++)
			_places[i].text.text = string.Empty;

		foreach (KeyValuePair<int, string> pair in names) {				
			_places[rank-1].text.text = " " + rank.ToString() + " " + pair.Value;

			if (++rank > count) break;
		}
	}

	public void SetTopColor(Color[] colors) {
		int count = Mathf.Min(colors.Length, _places.Count);

		// Extra colors beyond the number of rows are ignored. Rows without a color keep their
		// current one.
		for (int i = 0; i < count; i++) _places[i].text.color = colors[i];
	}

	public void SetTopPercent(SortedDictionary<float, string> names) {
		int count = Mathf.Min(names.Count, _places.Count);

		int rank = 1;

		for (int i = 0; i < _places.Count; i++)
			_places[i].text.text = string.Empty;

		foreach (KeyValuePair<float, string> pair in names) {				
			// The key is printed with no decimals, so 37.6 shows as "38%".
			_places[rank-1].text.text = pair.Value + " " + pair.Key.ToString("0") + "%";

			if (++rank > count) break;
		}
	}

	public void SetActiveTop(bool active) {
		gameObject.SetActive(active);
	}

}
