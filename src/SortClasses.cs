/*
 * SortedDictionary comparers that order keys from largest to smallest and never report equality,
 * so duplicate keys are accepted. Because of this, key lookups and removals never find a match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DuplicateIntegerComp : Comparer<int>
{
	public DuplicateIntegerComp ()
	{
    }

	public override int Compare (int x, int y)
	{
		int result = y.CompareTo(x);
		if (result == 0) result = 1;
		return result;
	}
}

public class DuplicateFloatComp : Comparer<float>
{
	public DuplicateFloatComp ()
	{
    }

	public override int Compare (float x, float y)
	{
		int result = y.CompareTo(x);
		if (result == 0) result = 1;
		return result;
	}
}
