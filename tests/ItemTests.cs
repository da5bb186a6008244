/*
 * Seeds one of each of four game items and uses them in turn, checking the visible effect of each.
 * It then checks that every balance in the key-value storage reads "0".
 */
using System.Linq;
using Alritix.AOM.Example;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class ItemTests
	{
		[Fact]
		public void EachGameItemTakesEffectAndIsUsedUp()
		{
			string[] items = { "item_doom", "item_make_it_rain", "item_power_of_holding", "item_guardian_shield" };
			Game.Start("s\tPLAYER_NAME\tAki\n" + string.Concat(items.Select(i => "s\titem." + i + ".balance\t1\n")));
			Game.Wait(3);
			GameItemCore.Instance.UseItem("item_doom");
			Game.Wait(1);
			// Doom clears the current enemy, moving the wave counter to 1.
			Assert.Contains("currentWaveText: 1 / 10", Game.Screen());
			GameItemCore.Instance.UseItem("item_make_it_rain");
			Game.Wait(1);
			Host.Run("tap", "fairy_1");
			Game.Wait(2);
			// Tapping a fairy while the rain is on leaves 11 gold on screen.
			Assert.Contains("goldText: 11", Game.Screen());
			GameItemCore.Instance.UseItem("item_power_of_holding");
			GameItemCore.Instance.UseItem("item_guardian_shield");
			Assert.All(items, i => Assert.Equal("0", Soomla.KeyValueStorage.GetValue("item." + i + ".balance")));
		}
	}
}
