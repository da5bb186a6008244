/*
 * Checks EnemyPool's key unlocks and boss choice from prefs-started games. A key adds its bosses
 * and mini bosses, saves new break levels, raises the stage cap and marks gallery girls already
 * passed, and repeated unlocks or scene loads change nothing further. BossAt restarts a game for
 * each stage and reads the boss that the boss-fight button brings up.
 */
using System.Linq;
using Alritix.AOM.Example;
using UnityEngine;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class EnemyPoolTests
	{
		/// <summary>
		/// The boss fought at a stage's boss wave, with the key of another world owned: its id and break index.
		/// </summary>
		static (string, int) BossAt(int stage)
		{
			// Each call starts a fresh game, so gallery state such as the Girl001 status checked
			// after a call comes from that call alone.
			Game.Start("i\tPP_STAGE\t" + stage + "\ni\tPP_WAVE\t10\ns\titem.key_another_world.balance\t1\ns\tPLAYER_NAME\tAki\n");
			Game.Wait(1);
			Host.Run("click", "bossFightButton");
			Game.Wait(1);
			GameObject boss = GameManager.instance.enemyPool.currentEnemy;
			return (boss.name, boss.GetComponent<Enemy>().breakLevel);
		}

		[Fact]
		public void AKeyAddsItsBossesOnceWithSavedBreakLevelsRaisesTheCapAndMarksBossesAlreadyPassed()
		{
			// Stage 500, with Boss_012's break levels already saved in prefs.
			Game.Start("i\tPP_STAGE\t500\ns\tBoss_012\t100,200,300\ns\tPLAYER_NAME\tAki\n");
			Game.Wait(1);
			EnemyPool pool = GameManager.instance.enemyPool;
			int bosses = pool.bosses.Count;
			// Bought in play: billing gives the key, then unlocks it.
			AOMAssets.AnotherWorldKeyGIVG.Give(1);
			pool.KeyUnlock(AOMAssets.AnotherWorldKeyGIVG.ItemId);
			pool.KeyUnlock(AOMAssets.SummerKeyGIVG.ItemId);
			// The two keys together add 6 bosses and 3 mini bosses numbered from 011 up, and raise
			// the cap to 2100.
			Assert.Equal((bosses + 6, 3, 2100), (pool.bosses.Count, pool.miniBosses.Count(m => m.miniBossId.CompareTo("MiniBoss_011") >= 0), EnemyCore.Instance.MaxStage));
			// Boss_011 gets new break levels that are also saved; Boss_012 keeps the saved levels
			// instead.
			Assert.Equal(new[] { 480, 580, 680 }, pool.bosses.First(b => b.bossId == "Boss_011").breakLevel);
			Assert.Equal("480,580,680", PlayerPrefs.GetString("Boss_011"));
			Assert.Equal(new[] { 100, 200, 300 }, pool.bosses.First(b => b.bossId == "Boss_012").breakLevel);
			// Stage 500 is past Boss_011's 480 but below 580, so Girl011 is marked killed with
			// reached level 1; Girl013 is not.
			Assert.Equal((MonsterGirlStatus.Killed, 1), (GalleryCore.Girl011.Status, GalleryCore.Girl011.ReachedBreakLevel));
			Assert.NotEqual(MonsterGirlStatus.Killed, GalleryCore.Girl013.Status);
			// Unlocking the same key again adds no bosses and leaves the cap unchanged.
			pool.KeyUnlock(AOMAssets.AnotherWorldKeyGIVG.ItemId);
			Assert.Equal((bosses + 6, 2100), (pool.bosses.Count, EnemyCore.Instance.MaxStage));
		}

		[Fact]
		public void AnOwnedKeyRaisesTheCapOnceHoweverOftenTheBattleLoads()
		{
			Game.Start("i\tPP_STAGE\t14\ns\titem.key_school.balance\t1\ns\tPLAYER_NAME\tAki\n");
			Game.Wait(3);
			// Loads the battle scene again twice through the gallery; the cap must still rise only
			// once, to 2100.
			for (int i = 0; i < 2; i++)
			{
				Host.Run("click", "galleryButton");
				Game.Wait(2);
				Host.Run("click", "FieldGuideView", "BackToBattleScene");
				Game.Wait(3);
			}
			Assert.Equal(2100, EnemyCore.Instance.MaxStage);
		}

		[Fact]
		public void ABreakLevelStageBringsItsBossAtThatBreakAndTheLastStagePrefersUnrevealedBosses()
		{
			// 580 is Boss_011's middle break level, so index 1 is expected; 600 brings Boss_013 at
			// index 0, and 2100 brings Boss_002 at index 2, revealing Girl001.
			Assert.Equal(("Boss_011", 1), BossAt(580));
			Assert.Equal(("Boss_013", 0), BossAt(600));
			Assert.Equal(("Boss_002", 2), BossAt(2100));
			Assert.Equal(MonsterGirlStatus.Showed, GalleryCore.Girl001.Status);
			(string id, int index) = BossAt(605);
			int[] levels = GameManager.instance.enemyPool.bosses.First(b => b.bossId == id).breakLevel;
			Assert.True(levels[index] <= 605 && (index == 2 || levels[index + 1] > 605));
		}
	}
}
