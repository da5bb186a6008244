using System.Collections.Generic;
using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// A fixed set of copies of one object, made as inactive children. Whoever takes a copy
	/// activates it; it is free again once inactive. When activeTime is above zero the pool
	/// itself deactivates a copy that long after handing it out (for effects that do not end by
	/// themselves).
	/// </summary>
	public class ObjectPool : MonoBehaviour
	{
		public GameObject pooledObject;
		public int pooledAmount = 10;
		public float activeTime;

		private List<GameObject> pooledObjects;
		private Dictionary<GameObject, float> handedOutTime = new Dictionary<GameObject, float>();

		private void Update()
		{
			if (activeTime > 0 && handedOutTime.Count > 0)
			{
				List<GameObject> expired = new List<GameObject>();
				foreach (KeyValuePair<GameObject, float> pair in handedOutTime)
				{
					if (Time.time - pair.Value >= activeTime)
					{
						expired.Add(pair.Key);
					}
				}

				foreach (GameObject obj in expired)
				{
					handedOutTime.Remove(obj);
					obj.SetActive(false);
				}
			}
		}

		/// <summary>
		/// An inactive copy, or null when every copy is in use.
		/// </summary>
		public GameObject GetPooledObject()
		{
			// Copies are made on first use, as the pool's object may be inactive at Awake.
			if (pooledObjects == null)
			{
				pooledObjects = new List<GameObject>();
				for (int i = 0; i < pooledAmount; i++)
				{
					GameObject obj = (GameObject)Instantiate(pooledObject);
					obj.transform.SetParent(transform, false);
					obj.SetActive(false);
					pooledObjects.Add(obj);
				}
			}

			for (int i = 0; i < pooledObjects.Count; i++)
			{
				if (!pooledObjects[i].activeSelf)
				{
					if (activeTime > 0)
					{
						handedOutTime[pooledObjects[i]] = Time.time;
					}

					return pooledObjects[i];
				}
			}

			return null;
		}
	}
}
