// Stand-in engine frame loop: time, the order of a frame's phases, Invoke timers and coroutines.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
	internal static class Loop
	{
		internal const float FrameTime = 0.02f;
		internal static int frame, fixedSteps;
		internal static double time, fixedTime;
		internal static float fixedDeltaTime = FrameTime;
		internal static bool inFixed, quitPending, quitRequested;
		internal static readonly List<Action> hooks = new List<Action>();
		// Typed command lines from the host or from standard input (any thread), applied at the start of a frame.
		internal static readonly ConcurrentQueue<string> incoming = new ConcurrentQueue<string>();
		static readonly Queue<string> _commands = new Queue<string>();
		internal static double waitUntil;

		sealed class Timer
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float repeat;
			internal bool cancelled;
		}

		static readonly List<Timer> _timers = new List<Timer>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();

		internal static void Reset()
		{
			frame = fixedSteps = 0;
			time = fixedTime = waitUntil = 0;
			fixedDeltaTime = FrameTime;
			inFixed = quitPending = quitRequested = false;
			hooks.Clear();
			incoming.Clear();
			_commands.Clear();
			_timers.Clear();
			_coroutines.Clear();
		}

		internal static void RunFrame()
		{
			frame++;
			// Every frame adds exactly 0.02 to time and runs one fixed step. In Unity, real
			// elapsed time sets the frame length and how many FixedUpdate steps (zero or more) a
			// frame runs.
			time += FrameTime;
			Input.BeginFrame();
			ApplyCommands();
			foreach (Action hook in hooks.ToArray())
			{
				try { hook(); }
				catch (Exception e) { Engine.Report(e); }
			}
			RunStarts();
			inFixed = true;
			fixedTime += fixedDeltaTime;
			foreach (MonoBehaviour mb in World.behaviours.ToArray())
				if (Runs(mb)) Messages.Call(mb, mb.messages.FixedUpdate);
			Physics.Step(fixedDeltaTime);
			fixedSteps++;
			RunCoroutines(true);
			inFixed = false;
			RunStarts();
			foreach (MonoBehaviour mb in World.behaviours.ToArray())
				if (Runs(mb)) Messages.Call(mb, mb.messages.Update);
			RunTimers();
			RunCoroutines(false);
			World.FlushDestroys();
			if (World.pendingLoad != null) World.LoadScene(World.pendingLoad, false);
			if (quitPending && !quitRequested)
			{
				World.Quit();
				quitRequested = true;
			}
			World.Compact();
		}

		// Enabled, on an active object, and started.
		static bool Runs(MonoBehaviour mb) { return mb.onEnabled && mb.started && !mb.destroyed; }

		static void ApplyCommands()
		{
			while (incoming.TryDequeue(out string line)) _commands.Enqueue(line);
			while (_commands.Count > 0 && time >= waitUntil - 1e-6)
			{
				try { Commands.Apply(_commands.Dequeue()); }
				catch (Exception e) { Engine.Report(e); }
			}
		}

		static void RunStarts()
		{
			MonoBehaviour[] pending = World.pendingStart.ToArray();
			World.pendingStart.Clear();
			foreach (MonoBehaviour mb in pending)
			{
				if (mb.destroyed || mb.started || !mb.onEnabled) continue;
				mb.started = true;
				Messages.Call(mb, mb.messages.Start);
			}
		}

		#region Invoke
		// Inside FixedUpdate, timers count from the fixed time.
		static double Now { get { return inFixed ? fixedTime : time; } }

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			_timers.Add(new Timer { owner = owner, method = method, due = Now + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (Timer t in _timers)
				if (ReferenceEquals(t.owner, owner) && t.method == method) t.cancelled = true;
		}

		static void RunTimers()
		{
			foreach (Timer t in _timers.ToArray())
			{
				if (t.cancelled || t.due > time + 1e-6) continue;
				if (t.owner.destroyed) { t.cancelled = true; continue; }
				// At most once a frame, as the engine does.
				if (t.repeat > 0) t.due += t.repeat; else t.cancelled = true;
				var m = Messages.Find(t.owner.GetType(), t.method, 0);
				if (m == null) Engine.Print("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
				else Messages.Call(t.owner, m);
			}
			_timers.RemoveAll(t => t.cancelled);
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Engine.Print("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			_coroutines.Add(c);
			Resume(c);
			return c;
		}

		// Runs the coroutine up to its next yield and notes what it waits for.
		static void Resume(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e)
			{
				Engine.Report(e);
				c.done = true;
				return;
			}
			c.waitingFor = c.routine.Current;
			c.yieldFrame = frame;
			c.yieldStep = fixedSteps;
			if (c.waitingFor is WaitForSeconds w) c.wakeTime = time + w.seconds;
		}

		// Fixed phase: WaitForFixedUpdate after the physics step. Otherwise: yield null (next frame) and due WaitForSeconds.
		static void RunCoroutines(bool fixedPhase)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || c.epoch != c.owner.coroutineEpoch) { c.done = true; continue; }
				bool ready;
				// Any yielded value other than WaitForSeconds or WaitForFixedUpdate, including a
				// nested Coroutine, resumes on the next frame here. Unity instead waits for a
				// yielded Coroutine to finish.
				if (fixedPhase) ready = c.waitingFor is WaitForFixedUpdate && c.yieldStep < fixedSteps;
				else ready = !(c.waitingFor is WaitForFixedUpdate) && c.yieldFrame < frame
					&& (!(c.waitingFor is WaitForSeconds) || time >= c.wakeTime - 1e-6);
				if (ready) Resume(c);
			}
			_coroutines.RemoveAll(c => c.done);
		}
		#endregion
	}
}
