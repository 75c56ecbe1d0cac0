/*
 * One visual state of the list header, exposing its image and label. The text property reads the
 * label and writes it through the overridable _SetText, and both click handlers do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DOUIListBoxHeaderState : DOUIListBoxControl
{
	[SerializeField]
	protected UnityEngine.UI.Image _image;

	[SerializeField]
	protected UnityEngine.UI.Text _uiText;

	#region Getters/Setters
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

	public UnityEngine.UI.Image image
	{
		get
		{
			return _image;
		}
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
