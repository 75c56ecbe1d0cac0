/*
 * Sprite version of the element slider. Its collection is the DOUISpriteSliderConnection on
 * _items, and its click event is the required DOUISpriteSliderEvent on this object. Test parses a
 * count, initializes, and adds testSprite under the numbers from 1 up to that count.
 */
using UnityEngine;

[RequireComponent(typeof(DOUISpriteSliderEvent))]
public class DOUISpriteSlider : DOUIElementsSlider<Sprite>
{
	[SerializeField]
	Sprite testSprite;

	#region Specific getters
	public override DOUIElementsSliderCollection<Sprite> GetCollection()
	{
		return _items.GetComponent<DOUISpriteSliderConnection>();
	}

	public override DOUIElementSliderEvent<Sprite> GetClickEvent()
	{
		return GetComponent<DOUISpriteSliderEvent>();
	}
	#endregion

	public override void OnElementClick(DOUIElementsSliderItem<Sprite> item)
	{
		base.OnElementClick(item);
	}

	void Test (string param)
	{
		int number = System.Convert.ToInt32(param);
		Initialize();

		for (int i = 1; i <= number; i++)
		{
			Add(testSprite, i);
		}
	}

	public void OnClickTest(DOUISpriteSliderEvent onClick)
	{
	}
}
