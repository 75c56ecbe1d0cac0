/*
 * Animates the height of a drop-down list panel on header clicks and forwards header and item
 * clicks to its item container. Showing grows the RectTransform height toward the smaller of
 * _maxShowHeight and the container's height, and hiding shrinks it to _hideHeight. Both run as
 * coroutines over _appearTime. The shared _isShowing flag stops whichever loop no longer matches
 * the latest request.
 */
using UnityEngine;
using System.Collections;

public class DOUIList : DOUIListBoxControl
{
	[SerializeField]
	protected DOUIListItemContainer _container;

	[SerializeField]
	protected DOUIListBox _listBox;

	[SerializeField]
	protected float _maxShowHeight;

	[SerializeField]
	protected float _hideHeight;

	[SerializeField]
	protected float _appearTime = 1f;

	protected float _showHeight;
	protected RectTransform _rt;
	protected bool _isShowing;

	#region Getters/Setters
	public DOUIListBox listBox
	{
		get
		{
			return _listBox;
		}
	}
	#endregion

	#region Initialization
	protected virtual void Awake()
	{
		_rt = GetComponent<RectTransform>();	
	}

	protected virtual void Start()
	{
		_showHeight = _CalcShowHeight();
	}
	#endregion

	#region Listener realization
	public override void OnClickListHeader(bool activate)
	{
		if (activate) _Activate(); else _Deactivate();
		
		_container.OnClickListHeader(activate);
	}

	public override void OnClickListItem(DOUIListItem item)
	{
		_container.OnClickListItem(item);
	}
	#endregion

	#region Work
	protected virtual void _Activate()
	{
		_Show();
	}

	protected virtual void _Deactivate()
	{
		_Hide();
	}

	protected float _CalcShowHeight()
	{
		// Example: a max of 300 and a container 180 tall give 180, so the panel never opens past
		// its content.
		return Mathf.Min(_maxShowHeight, _container.gameObject.GetComponent<RectTransform>().rect.height);
	}

	protected virtual void _Show()
	{
		_isShowing = true;
		_showHeight = _CalcShowHeight();

		StartCoroutine(IEShowing(_appearTime));
	}

	protected virtual void _Hide()
	{
		_isShowing = false;

		StartCoroutine(IEHiding(_appearTime));
	}

	protected virtual IEnumerator IEShowing(float time)
	{
		// Rate in height per second: with show 200, hide 40 and time 0.5 it is 320, so a full open
		// takes 0.5 s and one started midway finishes sooner.
		float step = (_showHeight - _hideHeight) / time;
		Vector2 size = _rt.sizeDelta;

		// Ends at the target, or as soon as a later hide clears _isShowing, so the two coroutines
		// do not pull against each other.
		while (size.y < _showHeight && _isShowing)
		{
			size.y = Mathf.Min(size.y + step * Time.deltaTime, _showHeight);
			_rt.sizeDelta = size;

			yield return null;
		}
	}

	protected virtual IEnumerator IEHiding(float time)
	{
		float step = (_showHeight - _hideHeight) / time;
		Vector2 size = _rt.sizeDelta;

		while (size.y > _hideHeight && !_isShowing)
		{
			size.y = Mathf.Max(size.y - step * Time.deltaTime, _hideHeight);
			_rt.sizeDelta = size;

			yield return null;
		}
	}
	#endregion
}
