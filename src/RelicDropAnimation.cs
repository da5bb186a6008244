using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// One relic piece of the prestige reward: it bursts out to a point, flies to the relic icon,
	/// and gives its amount of relics on arrival.
	/// </summary>
	public class RelicDropAnimation : MonoBehaviour
	{
		private const float BURST_TIME = 0.5f;
		private const float FLY_TIME = 0.8f;

		private Vector3 startPos;
		private Vector3 burstPos;
		private Vector3 targetPos;
		private int amount;
		private float timer;
		private bool dropping;

		private void Update()
		{
			if (dropping)
			{
				timer += Time.deltaTime;

				if (timer < BURST_TIME)
				{
					transform.position = Vector3.Lerp(startPos, burstPos, timer / BURST_TIME);
				}
				else if (timer < BURST_TIME + FLY_TIME)
				{
					transform.position = Vector3.Lerp(burstPos, targetPos, (timer - BURST_TIME) / FLY_TIME);
				}
				else
				{
					dropping = false;
					AOMStoreInventory.GiveRelic(amount);
					GamePlayStatManager.Instance.CollectRelic(amount);
					Destroy(gameObject);
				}
			}
		}

		/// <summary>
		/// Starts the flight from (x, y) out to (burstX, burstY) and on to the icon at
		/// (targetX, targetY); arriving gives amount relics.
		/// </summary>
		public void StartDrop(float x, float y, float burstX, float burstY, float targetX, float targetY, int amount)
		{
			startPos = new Vector3(x, y, 0);
			burstPos = new Vector3(burstX, burstY, 0);
			targetPos = new Vector3(targetX, targetY, 0);
			this.amount = amount;
			timer = 0;
			dropping = true;
			transform.position = startPos;
		}
	}
}
