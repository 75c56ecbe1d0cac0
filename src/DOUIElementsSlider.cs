/*
 * Generic base for a button-backed slider of elements of type T, whose storage is a collection
 * supplied by the subclass. Initialize takes an id from a counter shared by all sliders. It then
 * caches the Button, builds and initializes the collection, and fetches the click event object.
 * Clicking an item makes it the only active item, stores it in the click event and fires the
 * button's onClick, while CancelActive does the same with null.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DOUIElementSliderEvent<T> : MonoBehaviour where T : class {
	public DOUIElementsSliderItem<T> item { get; set; }
}

[RequireComponent (typeof(Button))]
public abstract class DOUIElementsSlider<T> : MonoBehaviour, IDOUIElementsSlider<T>, IDOUIElementsSliderListener<T>, IDOUIElementsSliderConnection<T> 
where T : class {
	[SerializeField] protected GameObject _items;
	/// <summary>
	/// When this is false, another component must call Initialize before the slider is used.
	/// </summary>
	[SerializeField] private bool _initAtAwake;
	
	// Monotone static id for all instances
	private static int _ID = 0;
	
	public Button button { get; private set; }
	public DOUIElementsSliderCollection<T> collection { get; private set; }
	
	public int id { get; private set; }
	
	protected DOUIElementSliderEvent<T> _clickEvent;
	public DOUIElementsSliderItem<T> active { get; private set; }
	
	private void Awake() {
		if(_initAtAwake){ Initialize(); }
	}
	
	virtual public void Initialize() {
		id = _ID++;
		active = null;

		_InitializeButton();
		_InitializeCollection();
		_InitializeEvents();
	}
	
	private void _InitializeButton() {
		button = GetComponent<Button>();
	}
	
	private void _InitializeCollection() {
		collection = GetCollection();
		collection.Initialize(this);
	}
	
	private void _InitializeEvents() {
		_clickEvent = GetClickEvent();
	}
	
	public abstract DOUIElementsSliderCollection<T> GetCollection();
	public abstract DOUIElementSliderEvent<T> GetClickEvent();

	virtual public void Add(T elem, int number) {
		collection.Add(elem, number);
	}

	virtual public void Remove(int number) {
		collection.Remove(number);
	}
	
	virtual public T GetElement(int number) {
		return collection.GetElement(number);
	}
	
	virtual public void SetElement(int number, T elem) {
		collection.SetElement(number, elem);
	}
	
	virtual public void OnElementClick(DOUIElementsSliderItem<T> item) {
		_ActivateItem(item);
		
		// The item is stored before onClick fires so that listeners read the new selection.
		_clickEvent.item = item;
		button.onClick.Invoke();
	}
	
	virtual public void CancelActive() {
		_ActivateItem(null);
		
		_clickEvent.item = null;
		button.onClick.Invoke();
	}
	
	virtual protected void _ActivateItem(DOUIElementsSliderItem<T> item) {
		// The previous item is deactivated before the new one is activated, so at most one item is
		// active.
		if(active != null){ active.Deactivate(); }
		
		active = item;
		if(active != null){ active.Activate(); }
	}
}
