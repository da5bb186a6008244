/*
 * Collects values and hands them to SendToEventManager once 0.15 s pass with no new value, or 0.25
 * s after buffering began even if values keep arriving; the timers run only while values are held.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alritix.AOM
{
	public abstract class EventBuffer<T> : MonoBehaviour
	{
		protected IList<T> values = new List<T>();

		protected float bufTimeOut = 0.25f;

		protected float bufTime = 0.15f;

		private float currentBufTime;

		private float firstBufTime;

		private void Update()
		{
			if (this.values.Count > 0)
			{
				this.firstBufTime += Time.deltaTime;
				this.currentBufTime += Time.deltaTime;
				if (this.currentBufTime >= this.bufTime || this.firstBufTime >= this.bufTimeOut)
				{
					this.SendToEventManager();
					this.currentBufTime = 0f;
					this.firstBufTime = 0f;
				}
			}
		}

		public void AddValue(T value)
		{
			this.values.Add(value);
			// Only the quiet timer restarts here; Update does not clear values itself.
			this.currentBufTime = 0f;
		}

		public void RemoveAllValue()
		{
			this.values.Clear();
			this.currentBufTime = 0f;
			this.firstBufTime = 0f;
		}

		public abstract void SendToEventManager();
	}
}
