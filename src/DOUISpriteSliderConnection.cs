/*
 * Reads each created slider object's item as its DOUISpriteSliderItem.
 */
using UnityEngine;

public class DOUISpriteSliderConnection : DOUIElementsSliderCollection<Sprite>
{
	public override DOUIElementsSliderItem<Sprite> GetItemFromGO(GameObject gobj)
	{
		return gobj.GetComponent<DOUISpriteSliderItem>();
	}
}
