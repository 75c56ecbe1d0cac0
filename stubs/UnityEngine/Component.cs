// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Invoke, coroutines and their yield instructions).
using System.Collections;
using StandIn;

namespace UnityEngine
{
	public class Component : Object
	{
		internal Component() { }

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject._transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool _enabled = true;

		internal Behaviour() { }

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && !destroyed && gameObject.activeInHierarchy)
				{
					if (value) World.Enable(mb);
					else World.Disable(mb);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;
		// Raised when the object is deactivated or destroyed: coroutines started before then end.
		internal int coroutineEpoch;
		internal Messages.Lifecycle messages;

		public MonoBehaviour() { }

		public void Invoke(string methodName, float time) { Loop.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Loop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { Loop.CancelInvoke(this, methodName); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Loop.StartCoroutine(this, routine); }
	}

	/// <summary>
	/// Unlike Unity, where Coroutine, WaitForSeconds and WaitForFixedUpdate derive from
	/// YieldInstruction, these stub classes derive only from object, and this Coroutine carries its
	/// own wait and epoch state.
	/// </summary>
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly int epoch;
		internal object waitingFor;
		internal int yieldFrame, yieldStep;
		internal double wakeTime;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			epoch = owner.coroutineEpoch;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate
	{
		public WaitForFixedUpdate() { }
	}
}
