/*
 * Lays numbered items out on a grid inside its RectTransform. Initialize, which runs on Awake when
 * _initOnAwake is set, clears the used numbers. It also derives the cell pitch, the cells per row
 * and per column, and the first cell's offset from the current size. Create then instantiates the
 * prefab for a number not yet used, places it by number and orientation, and enlarges the
 * RectTransform to reach the farthest cell so far. Numbers start at 1.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(RectTransform))]
public class DOUISquareBuilder : MonoBehaviour, IDOUISquareBuilder
{
#pragma warning disable 649
	[SerializeField] protected GameObject _itemPrefab;
	[SerializeField] protected bool _initOnAwake;
	[SerializeField] protected FillMode _fillMode;
	[SerializeField] protected Orientation _orient;
	[SerializeField] protected int _limitAtRow;
	[SerializeField] protected int _limitAtColumn;
	[SerializeField] protected string _itemName = "Item_";
#pragma warning restore 649

	/// <summary>
	/// Numbers already created; Create returns null for any of them.
	/// </summary>
	HashSet<int> _hasNumber = new HashSet<int>();

	public enum FillMode
	{
		MAX, LIMIT
	}

	public enum Orientation
	{
		VERTICAL, HORIZONTAL
	}

	#region Initializes
	public RectTransform rt { get; private set; }

	private void Awake()
	{
		if (_initOnAwake)
		{
			Initialize();
		}
	}
	
	public virtual void Initialize()
	{
		_InitializeHash();
		_InitializeRectTransform();

		_InitializeSize();
	}

	private void _InitializeHash()
	{
		_hasNumber = new HashSet<int>();
	}

	private void _InitializeRectTransform()
	{
		rt = GetComponent<RectTransform>();
	}
	#endregion

	#region Create 
	public virtual GameObject Create(int number)
	{
		if (HasNumber(number)) return null;

		GameObject gobj = _InstantiateGO(number);
		_AddToHash(number);
		
		_CalcPosition(gobj, number);

		return gobj;
	}

	protected virtual GameObject _InstantiateGO(int number)
	{
		GameObject gobj = Instantiate(_itemPrefab);
		gobj.name = GetItemName(number);
		// Setting parent keeps the world transform, so _SetPosition later resets the local
		// position, scale and size.
		gobj.transform.parent = transform;

		return gobj;
	}
	#endregion

	#region Size data
	public int atRow { get; private set;  }
	public int atColumn { get; private set; }
	public Vector2 delta { get; private set; }
	public Vector2 startPos { get; private set; }
	public DOPair<int, int> maxPos { get; private set; }

	protected virtual void _InitializeSize()
	{
		delta = _itemSize + _itemPadding;

		// Counts whole cells only: a width of 500 with a pitch of 120 (size 100 plus padding 20)
		// fits 4.
		atRow = (int)(rt.sizeDelta.x / delta.x);
		atColumn = (int)(rt.sizeDelta.y / delta.y);

		if (_fillMode == FillMode.LIMIT)
		{
			atRow = Mathf.Min(atRow, _limitAtRow);
			atColumn = Mathf.Min(atColumn, _limitAtColumn);
		}

		// Splits the leftover space evenly on both sides and adds back one padding, since the last
		// cell needs none: (500 - 4*120 + 20) / 2 = 20.
		startPos = new Vector2((rt.sizeDelta.x - atRow * delta.x + _itemPadding.x) / 2, (rt.sizeDelta.y - atColumn * delta.y + _itemPadding.y) / 2);
		maxPos = new DOPair<int, int>();
	}

	protected virtual void _CalcPosition(GameObject gobj, int number)
	{
		RectTransform grt = gobj.GetComponent<RectTransform>();
		if (grt == null) return;

		DOPair<int, int> pos = _GetPosition(number);

		maxPos.first = Mathf.Max(maxPos.first, pos.first);
		maxPos.second = Mathf.Max(maxPos.second, pos.second);

		_SetPosition(grt, pos);
		_UpdateSize();
	}

	protected virtual void _SetPosition(RectTransform gort, DOPair<int, int> pos)
	{
		// y is negated so rows run downward: with pitch 120 and startPos (20, 20), cell (2, 1)
		// lands at (260, -140).
		gort.localPosition = new Vector3(startPos.x + pos.first * delta.x, -(startPos.y + pos.second * delta.y), gort.localPosition.z);
		gort.localScale = new Vector3(1, 1, 1);
		gort.sizeDelta = _itemSize;
	}

	protected virtual DOPair<int, int> _GetPosition(int number)
	{
		DOPair<int, int> pos = new DOPair<int, int>();

		switch (_orient)
		{
			case Orientation.HORIZONTAL : pos = _GetPosHor(number); break;
			case Orientation.VERTICAL : pos = _GetPosVer(number); break;
		}

		return pos;
	}

	protected virtual void _UpdateSize()
	{
		// Covers the farthest cell plus one spare pitch on each axis; maxPos (3, 0) with pitch 120
		// gives 600 by 240.
		rt.sizeDelta = new Vector2(delta.x * (maxPos.first + 2), delta.y * (maxPos.second + 2));
	}

	protected virtual DOPair<int, int> _GetPosVer(int number)
	{
		// Fills row by row: with 4 per row, number 6 is column 1, row 1, and atRow must be above
		// zero.
		return new DOPair<int, int>()
		{
			first = (number - 1) % atRow,
			second = (number - 1) / atRow
		};
	}

	protected virtual DOPair<int, int> _GetPosHor(int number)
	{
		// Fills column by column: with 3 per column, number 6 is column 1, row 2, and atColumn
		// must be above zero.
		return new DOPair<int, int>()
		{
			first = (number - 1) / atColumn,
			second = (number - 1) % atColumn
		};
	}
	#endregion

	#region Padding
	[SerializeField]
	protected Vector2 _itemSize = Vector2.zero;
	[SerializeField]
	protected Vector2 _itemPadding = Vector2.zero;
	#endregion

	#region Main HashSet
	private void _AddToHash(int number)
	{
		_hasNumber.Add(number);
	}
	
	#region Remove
	public virtual void Remove(int number)
	{
		if (!HasNumber(number)) return;
	}
	
	private void _RemoveHash(int number)
	{
		_hasNumber.Remove(number);
	}
	#endregion
	
	public bool HasNumber(int number)
	{
		return _hasNumber.Contains(number);
	}
	
	public string GetItemName(int number)
	{
		return _itemName + number.ToString();
	}
	#endregion

	void Test(string param)
	{
		int maxNumber = System.Convert.ToInt32(param);

		for (int i = 1; i <= maxNumber; i++)
		{
			Create(i);
		}
	}
}
