// Stand-in host API: what the console program and the tests use to set up, build, run and inspect the engine.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace StandIn
{
	public static class Engine
	{
		static readonly object _printLock = new object();
		static string _prefsPath;

		#region Settings
		public static string PlayerPrefsPath { get { return _prefsPath; } set { _prefsPath = value; PlayerPrefs.Forget(); } }
		public static string ResourcesPath { get; set; }
		public static int ScreenWidth { get; set; }
		public static int ScreenHeight { get; set; }
		public static bool DebugBuild { get; set; }
		public static TextWriter Output { get; set; }

		// Seeds UnityEngine.Random (the same draws in the same order on every run); Reset unseeds it.
		public static int? RandomSeed { set { UnityEngine.Random.Seed(value); } }

		// Layer names by number (up to 32).
		public static void SetLayers(string[] names)
		{
			Array.Clear(LayerMask.names);
			Array.Copy(names, LayerMask.names, Math.Min(names.Length, 32));
		}

		public static void SetLayerCollision(int a, int b, bool collide)
		{
			Physics.matrix[a * 32 + b] = Physics.matrix[b * 32 + a] = collide;
		}
		#endregion

		static Engine() { Reset(); }

		#region Scenes and prefabs
		// Scenes are numbered in registration order (OnLevelWasLoaded's argument).
		public static void RegisterScene(string name, Action build)
		{
			World.scenes[name] = (World.scenes.TryGetValue(name, out var old) ? old.index : World.scenes.Count, build);
		}

		// The root and every object created inside build are assets: outside every scene, no messages.
		public static GameObject CreatePrefab(string name, Action<GameObject> build)
		{
			World.assetDepth++;
			try
			{
				var go = new GameObject(name);
				build?.Invoke(go);
				return World.prefabs[name] = go;
			}
			finally { World.assetDepth--; }
		}

		public static GameObject FindPrefab(string name) { return World.prefabs.TryGetValue(name, out GameObject go) ? go : null; }
		#endregion

		#region Running
		// Loads the first scene at once; false (with a message) when it is not registered.
		public static bool Start(string firstScene = "app")
		{
			if (!World.scenes.ContainsKey(firstScene))
			{
				Print("No scene '" + firstScene + "' registered: nothing to run.");
				return false;
			}
			World.LoadScene(firstScene, true);
			return true;
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Loop.RunFrame();
		}

		public static void StepSeconds(float seconds) { Step((int)Math.Round(seconds / Loop.FrameTime)); }

		// A frame every 0.02 s of wall clock until quit; commands come from input, read on a background
		// thread (the end of input does not quit).
		public static void Run(TextReader input)
		{
			var reader = new Thread(() =>
			{
				string line;
				while ((line = input.ReadLine()) != null) Loop.incoming.Enqueue(line);
			}) { IsBackground = true };
			reader.Start();
			var clock = Stopwatch.StartNew();
			double next = 0;
			while (!QuitRequested)
			{
				Loop.RunFrame();
				next += Loop.FrameTime * 1000;
				double wait = next - clock.Elapsed.TotalMilliseconds;
				if (wait > 0) Thread.Sleep((int)wait);
				else if (wait < -500) next = clock.Elapsed.TotalMilliseconds;
			}
		}

		// Queues a typed command (see Commands): applied at the start of the next frame.
		public static void Command(string line) { Loop.incoming.Enqueue(line); }

		public static void RegisterCommand(string name, Action<string[]> handler) { Commands.extra[name] = handler; }

		public static bool QuitRequested { get { return Loop.quitRequested; } }

		// Called at the start of every frame, after the commands (the network pumps its queue here).
		public static void AddFrameHook(Action hook) { Loop.hooks.Add(hook); }

		// Drops everything (objects, scenes, prefabs, time, input, preferences in memory, registries, settings).
		public static void Reset()
		{
			World.Clear();
			Loop.Reset();
			Physics.Reset();
			Input.Reset();
			PlayerPrefs.Forget();
			Resources.Forget();
			Commands.extra.Clear();
			Exceptions.Clear();
			Application._loadedLevelName = string.Empty;
			Application.targetFrameRate = -1;
			Screen.sleepTimeout = -2;
			ChartboostSDK.Chartboost.didCloseInterstitial = null;
			_prefsPath = "playerprefs.txt";
			ResourcesPath = "Resources";
			ScreenWidth = 800;
			ScreenHeight = 480;
			DebugBuild = true;
			Output = Console.Out;
			RandomSeed = null;
			SetLayers(new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" });
			// Last: the transport adds its frame hook and the `rpc` command.
			Network.Reset();
		}
		#endregion

		#region Inspecting
		public static GameObject Find(string path) { return Commands.Find(path); }
		public static string Dump(string path = null) { return Commands.Dump(path); }

		// Every exception a game callback threw (each also printed).
		public static List<Exception> Exceptions { get; } = new List<Exception>();
		#endregion

		#region Network hooks
		// A registered prefab copied here, its views given these IDs (depth-first order) before Awake.
		public static GameObject InstantiatePrefab(string name, Vector3 position, Quaternion rotation, NetworkViewID[] viewIDs)
		{
			GameObject prefab = FindPrefab(name);
			if (prefab == null) { Print("error: no prefab " + name); return null; }
			return (GameObject)Cloner.Instantiate(prefab, (position, rotation), go =>
			{
				List<NetworkView> views = NetworkView.InTree(go);
				for (int i = 0; i < views.Count && i < viewIDs.Length; i++) views[i].viewID = viewIDs[i];
			});
		}

		// Calls the [RPC] method of that name on a script of the view's object, with a trailing
		// NetworkMessageInfo where it takes one; false when there is none.
		public static bool InvokeRpc(NetworkView view, string method, object[] args, NetworkMessageInfo info)
		{
			foreach (Component c in view.gameObject.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				foreach (MethodInfo m in Messages.Find(c.GetType(), method))
				{
					if (!m.IsDefined(typeof(RPC), true)) continue;
					ParameterInfo[] ps = m.GetParameters();
					var call = new List<object>(args);
					if (ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo) && call.Count == ps.Length - 1) call.Add(info);
					while (call.Count < ps.Length && ps[call.Count].HasDefaultValue) call.Add(ps[call.Count].DefaultValue);
					if (call.Count != ps.Length) continue;
					Messages.Call(c, m, call.ToArray());
					return true;
				}
			}
			Print("RPC call failed because the function '" + method + "' does not exist in any script attached to '" + view.name + "'");
			return false;
		}

		// A message to every script of every active object (e.g. OnConnectedToServer, OnPlayerConnected).
		public static void Broadcast(string message) { World.Broadcast(message, null, false); }
		public static void Broadcast(string message, object argument) { World.Broadcast(message, argument, true); }
		#endregion

		#region Output
		internal static void Print(string line)
		{
			lock (_printLock)
			{
				Output.WriteLine(line);
				Output.Flush();
			}
		}

		// Printed as the engine's console shows an exception: type, message, first stack lines.
		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Exceptions.Add(e);
			string stack = string.Join("\n", (e.StackTrace ?? string.Empty).Split('\n').Take(3).Select(l => l.TrimEnd()));
			Print(e.GetType().FullName + ": " + e.Message + (stack.Length > 0 ? "\n" + stack : string.Empty));
		}
		#endregion
	}
}
