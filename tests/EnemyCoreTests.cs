/*
 * Drives EnemyCore directly from prefs-started games: wave and stage progression, the infinity
 * loop, the stage cap and end-of-world flag, the wave-cutting artifact, relic drops, treasure
 * chests, and when bosses kill heroes. Random outcomes are seeded and counted over many calls so
 * that ranges can be checked.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class EnemyCoreTests
	{
		static EnemyCore Start(string prefs)
		{
			Game.Start(prefs + "s\tPLAYER_NAME\tAki\n");
			Game.Wait(1);
			return EnemyCore.Instance;
		}

		[Fact]
		public void TheBossWaveFollowsTheLastWaveAndItsKillStartsTheNextStageAtWaveZero()
		{
			EnemyCore ec = Start("i\tPP_STAGE\t4\ni\tPP_WAVE\t9\n");
			// Stage 4, wave 9: the next enemy is wave 10's MiniBoss, and the one after it starts
			// stage 5 at wave 0 and saves 5 to prefs.
			ec.NextEnemy(false);
			Assert.Equal((4, 10, EnemyType.MiniBoss), (ec.Stage, ec.Wave, ec.CurrentEnemyType));
			ec.NextEnemy(false);
			Assert.Equal((5, 0, EnemyType.Normal), (ec.Stage, ec.Wave, ec.CurrentEnemyType));
			Assert.Equal(5, PlayerPrefs.GetInt(EnemyCore.PP_STAGE));
		}

		[Fact]
		public void TheInfinityLoopHoldsTheStageAndLeavingItReturnsToTheBossWithoutAdvancing()
		{
			EnemyCore ec = Start("i\tPP_STAGE\t5\ni\tPP_WAVE\t10\ni\tPP_IS_INFINITY_LOOP\t1\n");
			Assert.Equal(EnemyType.Normal, ec.CurrentEnemyType);
			// While looping, NextEnemy(true) keeps stage 5 at wave 10 with a normal enemy;
			// NextEnemy(false) leaves the loop straight to the BigBoss without advancing.
			ec.NextEnemy(true);
			Assert.Equal((5, 10, EnemyType.Normal), (ec.Stage, ec.Wave, ec.CurrentEnemyType));
			ec.NextEnemy(false);
			Assert.Equal((5, 10, EnemyType.BigBoss, false), (ec.Stage, ec.Wave, ec.CurrentEnemyType, ec.IsInfinityLoop));
		}

		[Fact]
		public void ARaisedCapClearsTheEndOfWorldButNeverPassesTheSystemCap()
		{
			EnemyCore ec = Start("i\tPP_STAGE\t2500\ni\tArrived_EndOfWorld\t1\n");
			// Saved stage 2500 with the flag set: asking for 2400 leaves stage and cap at 2000 and
			// the flag at 1, while 2300 then sets the cap to 2300 and clears the flag.
			ec.IncreaseMaxStage(2400);
			Assert.Equal((2000, 2000, 1), (ec.Stage, ec.MaxStage, PlayerPrefs.GetInt("Arrived_EndOfWorld")));
			ec.IncreaseMaxStage(2300);
			Assert.Equal((2300, 0), (ec.MaxStage, PlayerPrefs.GetInt("Arrived_EndOfWorld")));
		}

		[Fact]
		public void TheWaveArtifactCutsWavesAndMovesOnlyANormalWavePastTheNewLimit()
		{
			EnemyCore ec = Start("i\tPP_STAGE\t4\ni\tPP_WAVE\t9\n");
			// Three levels cut waves per stage from 10 to 7 and pull wave 9 back to 6; the next
			// enemy is then wave 7's MiniBoss.
			ArtifactAssets.Artifact025.Give(3);
			Assert.Equal((7, 6), (ec.WavePerStage, ec.Wave));
			ec.NextEnemy(false);
			Assert.Equal((7, EnemyType.MiniBoss), (ec.Wave, ec.CurrentEnemyType));
			// A fourth level makes 6 waves per stage, but the boss already on wave 7 stays where
			// it is.
			ArtifactAssets.Artifact025.Give(1);
			Assert.Equal((6, 7, EnemyType.MiniBoss), (ec.WavePerStage, ec.Wave, ec.CurrentEnemyType));
		}

		[Fact]
		public void ABossDropsARelicOnlyOnEveryTenthStageFromEighty()
		{
			EnemyCore ec = Start("i\tPP_WAVE\t10\n");
			// Sets the stage, runs one looped enemy and then leaves the loop for the boss, and
			// reports whether the relic object is shown.
			Func<int, bool> drops = stage => { ec.Stage = stage; ec.NextEnemy(true); ec.NextEnemy(false); return GameManager.instance.relic.gameObject.activeSelf; };
			Assert.Equal((false, false, true), (drops(70), drops(85), drops(80)));
		}

		[Fact]
		public void TreasureChestsAppearOnlyAboveStageTen()
		{
			EnemyCore ec = Start("i\tPP_STAGE\t10\ni\tPP_WAVE\t3\n");
			EngineHost.Seed(8);
			// Over 300 seeded enemies, stage 10 yields no chest and stage 11 yields between 2 and
			// 40.
			int chestsAtTen = Enumerable.Range(0, 300).Count(i => { ec.NextEnemy(true); return ec.CurrentEnemyType == EnemyType.TreasureChest; });
			ec.Stage = 11;
			int chestsAtEleven = Enumerable.Range(0, 300).Count(i => { ec.NextEnemy(true); return ec.CurrentEnemyType == EnemyType.TreasureChest; });
			Assert.Equal(0, chestsAtTen);
			Assert.InRange(chestsAtEleven, 2, 40);
		}

		[Fact]
		public void BossesKillHeroesOnlyFromSecondFiveToTwentyFiveAboveStageFiftyAndNotThroughTheShield()
		{
			EnemyCore ec = Start("i\tPP_STAGE\t55\ni\tPP_WAVE\t10\n");
			Alritix.AOM.Example.Host.Run("click", "bossFightButton");
			EngineHost.Seed(8);
			// Counts how many of 1000 calls at a given fight second return a hero kill.
			Func<int, int> kills = sec => Enumerable.Range(0, 1000).Count(i => ec.ShouldKillHero(sec));
			// No kills are expected at seconds 4 and 26, and more are expected at 25 than at 5.
			Assert.Equal((0, 0), (kills(4), kills(26)));
			Assert.InRange(kills(25), 50, 130);
			Assert.InRange(kills(5), 1, 30);
			ec.Stage = 50;
			// Stage 50 is not above fifty, so no kills; at stage 55 an active guardian shield also
			// brings the count to zero.
			Assert.Equal(0, kills(25));
			ec.Stage = 55;
			AOMAssets.GuardianShieldGIVG.Give(1);
			GameItemCore.Instance.UseItem(AOMAssets.GuardianShieldGIVG.ItemId);
			Assert.Equal(0, kills(25));
		}
	}
}
