/*
 * Generic lazy cache over Unity Resources. Assets are loaded by number from folder path + "/" +
 * asset name + number, kept in a sorted dictionary and unloaded one at a time. GetAsset loads an
 * asset on first request. GetAllAssets and CacheAllAssets cover numbers 0 to _assetsNumber - 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class DOAssetsManager<T> : MonoBehaviour where T : UnityEngine.Object, new() {
	[SerializeField] protected int _assetsNumber;
	[SerializeField] protected string _resourceFolderPath = string.Empty;
	[SerializeField] protected string _assetName = "_";

	protected SortedDictionary<int, T> _assets = new SortedDictionary<int, T>();

	virtual public T GetAsset(int number) {
		if(!IsLoaded(number)){ _CacheAsset(number); }
		return _assets[number];
	}

	virtual public T[] GetAllAssets() {
		T[] assets = new T[_assetsNumber];
		
		for(int i = 0; i < _assetsNumber; ++i){
			assets[i] = GetAsset(i);
		}

		return assets;
	}
	
	virtual public T[] GetLoadedAssets() {
		T[] loaded = new T[_assets.Count];
		int iter = 0;

		foreach(var pair in _assets){
			loaded[iter++] = pair.Value;
		} return loaded;
	}

	/// <summary>
	/// Loads straight from Resources and bypasses the cache.
	/// </summary>
	virtual public T LoadAsset(int number) {
		return Resources.Load<T>(GetAssetPath(number));
	}

	virtual public T[] LoadAllAssets() {
		return Resources.LoadAll<T>(_resourceFolderPath);
	}
	
	virtual public void UnloadAsset(int number) {
		if(!IsLoaded(number)){ return; }

		Resources.UnloadAsset(_assets[number]);
		_ClearAssetCache(number);
	}

	virtual public void UnloadAllAsset() {
		// The keys are copied first because UnloadAsset removes entries from _assets during the
		// loop.
		List<int> keys = new List<int>(_assets.Keys);
		for(int i = 0; i < keys.Count; ++i){
			UnloadAsset(keys[i]);
		}
	}
	
	virtual public bool IsLoaded(int number) {
		return _assets.ContainsKey(number);
	}
	
	virtual protected void _CacheAsset(int number) {
		// If Resources.Load finds nothing, null is cached, and IsLoaded then returns true for that
		// number.
		_assets.Add(number, LoadAsset(number));
	}

	virtual public void CacheAllAssets() {
		for(int i = 0; i < _assetsNumber; ++i){
			if(!IsLoaded(i)){
				_CacheAsset(i);
			}
		}
	}

	virtual protected void _ClearAssetCache(int number) {
		_assets.Remove(number);
	}

	virtual public string GetAssetPath(int number) {
		// For example, folder "Skins", name "_" and number 4 give "Skins/_4".
		return _resourceFolderPath + "/" + _assetName + number.ToString();
	}
}
