/*
 * Uses one guardian shield and one school key from a seeded save, then restarts to check that the
 * shield's end time is reloaded.
 */
using System;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class GameItemCoreTests
	{
		[Fact]
		public void TheShieldLastsADayAcrossARestartAndAKeyIsOnlyTaken()
		{
			Game.Start("s\titem.item_guardian_shield.balance\t2\ns\titem.key_school.balance\t1\ns\tPLAYER_NAME\tAki\n");
			Game.Wait(1);
			GameItemCore.Instance.UseItem(AOMAssets.GuardianShieldGIVG.ItemId);
			Assert.Equal(1, AOMAssets.GuardianShieldGIVG.GetBalance());
			int maxStage = EnemyCore.Instance.MaxStage;
			GameItemCore.Instance.UseItem(AOMAssets.SchoolKeyGIVG.ItemId);
			// Using the key takes its balance to zero but leaves the max stage as it was read
			// beforehand.
			Assert.Equal((0, maxStage), (AOMAssets.SchoolKeyGIVG.GetBalance(), EnemyCore.Instance.MaxStage));
			Game.Restart();
			// The window allows five seconds between using the shield and reading its time after
			// the restart.
			Assert.InRange(GameItemCore.Instance.GuardianShieldTime, DateTime.Now.AddHours(24).AddSeconds(-5), DateTime.Now.AddHours(24));
		}
	}
}
