// Stand-in for UnityEngine's Application, Time, Debug and Profiler.
using System;
using StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		internal static string _loadedLevelName = string.Empty;

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get { return _loadedLevelName; } }

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name)
		{
			if (name != null && World.scenes.ContainsKey(name)) World.pendingLoad = name;
			else Engine.Print("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
		}

		public static void OpenURL(string url) { Engine.Print("OpenURL: " + url); }

		// OnApplicationQuit at the end of the frame, then the loop ends.
		public static void Quit() { Loop.quitPending = true; }
	}

	public static class Time
	{
		// Inside FixedUpdate (and the physics step) time is the fixed time and deltaTime the fixed step.
		public static float time { get { return (float)(Loop.inFixed ? Loop.fixedTime : Loop.time); } }
		public static float deltaTime { get { return Loop.inFixed ? Loop.fixedDeltaTime : Loop.FrameTime; } }
		public static float fixedTime { get { return (float)Loop.fixedTime; } }
		public static float fixedDeltaTime { get { return Loop.fixedDeltaTime; } set { Loop.fixedDeltaTime = value; } }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return Engine.DebugBuild; } }
		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
	}

	// Memory figures come from the managed heap.
	public static class Profiler
	{
		public static uint GetTotalAllocatedMemory() { return Clamp(GC.GetTotalMemory(false)); }
		public static uint GetTotalReservedMemory() { return Clamp(GC.GetGCMemoryInfo().HeapSizeBytes); }
		public static uint GetTotalUnusedReservedMemory() { return Clamp(GC.GetGCMemoryInfo().HeapSizeBytes - GC.GetTotalMemory(false)); }
		public static uint GetMonoHeapSize() { return GetTotalReservedMemory(); }
		public static uint GetMonoUsedSize() { return GetTotalAllocatedMemory(); }

		// A rough size: an object header and a few references per component.
		public static int GetRuntimeMemorySize(Object o)
		{
			return o is GameObject go ? 64 + 32 * go.components.Count : 64;
		}

		static uint Clamp(long bytes) { return (uint)Math.Clamp(bytes, 0, uint.MaxValue); }
	}
}
