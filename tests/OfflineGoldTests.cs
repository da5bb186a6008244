/*
 * Seeds a last active time one hour ago and collects the offline gold. It then checks that the
 * gold balance is written to storage on pause and reloaded after a restart.
 */
using System;
using Alritix.AOM.Example;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class OfflineGoldTests
	{
		[Fact]
		public void OfflineGoldIsPaidAndTheGoldIsSavedOnPauseAndOnQuit()
		{
			// Flooring keeps the seeded timestamp to whole seconds.
			double hourAgo = Math.Floor(UnitConverter.ConvertToTimestamp(DateTime.Now)) - 3600;
			Game.Start("i\tPP_STAGE\t12\ni\tPP_WAVE\t3\ns\tPLAYER_NAME\tAki\ns\titem.HE1.balance\t50\ns\tlast_active_time\t" + hourAgo + "\n");
			Game.Wait(3);
			double before = AOMStoreInventory.GetGoldBalance();
			Host.Run("click", "offlineGoldDropBtn");
			Game.Wait(3);
			double gold = AOMStoreInventory.GetGoldBalance();
			Assert.True(gold - before > 10000, "offline gold " + (gold - before));

			Host.Run("pause", "on");
			// "R" round-trip formatting makes the string match exactly for a double.
			Assert.Equal(gold.ToString("R"), Soomla.KeyValueStorage.GetValue("aom.gold.balance"));
			Host.Run("pause", "off");
			AOMStoreInventory.GiveGold(5);
			gold = AOMStoreInventory.GetGoldBalance();
			// The 5 gold given just before the restart must survive it, showing that quitting
			// saves as well.
			Game.Restart();
			Assert.Equal(gold, AOMStoreInventory.GetGoldBalance());
		}
	}
}
