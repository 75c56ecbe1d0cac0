/*
 * Toggle whose state is shown by turning a marker image on or off. Setting isActive only changes
 * the state and the image, while OnClick toggles and then notifies the onClick listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class DOUICheckBox : MonoBehaviour {
	public delegate void cbOnClick(DOUICheckBox cb);

	[SerializeField] private Image _activeImage;
	[SerializeField] private bool _activateOnStart;
	private bool _isActive;	

	public cbOnClick onClick;
	
	public bool isActive {
		get {
			return _isActive;
		} set {
			cbSetActive (value);
		}
	}

	private void Awake() {
		// Applies the start state so the marker matches before anything reads isActive.
		cbSetActive(_activateOnStart);
	}
	
	public void OnClick() {
		cbSetActive(!_isActive);
		if(onClick != null){
			onClick(this);			
		}
	}

	public void cbSetActive(bool __isActive) {
		_isActive = __isActive;
		
		if(_isActive) {_Activate();}
		else{_Deactivate();}
	}
	
	private void _Activate() {
		_activeImage.gameObject.SetActive(true);
	}
	
	private void _Deactivate() {
		_activeImage.gameObject.SetActive(false);
	}
}
