/*
 * One row of the list, holding its label, its number and a button. Initialize sets the number and
 * wires the button so that a click reports this row to the given list box, which then takes it as
 * the active item.
 */
using UnityEngine;
using UnityEngine.UI;

public class DOUIListItem : DOUIListBoxControl
{
	[SerializeField]
	protected Text _uiText;

	[SerializeField]
	protected int _number;

	[SerializeField]
	protected Button _button;

	#region Getters/setters
	public string text
	{
		set
		{
			_SetText(value);
		}

		get
		{
			return _uiText.text;
		}
	}

	public UnityEngine.UI.Text uiText
	{
		get
		{
			return _uiText;
		}
	}

	public int number
	{
		get
		{
			return _number;
		}
	}
	#endregion

	#region Initialization
	public virtual void Initialize(int __number, DOUIListBox _box)
	{
		_number = __number;
		_button.onClick.AddListener(() => { _box.OnClickListItem(this);  });
	}
	#endregion

	#region Work
	protected virtual void _SetText(string __text)
	{
		_uiText.text = __text;
	}
	#endregion

	#region Listener realization
	public override void OnClickListHeader(bool activate)
	{	
	}

	public override void OnClickListItem(DOUIListItem item)
	{	
	}
	#endregion
}
