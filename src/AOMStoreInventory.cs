using System.Globalization;

namespace Alritix.AOM
{
	/// <summary>
	/// The player's gold, diamonds and relics. Gold is a double, too big for a store balance: it is
	/// kept in memory, written to the store's storage by SaveGoldValue and read back at start.
	/// Diamonds and relics are store currencies. Each change raises its balance event.
	/// </summary>
	public static class AOMStoreInventory
	{
		private const string KV_GOLD_BALANCE = "aom.gold.balance";

		private static double gold = double.Parse(Soomla.KeyValueStorage.GetValue(KV_GOLD_BALANCE) ?? "0", CultureInfo.InvariantCulture);

		#region Gold
		public static double GetGoldBalance()
		{
			return gold;
		}

		/// <summary>
		/// Adds gold (the gold buffer's collected coins).
		/// </summary>
		public static void GiveGold(double amount)
		{
			ResetGold(gold + amount);
		}

		/// <summary>
		/// Sets the gold balance (in memory until SaveGoldValue).
		/// </summary>
		public static void ResetGold(double balance)
		{
			gold = balance;
			EventManager.GoldBalanceUpdated();
		}

		public static void SaveGoldValue()
		{
			Soomla.KeyValueStorage.SetValue(KV_GOLD_BALANCE, gold.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void SyncCloudGoldBalance()
		{
			ResetGold(CloudDataManager.singleton.CurrentSaveData.golds);
		}
		#endregion

		#region Diamond
		public static int GetDiamondBalance()
		{
			return AOMAssets.DiamondCurrency.GetBalance();
		}

		public static void GiveDiamond(int amount)
		{
			AOMAssets.DiamondCurrency.Give(amount);
			EventManager.DiamondBalanceUpdated();
		}

		public static void TakeDiamond(int amount)
		{
			AOMAssets.DiamondCurrency.Take(amount);
			EventManager.DiamondBalanceUpdated();
		}

		/// <summary>
		/// Adds the diamonds of a bought pack.
		/// </summary>
		public static void UpdateDiamondBalance(int amount)
		{
			GiveDiamond(amount);
		}

		public static void SyncCloudDiamondBalance()
		{
			AOMAssets.DiamondCurrency.ResetBalance(CloudDataManager.singleton.CurrentSaveData.diamonds);
			EventManager.DiamondBalanceUpdated();
		}
		#endregion

		#region Relic
		public static int GetRelicBalance()
		{
			return AOMAssets.RelicCurrency.GetBalance();
		}

		public static void GiveRelic(int amount)
		{
			AOMAssets.RelicCurrency.Give(amount);
			EventManager.RelicBalanceUpdated();
		}

		public static void TakeRelic(int amount)
		{
			AOMAssets.RelicCurrency.Take(amount);
			EventManager.RelicBalanceUpdated();
		}

		public static void SyncCloudRelicBalance()
		{
			AOMAssets.RelicCurrency.ResetBalance(CloudDataManager.singleton.CurrentSaveData.relics);
			EventManager.RelicBalanceUpdated();
		}
		#endregion
	}
}
