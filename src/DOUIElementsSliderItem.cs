/*
 * Base for one clickable slider cell. Initialize stores the owning slider and wires the required
 * Button so that each click calls slider.OnElementClick with this item. Subclasses supply how the
 * element is read and written.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public abstract class DOUIElementsSliderItem<T> : MonoBehaviour, IDOUIElementsSliderItem<T> where T : class
{
	protected Button _button;

	public int number { get; set; }
	public DOUIElementsSlider<T> slider { get; private set; }

	#region Initialize
	public virtual void Initialize(DOUIElementsSlider<T> __slider)
	{
		slider = __slider;

		_InitializeButton();
	}

	private void _InitializeButton()
	{
		_button = GetComponent<Button>();
		// Each Initialize call adds one more listener, and the lambda reads slider at click time.
		_button.onClick.AddListener(() => { slider.OnElementClick(this); } );
	}
	#endregion

	#region Common methods
	public virtual void Activate()
	{

	}

	public virtual void Deactivate()
	{

	}
	#endregion

	#region Specific methods
	public abstract T GetElement();
	public abstract void SetElement(T elem);
	#endregion
}
