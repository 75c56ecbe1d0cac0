/*
 * Shows an avatar sprite in an Image and hides the Image when given null.
 */
using UnityEngine;
using UnityEngine.UI;

public class DOAgarMenuAvatar : MonoBehaviour {
	[SerializeField] private Image _image;

	public void SetAvatar(Sprite sprite) {
		if(sprite == null) {
			_image.enabled = false;
		} else {
			_image.enabled = true;
			_image.sprite = sprite;
		}
	}
}
