/*
 * Helpers that build debug strings from 2D arrays, dictionaries and arrays by calling ToString on
 * each element, key and value.
 */
using System.Collections.Generic;

namespace Gartera{
public class YString{
	public YString(){
	}

	public static string To<T>(T[,] arr){
		string str = string.Empty;
		int rows = arr.GetLength(0);
		int columns = arr.GetLength(1);
		for(int y=0; y<rows; y++){
			for(int x=0; x<columns; x++){
				// Every element gets a trailing space, including the last in a row, and each row
				// ends with a newline, so a 2x2 grid gives "a b \nc d \n".
				str += arr[y, x].ToString()+" ";
			}
			str += '\n';
		}

		return str;
	}

	public static string To<K,V>(Dictionary<K,V> dict){
		string str = string.Empty;
		
		foreach(KeyValuePair<K,V> pair in dict){
			str += pair.Key.ToString() + " => " + pair.Value.ToString()+"; ";
		}
		
		return str;
	}

	/// <summary>
	/// Separators go only between elements, so {1,2,3} with ", " gives "1, 2, 3".
	/// </summary>
	public static string Join<T>(T[] arr, string sep){
		int n = arr.Length;
		if(n == 0){
			return string.Empty;
		}

		string result = arr[0].ToString();
		for(int i=1; i<n; i++){
			result += sep + arr[i].ToString();
		}

		return result;
	}
}
}
