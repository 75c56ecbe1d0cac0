// Stand-in for UnityEngine's Resources: placeholder files under the host's Resources folder load as Sprites named after them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public class AsyncOperation
	{
		internal AsyncOperation() { }
	}

	public static class Resources
	{
		// Loaded sprites by path (without extension) relative to the Resources folder: the same asset each time.
		static readonly Dictionary<string, Sprite> _loaded = new Dictionary<string, Sprite>();

		internal static void Forget() { _loaded.Clear(); }

		public static T Load<T>(string path) where T : Object
		{
			if (!typeof(T).IsAssignableFrom(typeof(Sprite))) return null;
			string dir = Path.Combine(Engine.ResourcesPath, Path.GetDirectoryName(path) ?? string.Empty);
			string name = Path.GetFileName(path);
			string file = Files(dir, SearchOption.TopDirectoryOnly).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
			return file == null ? null : (T)(Object)Get(file);
		}

		// Every file of the folder and its subfolders, sorted by name.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			if (!typeof(T).IsAssignableFrom(typeof(Sprite))) return new T[0];
			return Files(Path.Combine(Engine.ResourcesPath, path), SearchOption.AllDirectories)
				.Select(Get).OrderBy(s => s.name, StringComparer.Ordinal).Cast<T>().ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var pair in _loaded.Where(p => ReferenceEquals(p.Value, assetToUnload)).ToArray()) _loaded.Remove(pair.Key);
		}

		// Every object of the type: scene objects, prefabs and their components, loaded sprites.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var all = new List<Object>();
			void Add(GameObject go)
			{
				all.Add(go);
				all.AddRange(go.components);
				foreach (Transform child in go.transform.children) Add(child.gameObject);
			}
			foreach (GameObject go in World.Roots().Concat(World.prefabs.Values)) Add(go);
			all.AddRange(_loaded.Values);
			return all.Where(o => type.IsInstanceOfType(o) && o != null).ToArray();
		}

		static IEnumerable<string> Files(string dir, SearchOption option)
		{
			if (!Directory.Exists(dir)) return Enumerable.Empty<string>();
			return Directory.GetFiles(dir, "*", option).Where(f => !f.EndsWith(".meta", StringComparison.Ordinal));
		}

		static Sprite Get(string file)
		{
			string key = Path.GetFullPath(file);
			key = key.Substring(0, key.Length - Path.GetExtension(key).Length);
			if (!_loaded.TryGetValue(key, out Sprite s))
				_loaded[key] = s = new Sprite { name = Path.GetFileNameWithoutExtension(file) };
			return s;
		}
	}
}
