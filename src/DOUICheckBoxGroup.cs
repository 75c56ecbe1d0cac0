/*
 * Makes a set of checkboxes act like radio buttons: exactly one stays active, and clicking another
 * box deactivates the previous one.
 */
using UnityEngine;

public class DOUICheckBoxGroup : MonoBehaviour {
	[SerializeField] private DOUICheckBox _defaultBox;
	[SerializeField] private DOUICheckBox[] _boxes;
		
	private DOUICheckBox _current;
	
	private void Start() {
		_Initialize();
	}
	
	private void _Initialize() {
		if(_defaultBox == null) {
			// With no default set, the first box is used.
			_defaultBox = _boxes[0];
		}
		
		foreach(DOUICheckBox cb in _boxes) {
			cb.isActive = false;
			cb.onClick += this.OnClick;
		}
		
		_current = _defaultBox;
		_current.isActive = true;
	}
	
	public void OnClick(DOUICheckBox activeCB) {
		// If the current box is clicked again, its own toggle turns it off, and this handler sets
		// it off and then on again, so it stays active.
		_current.isActive = false;
		activeCB.isActive = true;
		_current = activeCB;
	}
}
