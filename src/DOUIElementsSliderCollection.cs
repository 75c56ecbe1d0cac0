/*
 * Keeps the items of an element slider. Initialize stores the slider, makes an empty item list and
 * initializes the DOUISquareBuilder on the same object, so it must run before Add or any lookup.
 * Add asks the builder for a new object at a number, gets its item through the subclass's
 * GetItemFromGO, binds the item to the slider and the element, and records it. Lookups then find
 * items by that number with a linear scan.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(DOUISquareBuilder))]
public abstract class DOUIElementsSliderCollection<T> : MonoBehaviour, IDOUIElementsSliderConnection<T> where T : class
{
	protected List<DOUIElementsSliderItem<T>> _items;
	protected DOUISquareBuilder _builder;

	#region Initializes
	public DOUIElementsSlider<T> slider { get; private set;  }

	public virtual void Initialize(DOUIElementsSlider<T> __slider)
	{
		slider = __slider;

		_InitializeItems();
		_InitializeBuilder();
	}

	private void _InitializeItems()
	{
		_items = new List<DOUIElementsSliderItem<T>>();
	}

	private void _InitializeBuilder()
	{
		_builder = GetComponent<DOUISquareBuilder>();
		_builder.Initialize();
	}
	#endregion

	#region IDOSquareBuilderable
	public virtual void Add(T elem, int number)
	{
		GameObject gobj = _builder.Create(number);
		// The builder returns null for a number it already holds, so adding a duplicate number
		// does nothing.
		if (gobj == null) return;
		DOUIElementsSliderItem<T> item = GetItemFromGO(gobj);

		item.Initialize(slider);
		item.SetElement(elem);
		item.number = number;
		_items.Add(item);
	}

	public virtual void Remove(int number)
	{

	}
	#endregion

	#region Common getters / setters
	public virtual T GetElement(int number)
	{
		DOUIElementsSliderItem<T> item = _GetItem(number);

		if (item == null) return default(T);

		return item.GetElement();
	}

	public virtual void SetElement(int number, T elem)
	{
		DOUIElementsSliderItem<T> item = _GetItem(number);
		if (item == null) return;

		item.SetElement(elem);
	}

	public virtual bool HasElement(int number)
	{
		return _GetItem(number) != null;
	}

	protected virtual DOUIElementsSliderItem<T> _GetItem(int number)
	{
		DOUIElementsSliderItem<T> item = null;
		// Stops at the first match; a null result is what GetElement, SetElement and HasElement
		// treat as no item.
		for (int i = 0; i < _items.Count && item == null; i++)
		{
			if (_items[i].number == number) item = _items[i];
		}

		return item;
	}
	#endregion

	#region Specific objects
	public abstract DOUIElementsSliderItem<T> GetItemFromGO(GameObject gobj);
	#endregion
}
