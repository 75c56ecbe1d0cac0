/*
 * Serializable parallel arrays of keys and values that Create turns into a new dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DODictionaryFactory<T1,T2> {
	[SerializeField] private T1[] _keys;
	[SerializeField] private T2[] _values;
	
	public Dictionary<T1,T2> Create() {
		// Entries past the shorter array's length are ignored, and duplicate keys make Add throw.
		int size = Mathf.Min(_keys.Length, _values.Length);
		Dictionary<T1,T2> ret = new Dictionary<T1, T2>();

		for(int i = 0; i < size; ++i){
			ret.Add(_keys[i], _values[i]);
		} return ret;
	}
}
