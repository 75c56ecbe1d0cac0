/*
 * Spins the saw every frame, but only when the app is initialized and its config enables
 * animation.
 */
using UnityEngine;

public class DOAgarSawFace : MonoBehaviour 
{
	[SerializeField]
	private DOAgarSawAnimation		_anim;

	[SerializeField]
	private DOAgarSaw				_saw;

	void Update ()
	{
		if (DOAgarApp.isInitialize && DOAgarApp.i.config.useAnimation)
			_anim.Animate ();
	}
}
