/*
 * Central hub of a drop-down list box. It holds the open/closed state and the chosen item, and
 * fans every header and item click out to _listElements. Item clicks also go to _listeners. A
 * header click toggles the state whatever its argument and passes the new state on. Start sets the
 * state to open and then toggles once, so every element begins with a closed state.
 */
using UnityEngine;
using System.Collections.Generic;

public class DOUIListBox : DOUIListBoxControl
{
	[SerializeField]
	protected DOUIListItemContainer _container;

	[SerializeField]
	protected List<DOUIListBoxControl> _listElements;

	[SerializeField]
	protected List<DOUIListBoxListener> _listeners;
	
	protected bool _active = false;
	protected DOUIListItem _activeItem;

	#region Getters/Setters
	public bool active
	{
		set
		{
			_SetActive(value);
		}

		get
		{
			return _active;
		}
	}

	public DOUIListItemContainer container
	{
		get
		{
			return _container;
		}
	}

	public DOUIListItem activeItem
	{
		get
		{
			return _GetActiveItem();
		}
	}
	#endregion

	#region Watcher
	protected virtual void Awake()
	{
	
	}

	protected virtual void Start()
	{
		_active = true;
		OnClickListHeader(false);
	}
	#endregion

	#region Add
	public virtual void AddListElement(DOUIListBoxControl _element)
	{
		_listElements.Add(_element);
	}

	public virtual void AddListListener(DOUIListBoxListener _listener)
	{
		_listeners.Add(_listener);
	}
	#endregion

	#region Work with active item
	public virtual void SetActiveItem(int number)
	{
		if (_container.items.Count == 0) return;

		// Falls back to the first item when no item has the requested number, so an unknown number
		// still selects something.
		DOUIListItem item = _container.items[0];

		foreach (var listItem in _container.items)
		{
			if (number == listItem.number)
			{
				item = listItem;
				break;
			}
		}

		OnClickListItem(item);
	}
	#endregion

	#region Work
	private void _SetActive(bool __active)
	{
		_active = __active;

		if (_active) _Activate(); else _Deactivate();
	}

	protected virtual void _Activate()
	{

	}

	protected virtual void _Deactivate()
	{
	
	}
	#endregion

	#region Listener realization
	public override void OnClickListHeader(bool __active)
	{
		// The argument is ignored; the state flips, so two header clicks in a row open and then
		// close the box.
		_SetActive(!_active);

		foreach (var element in _listElements)
		{
			element.OnClickListHeader(_active);
		}
	}

	/// <summary>
	/// Elements are notified first, then listeners. The header click that follows closes an open
	/// box; a closed one stays closed.
	/// </summary>
	public override void OnClickListItem(DOUIListItem item)
	{
		_activeItem = item;
		
		foreach (var element in _listElements)
		{
			element.OnClickListItem(item);
		}

		foreach (var listener in _listeners)
		{
			listener.OnClickListItem(item);
		}

		if (_active) OnClickListHeader(false);
	}
	#endregion

	protected DOUIListItem _GetActiveItem()
	{
		// Before any selection the first container item counts as active, which needs the
		// container to hold at least one item.
		if (_activeItem == null)
		{
			return _container.items[0];
		}
		else
		{
			return _activeItem;
		}
	}
}
