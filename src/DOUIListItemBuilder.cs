/*
 * Creates list rows and stacks them vertically inside _rt. Each placed row grows _rt by _height,
 * sits its index times _height below the top, and is stretched to _rt's width.
 */
using UnityEngine;
using UnityEngine.UI;

public class DOUIListItemBuilder : DOUIListBoxControl
{
	[SerializeField]
	protected RectTransform _rt;

	public float _height;
	public GameObject _itemPrefab;

	#region Instantiate
	public virtual DOUIListItem Build(params object[] data)
	{
		GameObject gobj = _CreateGO();
		// The layout index is this object's child count at the time of the call, not a number
		// passed in by the caller.
		InitializeTransform(gobj.GetComponent<RectTransform>(), transform.childCount);

		return gobj.GetComponent<DOUIListItem>();
	}

	protected virtual GameObject _CreateGO()
	{
		return Instantiate(_itemPrefab);
	}

	public virtual void InitializeTransform(RectTransform itemRT, int number)
	{
		_AddNewItemToUIList();
		_InitUIItemTransform(itemRT, number);
	}

	protected virtual void _AddNewItemToUIList()
	{
		_rt.sizeDelta = new Vector2(_rt.sizeDelta.x, _rt.sizeDelta.y + _height);
	}

	protected virtual void _InitUIItemTransform(RectTransform itemRT, int number)
	{
		itemRT.parent = _rt;

		// Example: with _height 30, index 2 sits at y = -60, the third slot from the top.
		itemRT.localPosition = new Vector3(0, -(number * _height));
		itemRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _rt.rect.width);

		itemRT.sizeDelta = new Vector2(itemRT.sizeDelta.x, _height);
		itemRT.localScale = new Vector3(1, 1, 1);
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
