/*
 * Slider cell whose element is the sprite of its Image, which Awake looks up. Activate and
 * Deactivate tint that Image with the two inspector colours, so Awake must have run before any
 * call here.
 */
using UnityEngine;
using UnityEngine.UI;

public class DOUISpriteSliderItem : DOUIElementsSliderItem<Sprite>
{
	[SerializeField]
	protected Color _activeColor;

	[SerializeField]
	protected Color _deactiveColor;

	public Image image { get; private set;  }

	#region Initialize
	private void Awake()
	{
		image = GetComponent<Image>();
	}
	#endregion

	#region Common methods
	public override void Activate()
	{
		image.color = _activeColor;
	}

	public override void Deactivate()
	{
		image.color = _deactiveColor;
	}
	#endregion

	#region Specific methods
	public override Sprite GetElement()
	{
		return image.sprite;
	}

	public override void SetElement(Sprite sprite)
	{
		image.sprite = sprite;
	}
	#endregion

}
