using System;
using Alritix.AOM.Example;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class OfflineGoldTests
	{
		[Fact]
		public void OfflineGoldIsPaidNotificationsComeAndGoAndTheGoldIsKept()
		{
			double hourAgo = Math.Floor(UnitConverter.ConvertToTimestamp(DateTime.Now)) - 3600;
			Game.Start("i\tPP_STAGE\t12\ni\tPP_WAVE\t3\ns\tPLAYER_NAME\tAki\ns\titem.HE1.balance\t50\ns\tlast_active_time\t" + hourAgo + "\n");
			Game.Wait(3);
			double before = AOMStoreInventory.GetGoldBalance();
			Host.Run("click", "offlineGoldDropBtn");
			Game.Wait(3);
			double gold = AOMStoreInventory.GetGoldBalance();
			Assert.True(gold - before > 10000, "offline gold " + (gold - before));

			string log = Game.Printed(() =>
			{
				Host.Run("focus", "off");
				Host.Run("focus", "on");
			});
			Assert.Matches(@"LocalNotification: #1 in 10800 s .*collected [\d.]+K gold(.|\n)*LocalNotification: none scheduled", log);

			Game.Restart();
			Assert.True(AOMStoreInventory.GetGoldBalance() >= gold);
		}
	}
}
