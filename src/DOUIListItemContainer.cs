/*
 * Owns the list rows. On Awake it registers the active children already in its hierarchy and lays
 * each one out through the builder; AddItem builds and registers new rows. Every registered row
 * gets its number and the list box from _list. Header and item clicks go to the builder first and
 * then to each row.
 */
using UnityEngine;
using System.Collections.Generic;

public class DOUIListItemContainer : DOUIListBoxControl
{
	[SerializeField]
	protected DOUIListItemBuilder _builder;

	[SerializeField]
	protected DOUIList _list;

	protected List<DOUIListItem> _items = new List<DOUIListItem>();


	#region Getters/Setters
	public List<DOUIListItem> items
	{
		get
		{
			return _items;
		}
	}
	#endregion

	#region Watcher
	protected virtual void Awake()
	{		
		_InitializeItems();
	}

	void Start()
	{
		
	}
	#endregion

	#region Items initialization
	protected void _InitializeItems()
	{
		int childCount = transform.childCount;

		for (int i = 0; i < childCount; i++)
		{
			GameObject gobj = transform.GetChild(i).gameObject;
			
			// Inactive children are skipped but keep their index i, so both the row numbers and
			// the layout slots leave a gap where they are.
			if (!gobj.activeSelf) continue;
			
			DOUIListItem item = gobj.GetComponent<DOUIListItem>();
			
			_builder.InitializeTransform(gobj.GetComponent<RectTransform>(), i);		
			_InitializeItem(item, i);
		}
	}
	#endregion

	#region Add
	public virtual DOUIListItem AddItem(string text, int number)
	{
		DOUIListItem item = _builder.Build();
		_InitializeItem(item, number);

		item.text = text;
		return item;
	}

	protected virtual void _InitializeItem(DOUIListItem item, int number)
	{
		item.Initialize(number, _list.listBox);
		_AddNewItem(item);
	}

	protected virtual void _AddNewItem(DOUIListItem item)
	{
		_items.Add(item);
	}
	#endregion

	#region Listener realization
	public override void OnClickListHeader(bool activate)
	{
		_builder.OnClickListHeader(activate);

		foreach (var item in _items)
		{
			item.OnClickListHeader(activate);
		}
	}

	public override void OnClickListItem(DOUIListItem item)
	{
		_builder.OnClickListItem(item);

		foreach (var listItem in _items)
		{
			listItem.OnClickListItem(item);
		}
	}
	#endregion
}
