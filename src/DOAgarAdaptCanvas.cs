/*
 * Scales a canvas's children to fit it. Start reads the RectTransform size, switches the Canvas to
 * ScreenSpaceCamera and then WorldSpace, and reads the size again. The ratio between the two sizes
 * scales every direct child's size and anchored position. Scaling recurses into children that
 * carry this same component, and font sizes are scaled too when _adaptText is set.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class DOAgarAdaptCanvas : MonoBehaviour {

	public float coef { get; private set; }

	[SerializeField] private bool _adaptText;

	private Canvas _canvas;

	private RectTransform _rt;

	private void Awake() {
		_canvas = GetComponent<Canvas>();
		_rt     = GetComponent<RectTransform>();
	}
	public void Start() {
		if (_canvas != null) {
			Vector2 curCanvas = new Vector2(_rt.sizeDelta.x, _rt.sizeDelta.y);

			_canvas.renderMode = RenderMode.ScreenSpaceCamera;

			_canvas.renderMode = RenderMode.WorldSpace;

			Vector2 realResolution = new Vector2(_rt.sizeDelta.x, _rt.sizeDelta.y);

			Vector2 coefs = new Vector2(realResolution.x / curCanvas.x,
				realResolution.y / curCanvas.y);

			// The smaller axis ratio keeps the proportions. For example, 800x600 becoming 1600x900
			// gives ratios 2 and 1.5, so coef is 1.5 and is also stored publicly.
			AdaptChild(coef = Mathf.Min(coefs.x, coefs.y));
		}
	}

	public void AdaptChild(float coef) {
		int count = transform.childCount;

		for (int i = 0; i < count; i++) {
			RectTransform rt = transform.GetChild(i).GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(rt.sizeDelta.x * coef, rt.sizeDelta.y * coef);
			rt.anchoredPosition = new Vector2(rt.anchoredPosition.x * coef,
				rt.anchoredPosition.y * coef);

			if (_adaptText) _AdaptChildText(rt.gameObject, coef);

			DOAgarAdaptCanvas canvasAdapter = rt.gameObject.GetComponent<DOAgarAdaptCanvas>();

			if (canvasAdapter != null) canvasAdapter.AdaptChild(coef);
		}
	}

	private void _AdaptChildText(GameObject go, float coef) {
		Text text = go.GetComponent<Text>();

		if (text == null) return;

		// The cast truncates, so size 15 at coef 1.5 gives 22, not 22.5.
		text.fontSize = (int)(text.fontSize * coef);
	}

	void Update() {
		
	}
}
