/*
 * Debug logging helpers. Most of them log a label entry and then the contents one entry per line
 * or element. Logmode logs only in development builds, which includes the editor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Gartera {
public class YDebug {
	public static void Logmode(object mess) {
		if (Debug.isDebugBuild) {
			Debug.Log(mess);
        }
	}
    public static void Log(string str, string name) {
        Debug.Log(name);
        foreach (string s in str.Split('\n')) {
            Debug.Log(s);
        }
    }
    public static void Log<T>(T[] arr, string name) {
        Debug.Log(name);
        for (int i = 0; i < arr.Length; i++) {
            Debug.Log(arr[i]);
        }
    }
    public static void Log<T>(T[,] arr, string name) {
        Debug.Log(name);
        // YString.To formats the array as text. Each line of that text becomes its own log entry.
        foreach (string s in YString.To<T>(arr).Split('\n')) {
            Debug.Log(s);
        }
    }
    public static void Log<K, V>(Dictionary<K, V> dict, string name) {
        Debug.Log(name);
        Debug.Log(YString.To<K, V>(dict));
    }
    public static void Log<T>(List<List<T>> list, string name) {
        // The list is first made rectangular via To2DArray, so the first row sets the width.
        Log(YConvert.To2DArray<T>(list), name);
    }
}
}
