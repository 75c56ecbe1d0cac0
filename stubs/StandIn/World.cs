// Stand-in engine core: the live objects, their lifecycle messages, destruction and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	internal static class World
	{
		// > 0 while a prefab is being built: every object created then is an asset.
		internal static int assetDepth;
		// True while a scene's build action runs: new objects wait for the build to end before Awake.
		internal static bool building;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<Object> _pendingDestroy = new List<Object>();
		internal static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static string pendingLoad;
		static int _sceneIndex, _sceneViewOrder;

		internal static void Register(Component c)
		{
			switch (c)
			{
				case MonoBehaviour mb: mb.messages = Messages.For(mb.GetType()); behaviours.Add(mb); break;
				case Collider2D col: colliders.Add(col); break;
				case Rigidbody2D rb: bodies.Add(rb); break;
				case Camera cam: cameras.Add(cam); break;
				// Scene views get the same IDs on every peer: scene number and build order.
				case NetworkView nv when building: nv.viewID = NetworkViewID.Scene(_sceneIndex, ++_sceneViewOrder); break;
			}
		}

		#region Lifecycle
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Call(mb, mb.messages.Awake);
			}
			if (!mb.destroyed && mb.enabled && !mb.onEnabled && mb.gameObject.activeInHierarchy) Enable(mb);
		}

		internal static void Enable(MonoBehaviour mb)
		{
			mb.onEnabled = true;
			Messages.Call(mb, mb.messages.OnEnable);
			if (!mb.started) pendingStart.Add(mb);
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.onEnabled) return;
			mb.onEnabled = false;
			Messages.Call(mb, mb.messages.OnDisable);
		}

		// Awake/OnEnable for one object's components (not during a scene build: that waits for its end).
		internal static void WakeObject(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy && !(building && !mb.awoken)) Wake(mb);
		}

		// The object just became active in the hierarchy: wake it and its active children, depth-first.
		internal static void Activate(GameObject go)
		{
			WakeObject(go);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject._activeSelf) Activate(child.gameObject);
		}

		// The object just became inactive in the hierarchy: OnDisable, and its coroutines end.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) { mb.coroutineEpoch++; Disable(mb); }
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject._activeSelf) Deactivate(child.gameObject);
		}
		#endregion

		#region Destruction
		internal static void Destroy(Object o)
		{
			if (o != null) _pendingDestroy.Add(o);
		}

		internal static void FlushDestroys()
		{
			while (_pendingDestroy.Count > 0)
			{
				Object[] batch = _pendingDestroy.ToArray();
				_pendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject go)
			{
				Transform parent = go.transform.parent;
				DestroyTree(go);
				if (parent != null) RemoveRef(parent.children, go.transform);
			}
			else if (o is Transform) Engine.Print("Can't destroy Transform component of '" + o.name + "'. Destroy the game object instead.");
			else if (o is Component c)
			{
				DestroyComponent(c);
				RemoveRef(c.gameObject.components, c);
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				mb.coroutineEpoch++;
				Disable(mb);
				if (mb.awoken) Messages.Call(mb, mb.messages.OnDestroy);
			}
			c.destroyed = true;
			if (c is NetworkView nv) nv.viewID = NetworkViewID.unassigned;
		}

		internal static void RemoveRef<T>(List<T> list, T item)
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0) list.RemoveAt(i);
		}

		// Drops destroyed entries from the registries (end of frame).
		internal static void Compact()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(o => o.destroyed);
			colliders.RemoveAll(o => o.destroyed);
			bodies.RemoveAll(o => o.destroyed);
			cameras.RemoveAll(o => o.destroyed);
		}
		#endregion

		#region Scenes
		internal static IEnumerable<GameObject> Roots()
		{
			return objects.Where(o => !o.destroyed && o.transform.parent == null);
		}

		internal static void LoadScene(string name, bool first)
		{
			pendingLoad = null;
			foreach (GameObject root in Roots().ToArray())
				if (!root.kept) DestroyNow(root);
			var scene = scenes[name];
			Application._loadedLevelName = name;
			_sceneIndex = scene.index;
			_sceneViewOrder = 0;
			building = true;
			try { scene.build(); }
			catch (Exception e) { Engine.Report(e); }
			finally { building = false; }
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy) WakeObject(go);
			// The first scene of the program gets no OnLevelWasLoaded.
			if (!first) Broadcast("OnLevelWasLoaded", scene.index, true);
			Compact();
		}

		// Sends a message to every behaviour of every active object (no error when nobody answers).
		internal static void Broadcast(string method, object arg, bool hasArg)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy) Messages.Deliver(go, method, arg, hasArg);
		}

		internal static void Quit()
		{
			Broadcast("OnApplicationQuit", null, false);
			foreach (GameObject root in Roots().ToArray()) DestroyNow(root);
			Compact();
		}

		// Forgets every object without messages (Engine.Reset).
		internal static void Clear()
		{
			foreach (GameObject go in objects.Concat(prefabs.Values).ToArray()) Forget(go);
			objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear(); cameras.Clear();
			pendingStart.Clear(); _pendingDestroy.Clear(); scenes.Clear(); prefabs.Clear();
			pendingLoad = null;
			building = false;
			assetDepth = 0;
		}

		static void Forget(GameObject go)
		{
			foreach (Transform child in go.transform.children) Forget(child.gameObject);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
		}
		#endregion
	}
}
