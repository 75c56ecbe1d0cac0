/*
 * Opens the configured store page URL in the browser when called.
 */
using UnityEngine;

public class DOAgarUpdateVersion : MonoBehaviour {
	[SerializeField] private string _googlePlayLink = string.Empty;

	public void OpenGooglePlay() {
		Application.OpenURL(_googlePlayLink);
	}
}
