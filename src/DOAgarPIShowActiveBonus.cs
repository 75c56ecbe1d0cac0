/*
 * Shows the icon of the most recent bonus and fades it out with a value timer. The timer reports
 * each step through OnValueTimerStep, which writes the value into the image's alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class DOAgarPIShowActiveBonus : MonoBehaviour, DOIValueTimerListener {

	[System.Serializable]
	public struct SpriteAndBonus {
		public DOAgarBonuses.Bonus bonus;
		public Sprite sprite;
	}

	[SerializeField] private SpriteAndBonus[] _inspImages;

	[SerializeField] private Image _image;



	[SerializeField] private DOValueTimer _disappearanceTimer;



	private Dictionary<DOAgarBonuses.Bonus, Sprite> _images;

	private bool _isShow;

	private void Awake() {
		_InitializeImages();
	}

	private void _InitializeImages() {
		_images = new Dictionary<DOAgarBonuses.Bonus, Sprite>();

		// Dictionary.Add throws if the same bonus is listed twice in the Inspector array.
		foreach (SpriteAndBonus pair in _inspImages) _images.Add(pair.bonus, pair.sprite);
	}
		

	public void ShowBonus(DOAgarBonuses.Bonus bonus) {
		// A bonus missing from the array makes the indexer throw KeyNotFoundException.
		_image.sprite = _images[bonus];

		// Alpha is reset to the timer's start value before the timer starts, so a repeated bonus
		// reappears at full starting opacity.
		_image.color = Gartera.YColor.SetAlpha(_image.color, _disappearanceTimer.beginValue);

		_disappearanceTimer.StartTimer();
	}

	/*DO_CALCULATING*/
	public void OnValueTimerStep(float value) {
		_image.color = Gartera.YColor.SetAlpha(_image.color, value);		
	}

}
