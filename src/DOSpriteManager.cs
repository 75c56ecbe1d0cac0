/*
 * Loads every sprite under a resources path in Awake and returns them by index.
 */
using UnityEngine;

public class DOSpriteManager : MonoBehaviour, IDOSpriteManager {
	protected int _number;
	protected Sprite[] _sprites;
	[SerializeField] protected string _resourcePath = string.Empty;
	
	private void Awake() {
		_sprites = Resources.LoadAll<Sprite>(_resourcePath);
		_number = _sprites.Length;
	}
	
	public Sprite GetSprite(int num) {
		if(_sprites == null || _number == 0) {return null;}
		
		// Out-of-range indices are clamped: with 5 sprites, -3 returns the first sprite and 99
		// returns the last.
		if(num < 0){return _sprites[0];}
		if(num >= _number) {return _sprites[_number-1];}
		
		return _sprites[num];
	}
	
	public Sprite[] GetSprites() { 
		return _sprites;
	}
}
