/*
 * Fills one sprite slider per skin type with that type's sprites and turns a slider click into the
 * player's avatar choice. A map from slider id to skin type translates each click back to a type.
 * After updating the config, it fires its own button's onClick so listeners can react.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Button))]
public class DOAgarSkinsInitializer : MonoBehaviour {
	[System.Serializable]
	public class DFact : DODictionaryFactory<DOAgarSkins.Type, DOUISpriteSlider> {}

	[SerializeField] private DFact _skinsConfig;
	private Dictionary<DOAgarSkins.Type, DOUISpriteSlider> _config;
	private Dictionary<int, DOAgarSkins.Type> _slider2type;
	[SerializeField] private bool _initSlider = true;

	public Button button { get; private set; }

	private void Start() {
		Initialize();
	}

	public void Initialize() {
		_InitializeButton();
		_InitializeConfig();
		_InitializeSkins();
	}

	private void _InitializeButton() {
		button = GetComponent<Button>();
	}

	private void _InitializeConfig() {
		_config = _skinsConfig.Create();
		// The factory is released after use, so Initialize may run only once.
		_skinsConfig = null;
	}

	private void _InitializeSkins() {
		_slider2type = new Dictionary<int, DOAgarSkins.Type>();

		foreach(KeyValuePair<DOAgarSkins.Type, DOUISpriteSlider> pair in _config) {
			_InitializeSkinsSeq(pair.Key, pair.Value);
			// Slider ids must be distinct; a repeated id makes Dictionary.Add throw.
			_slider2type.Add(pair.Value.id, pair.Key);
		}
	}

	private void _InitializeSkinsSeq(DOAgarSkins.Type type, DOUISpriteSlider slider) {
		if(_initSlider) { slider.Initialize(); }

		Sprite[] sprites = DOAgarSkins.i.GetSprites(type);
		for(int i = 0; i < sprites.Length; ++i) {
			// Items are numbered from 1: sprite 0 becomes item 1.
			slider.Add(sprites[i], i + 1);
		}
	}

	virtual public void OnClear() {
		OnElementClick(null);
	}

	virtual public void OnElementClick(DOUISpriteSliderEvent e) {
		DOAgarPlayer.PlayerConfig config = DOAgarApp.i.config.playerConfig;

		if(e != null && e.item != null) {
			config.avatarType = _slider2type[e.item.slider.id];
			// Undoes the +1 offset, e.g. item 3 stores avatarNum 2.
			config.avatarNum = e.item.number - 1;
		} else {
			// BEGIN means no avatar; avatarNum keeps its previous value.
			config.avatarType = DOAgarSkins.Type.BEGIN;
		}

		DOAgarApp.i.config.playerConfig = config;
		button.onClick.Invoke();
	}
}
