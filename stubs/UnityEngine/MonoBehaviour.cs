// Stand-in for the Unity engine (UnityEngine): Behaviour, MonoBehaviour, coroutines and yield instructions.
// The player loop that drives them is in EngineHost.
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// A component that can be enabled and disabled.
	/// </summary>
	public class Behaviour : Component
	{
		private bool isEnabled = true;

		/// <summary>
		/// Enabled behaviours get Update; toggling a MonoBehaviour calls OnEnable/OnDisable.
		/// </summary>
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled != value)
				{
					isEnabled = value;
					EngineHost.Added(this);
				}
			}
		}
	}

	/// <summary>
	/// Base of the game's scripts. Message methods (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate,
	/// OnDisable, OnDestroy, OnApplicationFocus/Pause/Quit), public or private, are found by name.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool live;
		[NonSerialized] internal bool started;

		#region Coroutines

		/// <summary>
		/// Runs routine up to its first yield now and resumes it each frame as its yields allow
		/// (WaitForSeconds: scaled time; a Coroutine or IEnumerator: when done; anything else: next frame).
		/// Null, with an error, when the object is inactive.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine);
		}

		#endregion Coroutines

		#region Invoke

		/// <summary>
		/// Calls the method of that name on this behaviour after time seconds.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			EngineHost.AddInvoke(this, methodName, time, 0f);
		}

		/// <summary>
		/// Calls the method after time seconds, then every repeatRate seconds.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.AddInvoke(this, methodName, time, repeatRate);
		}

		/// <summary>
		/// Cancels the pending invokes of that method on this behaviour.
		/// </summary>
		public void CancelInvoke(string methodName)
		{
			EngineHost.CancelInvoke(this, methodName);
		}

		#endregion Invoke
	}

	/// <summary>
	/// Resumes the coroutine once this many seconds of scaled time have passed.
	/// </summary>
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// A running coroutine; yield it to wait for its end.
	/// </summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal bool done;
		internal object wait;
		internal double resumeAt;
		internal int resumeFrame;
	}
}
