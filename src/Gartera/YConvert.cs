/*
 * Converts between rectangular 2D arrays and lists of row lists, and between Color and Vector3.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gartera {
public class YConvert {
    public static List<List<T>> ToList2<T>(T[,] arr) {

        // Dimension 0 gives the rows and dimension 1 the columns. Each row becomes its own List.
        int rnum = arr.GetLength(0);
        int cnum = arr.GetLength(1);

        List<List<T>> ret = new List<List<T>>(rnum);

        for (int i = 0; i < rnum; i++) {
            ret.Add(new List<T>(cnum));
            for (int j = 0; j < cnum; j++) {
                ret[i].Add(arr[i, j]);
            }
        }
        return ret;
    }
	
	public static T[,] To2DArray<T>(List<List<T>> list) {
		int ri = list.Count;
		if (ri == 0) return new T[0, 0];

		// The width is taken from the first row. Longer rows are truncated, and a shorter row
		// throws ArgumentOutOfRangeException.
		int rj = list[0].Count;
		
		T[,] arr = new T[ri, rj];
		
		for(int i=0; i<ri; i++) {
			for (int j=0; j<rj; j++) {
				arr[i,j] = list[i][j];
			}
		}
		
		return arr;
	}
	
	// Color and Vector3
    public static Vector3 ToVector3(Color color) {
        // Alpha is dropped. ToColor's three-argument Color has alpha 1.
        return new Vector3(color.r, color.g, color.b);
    }
    public static Color ToColor(Vector3 vector) {
        return new Color(vector.x, vector.y, vector.z);
    }

}

}
