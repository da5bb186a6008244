using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// The relic a boss drops. It shows during the fight, becomes collectible when the boss is
	/// killed, and a tap then gives its relics.
	/// </summary>
	public class Relic : MonoBehaviour
	{
		public bool canCollect;
		public int amount = 1;

		/// <summary>
		/// Shows the relic, not yet collectible.
		/// </summary>
		public void Appear()
		{
			canCollect = false;
			gameObject.SetActive(true);
		}

		/// <summary>
		/// The boss was killed: a tap now collects the relic.
		/// </summary>
		public void Unlock()
		{
			canCollect = true;
		}

		/// <summary>
		/// Hides the relic.
		/// </summary>
		public void Disappear()
		{
			canCollect = false;
			gameObject.SetActive(false);
		}

		// Sent by GameManager's touch check to every collider under the finger.
		private void OnTap()
		{
			if (canCollect)
			{
				AOMStoreInventory.GiveRelic(amount);
				GamePlayStatManager.Instance.CollectRelic(amount);
				Disappear();
			}
		}
	}
}
