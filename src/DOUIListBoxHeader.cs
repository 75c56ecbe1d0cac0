/*
 * Switches the list header between two child states. On a header click it shows the open state or
 * the closed one, records it as current and forwards the click to it. An item click writes the
 * item's text into the closed state, so the collapsed header shows the choice.
 */
using UnityEngine;

public class DOUIListBoxHeader : DOUIListBoxControl
{
	[SerializeField]
	protected DOUIListBoxHeaderState _activeState;

	[SerializeField]
	protected DOUIListBoxHeaderState _deactiveState;

	protected DOUIListBoxHeaderState _curState;

	#region Listener realization
	public override void OnClickListHeader(bool activate)
	{
		if (activate) _Activate(); else _Deactivate();

		_curState.OnClickListHeader(activate);
	}

	public override void OnClickListItem(DOUIListItem item)
	{
		_deactiveState.text = item.text;

		_deactiveState.OnClickListItem(item);
	}
	#endregion

	#region Work
	protected virtual void _Activate()
	{
		_deactiveState.gameObject.SetActive(false);
		_activeState.gameObject.SetActive(true);

		_curState = _activeState;
	}
	
	protected virtual void _Deactivate()
	{
		_activeState.gameObject.SetActive(false);
		_deactiveState.gameObject.SetActive(true);

		_curState = _deactiveState;
	}
	#endregion
}
