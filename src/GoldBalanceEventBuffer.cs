namespace Alritix.AOM
{
	/// <summary>
	/// Collects the gold of arriving coins and of offline drops, and adds it to the balance in
	/// one go per flush, so a shower of coins updates the gold label once.
	/// </summary>
	public class GoldBalanceEventBuffer : EventBuffer<double>
	{
		public static GoldBalanceEventBuffer instance;

		private void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// Adds the buffered gold to the balance (which raises OnGoldBalanceUpdated, refreshing the
		/// gold label) and counts it as collected.
		/// </summary>
		public override void SendToEventManager()
		{
			double gold = 0;
			for (int i = 0; i < values.Count; i++)
			{
				gold += values[i];
			}
			RemoveAllValue();

			AOMStoreInventory.GiveGold(gold);
			GamePlayStatManager.Instance.CollectGold(gold);
		}
	}
}
