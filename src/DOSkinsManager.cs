/*
 * Looks up sprites by skin type name through a string-keyed map of sprite managers built once in
 * Awake. An unknown name makes the dictionary lookup throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class DOSkinsManager : MonoBehaviour {
	[System.Serializable]
	public class DFactory : DODictionaryFactory<string, DOSpriteManager> {}
	
	[SerializeField] private DFactory _spritesManagersConfig;

	private Dictionary<string, DOSpriteManager> _spManagers;

	private void Awake() {
		_spManagers = _spritesManagersConfig.Create();
		_spritesManagersConfig = null;
	}
	
	public Sprite GetSprite(string type, int num) {
		return _spManagers[type].GetSprite(num);
	}
	
	public Sprite[] GetSprites(string type) {
		return _spManagers[type].GetSprites();
	}
}
