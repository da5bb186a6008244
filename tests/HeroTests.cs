/*
 * Drives heroes through the running game: they kill without taps, and a saved revive time brings a
 * dead hero back. A shared helper runs a stage 55 boss fight in which a hero dies. The dead hero
 * then comes back either through a diamond revive or by being given again after a prestige. Each
 * test asserts on the state the game is left in after the helper's wait.
 */
using System;
using Alritix.AOM.Example;
using UnityEngine;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class HeroTests
	{
		[Fact]
		public void HeroesKillWithoutTapsAndADeadOneRevivesWhenItsTimeHasCome()
		{
			// This saved revive entry's time is a minute in the past, so the hero is already due
			// when the game starts.
			string revived = "1:" + DateTime.Now.AddMinutes(-1).ToBinary() + ";";
			Game.Start("s\tPLAYER_NAME\tAki\ns\titem.HE1.balance\t50\ns\titem.HE2.balance\t50\ns\tPP_HERO_REVIVE_TIME\t" + revived + "\n");
			Game.Wait(5);
			// Any wave count other than the starting one shows that heroes killed enemies with no
			// taps.
			Assert.DoesNotContain("currentWaveText: 0 / 10", Game.Screen());
			Assert.True(HeroCore.Instance.AllHeroAlive);
			Host.Run("click", "skillButton_1");
			Assert.Contains("HeroSkillMenuView(Clone)/heroLevel: Lv. 50", Game.Screen());
		}

		/// <summary>
		/// A 32 s boss fight at stage 55 with HE1 at 50 (seeded: the boss kills HE1), on the saved game plus prefs.
		/// </summary>
		static void BossFightAtStage55(string prefs)
		{
			Game.Start("i\tPP_STAGE\t55\ni\tPP_WAVE\t10\ns\tPLAYER_NAME\tAki\ns\titem.HE1.balance\t50\n" + prefs);
			// Fixing the seed makes the fight end the same way on every run.
			EngineHost.Seed(1);
			Game.Wait(3);
			Host.Run("click", "bossFightButton");
			Game.Wait(32);
		}

		[Fact]
		public void BossPastStageFiftyKillsAHeroAndDiamondsReviveItFromTheMenu()
		{
			BossFightAtStage55("s\tcurrency.currency_diamond.balance\t100\n");
			// The menu asks 55 diamonds, so paying from the seeded 100 leaves the 45 checked
			// below.
			Assert.Contains("HeroReviveMenuView(Clone)/reviveCostText: 55", Game.Screen());
			Host.Run("click", "reviveButton");
			Assert.True(HeroCore.Instance.AllHeroAlive);
			Assert.Contains("diamondBalance: 45", Game.Screen());
		}

		[Fact]
		public void AHeroKilledBeforeAPrestigeFightsWhenBoughtAgain()
		{
			// 700 avatar levels make a prestige available while HE1 lies dead from the fight.
			BossFightAtStage55("s\titem.avatar_level.balance\t700\n");
			Assert.False(HeroCore.Instance.AllHeroAlive);
			Host.Run("click", "PrestigeMenuView", "InitView");
			Host.Run("click", "confirmBtn");
			Game.Wait(8);
			Host.Run("click", "HE1", "Give", "5");
			Game.Wait(6);
			// A moved wave counter shows that the hero given again is attacking and not still
			// dead.
			Assert.DoesNotContain("currentWaveText: 0 / 10", Game.Screen());
		}
	}
}
