/*
 * Plays battles through Host.Run tap and click commands and reads the printed screen: tap damage,
 * a kill's gold and wave advance, a boss fight that times out, a boss fight left by the player,
 * and a boss kill followed by the stage advance or a relic drop.
 */
using Alritix.AOM.Example;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class BattleTests
	{
		/// <summary>
		/// Each pass sends one tap command to the host.
		/// </summary>
		static void Tap(int times)
		{
			for (int i = 0; i < times; i++)
			{
				Host.Run("tap");
			}
		}

		[Fact]
		public void TapsShowDamageAndAKillPaysGoldAndAdvancesTheWave()
		{
			Game.Start("s\tPLAYER_NAME\tAki\n");
			Game.Wait(3);
			// A seeded roll, so the first tap is not a critical hit.
			UnityEngine.EngineHost.Seed(1);
			Tap(1);
			// The seeded first tap deals 1 damage and leaves the first enemy at 28 HP.
			Assert.Matches("(?m)TapDamageText\\(Clone\\): 1$", Game.Screen());
			Assert.Contains("enemyHPText: 28 HP", Game.Screen());
			// Thirty more taps exceed the remaining 28 HP; the kill pays 1 gold and moves the wave
			// to 1 of 10.
			Tap(30);
			Game.Wait(3);
			Assert.Contains("currentWaveText: 1 / 10", Game.Screen());
			Assert.Matches("(?m)goldText: 1$", Game.Screen());
		}

		[Fact]
		public void BossFightTimesOutToTheSameLevelThenAKillShowsTheBreakSceneAndAdvancesTheStage()
		{
			// Stage 5 at wave 10 puts the game on the boss wave; level 200 lets ten taps kill the
			// boss.
			Game.Start("i\tPP_STAGE\t5\ni\tPP_WAVE\t10\ns\tPLAYER_NAME\tAki\ns\titem.avatar_level.balance\t200\n");
			Game.Wait(3);
			Host.Run("click", "bossFightButton");
			Game.Wait(1);
			Assert.Contains("bossFightCountDownText: 29.0", Game.Screen());
			// Waiting past the 30 s countdown lets the boss escape and puts the button back to
			// Fight Boss.
			Game.Wait(30);
			Assert.Contains("effect_4: The boss escaped!", Game.Screen());
			Assert.Contains("fight_boss/Label: Fight Boss", Game.Screen());
			Host.Run("click", "bossFightButton");
			Tap(10);
			// The break scene is up right after the kill; four seconds later the stage reads 6.
			Assert.True(GameManager.instance.breakScene.activeSelf);
			Game.Wait(4);
			Assert.Contains("currentStageText: 6", Game.Screen());
		}

		[Fact]
		public void BossLeftOnTheButtonGoesBackToTheLevel()
		{
			Game.Start("i\tPP_STAGE\t5\ni\tPP_WAVE\t10\ns\tPLAYER_NAME\tAki\n");
			Game.Wait(3);
			Host.Run("click", "bossFightButton");
			// A second click during the fight leaves the boss and hides the countdown.
			Host.Run("click", "bossFightButton");
			Game.Wait(1);
			Assert.Contains("fight_boss/Label: Fight Boss", Game.Screen());
			Assert.DoesNotContain("bossFightCountDownText", Game.Screen());
		}

		[Fact]
		public void BossKillFromStageEightyDropsARelicToCollect()
		{
			Game.Start("i\tPP_STAGE\t80\ni\tPP_WAVE\t10\ns\tPLAYER_NAME\tAki\ns\titem.avatar_level.balance\t5000\n");
			Game.Wait(3);
			Host.Run("click", "bossFightButton");
			Tap(10);
			Game.Wait(4);
			// Tapping the dropped Relic object collects it into the relic balance.
			Host.Run("tap", "Relic");
			Game.Wait(3);
			Assert.Matches("(?m)relicBalance: 1$", Game.Screen());
		}
	}
}
