/*
 * Fill helpers that set every cell of an array or build lists pre-filled with one value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gartera {
public class YMem {
    public static void Set<T>(T[,] arr, T val) {
        int rnum = arr.GetLength(0);
        int cnum = arr.GetLength(1);

        for (int i = 0; i < rnum; i++) {
            for (int j = 0; j < cnum; j++) {
                arr[i, j] = val;
            }
        }
    }
    /// <summary>
    /// Fills in place and returns the same array, so the call can be chained.
    /// </summary>
    public static T[] Set<T>(T[] arr, T val) {
        int i = 0;
        while (i < arr.Length) {
            arr[i++] = val;
        }
        return arr;
    }
	public static List<T> CreateList1<T>(int r, T val) {
		// A negative r throws here, from List's capacity check.
		List<T> list = new List<T>(r);
		for (int i=0; i<r; i++) {
			list.Add(val);
		}
		return list;
	}
	/// <summary>
	/// Each row is a separate List, but a reference-type val is the same object in every cell.
	/// </summary>
	public static List<List<T>> CreateList2<T>(int r, int c, T val) {
		List<List<T>> list = new List<List<T>>(r);
		for (int i=0; i<r; i++) {
			list.Add(CreateList1(c, val));
		}
		return list;
	}
}
}
