/*
 * Keeps one double per StatType in memory and writes each change to PlayerPrefs as a round-trip,
 * invariant-culture string. The record methods, including the hero level-up handler, go through
 * AddStat or SetStat. SetStat saves the value and raises NewAchievementRecord when the value
 * crosses an achievement's next goal. RecalCurrentStats copies snapshot values from the hero,
 * avatar and artifact singletons. RestoreCloudSavedGameplayState overwrites the stats from the
 * cloud save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// Singleton that keeps the game play statistics, one value per StatType, each saved in
	/// PlayerPrefs. A stat that reaches the next goal of its achievement raises
	/// OnNewAchievementRecord.
	/// </summary>
	public class GamePlayStatManager
	{
		/// <summary>
		/// The full key is this prefix plus the enum name, for example "PP_STAT_Tap".
		/// </summary>
		public const string PP_STAT = "PP_STAT_";

		private static GamePlayStatManager instance;

		/// <summary>
		/// The constructor fills an entry for every StatType, so the indexer reads in AddStat and
		/// SetStat find a value.
		/// </summary>
		private Dictionary<StatType, double> stat = new Dictionary<StatType, double>();

		/// <summary>
		/// True while the current stage is the highest ever reached.
		/// </summary>
		public bool reachedHighestStage;

		#region Singleton

		public static GamePlayStatManager Instance
		{
			get
			{
				// The first access runs the constructor, which loads every stat and subscribes to
				// level-ups; later accesses share that state.
				if (instance == null)
				{
					instance = new GamePlayStatManager();
				}

				return instance;
			}
		}

		#endregion

		#region Constructor

		private GamePlayStatManager()
		{
			foreach (StatType t in Enum.GetValues(typeof(StatType)))
			{
				// A stat never saved reads as "0". The invariant culture lets the "R" string
				// written by SetStat parse back exactly under any locale.
				stat[t] = double.Parse(PlayerPrefs.GetString(PP_STAT + t, "0"), CultureInfo.InvariantCulture);
			}

			// Zero means no first-play time is stored yet. SetStat saves the current time, so
			// later launches keep it.
			if (stat[StatType.FirstPlayTime] == 0)
			{
				SetStat(StatType.FirstPlayTime, UnitConverter.ConvertToTimestamp(DateTime.Now));
			}

			// Each hero level-up adds one to LevelUpHeroTimes.
			EventManager.OnHeroLevelUp += this.OnHeroLevelUp;
		}

		#endregion

		public IDictionary<StatType, double> Stat
		{
			get { return stat; }
		}

		#region Records

		/// <summary>
		/// A tap of the player, and whether it was a critical hit.
		/// </summary>
		public void Tap(bool critical)
		{
			AddStat(StatType.Tap, 1);
			if (critical)
			{
				AddStat(StatType.GetCriticalHit, 1);
			}
		}

		public void EnemyKillWithType(EnemyType type)
		{
			AddStat(StatType.KillMonster, 1);
			if (type == EnemyType.BigBoss || type == EnemyType.MiniBoss)
			{
				AddStat(StatType.KillBoss, 1);
			}
			else if (type == EnemyType.TreasureChest)
			{
				AddStat(StatType.OpenChest, 1);
			}
		}

		public void ReachHighestStage(int stage)
		{
			// Example: with a record of 50, stage 40 leaves the record and sets the flag false,
			// stage 50 sets it true, and stage 51 stores 51 and sets it true.
			if (stage > stat[StatType.ReachHighestStage])
			{
				SetStat(StatType.ReachHighestStage, stage);
			}
			// The comparison runs after any update, so a stage equal to the record counts as the
			// highest.
			reachedHighestStage = stage >= stat[StatType.ReachHighestStage];
		}

		public void CollectGold(double gold)
		{
			AddStat(StatType.CollectGold, gold);
		}

		public void CollectRelic(int relic)
		{
			AddStat(StatType.CollectRelic, relic);
		}

		public void GetFairyPresent()
		{
			AddStat(StatType.GetFairyPresent, 1);
		}

		public void OwnArtifact(int count)
		{
			// The count is absolute, so it is set rather than added.
			SetStat(StatType.OwnArtifact, count);
		}

		public void JumpAttack()
		{
			AddStat(StatType.UseJumpAttack, 1);
		}

		public void Prestige()
		{
			AddStat(StatType.Prestige, 1);
			SetStat(StatType.LastPrestigeTime, UnitConverter.ConvertToTimestamp(DateTime.Now));
		}

		public void LostGoldFromPrestoge(double gold)
		{
			AddStat(StatType.LostGoldFromPrestoge, gold);
		}

		public void AddPlayingDuration(double seconds)
		{
			AddStat(StatType.PlayingDuration, seconds);
			// Each added duration also refreshes the Current* snapshot stats.
			RecalCurrentStats();
		}

		private void OnHeroLevelUp(string heroId, int level)
		{
			AddStat(StatType.LevelUpHeroTimes, 1);
		}

		/// <summary>
		/// Takes the current values of the heroes and the avatar: the highest hero DPS, the total
		/// hero level and the current multipliers.
		/// </summary>
		public void RecalCurrentStats()
		{
			HeroCore hc = HeroCore.Instance;
			double allDamage, criticalDamage, goldDrop;
			// A missing effect leaves its out value at 0, so the multipliers below start from 1.
			hc.EffectValue.TryGetValue(EffectType.AllDamage, out allDamage);
			hc.EffectValue.TryGetValue(EffectType.CriticalDamage, out criticalDamage);
			hc.EffectValue.TryGetValue(EffectType.GoldDropAmount, out goldDrop);

			// Only the highest DPS seen is kept; the current DPS may include War Cry.
			if (hc.TotalHeroDPS > stat[StatType.ReachHeroDPS])
			{
				SetStat(StatType.ReachHeroDPS, hc.TotalHeroDPS);
			}

			int totalHeroLevel = 0;
			foreach (CharacterLevelVG hero in HeroAssets.Heroes)
			{
				totalHeroLevel += hero.GetBalance();
			}
			SetStat(StatType.CurrentTotalHeroLevel, totalHeroLevel);
			SetStat(StatType.CurrentTapChance, AvatarCore.Instance.CriticalChance);
			// Example: allDamage 0.5 with an artifact total of 0.2 gives 1.5 × 1.2 = 1.8.
			SetStat(StatType.CurrentDPSMultiplier, (1 + allDamage) * (1 + ArtifactCore.Instance.AllDamageBuffTotal));
			SetStat(StatType.CurrentCriticalHitMultiplier, 1 + criticalDamage + ArtifactAssets.Artifact017.EffectValue);
			SetStat(StatType.CurrentTotalGoldMultiplier, 1 + goldDrop + ArtifactAssets.Artifact020.EffectValue);
		}

		#endregion

		#region Achievements

		/// <summary>
		/// At game start: every achievement whose next goal the stat has already reached is
		/// announced again.
		/// </summary>
		public void CheckPendingRewards()
		{
			RecalCurrentStats();
			foreach (AchievementVG vg in AchievementAssets.Achievements)
			{
				// There is no check on the old value here, so every goal already met is announced,
				// even if it was announced before.
				if (stat[vg.StatType] >= vg.NextGoal)
				{
					EventManager.NewAchievementRecord(vg.StatType);
				}
			}
		}

		private void AddStat(StatType type, double value)
		{
			// Additions go through SetStat, so they are saved and checked against the goals too.
			SetStat(type, stat[type] + value);
		}

		private void SetStat(StatType type, double value)
		{
			double oldValue = stat[type];
			stat[type] = value;
			PlayerPrefs.SetString(PP_STAT + type, value.ToString("R", CultureInfo.InvariantCulture));

			foreach (AchievementVG vg in AchievementAssets.Achievements)
			{
				// The event fires only on a crossing. Example: with a goal of 100, going from 99
				// to 100 fires, but going from 100 to 101 does not. Each achievement on this stat
				// is tested on its own.
				if (vg.StatType == type && oldValue < vg.NextGoal && value >= vg.NextGoal)
				{
					EventManager.NewAchievementRecord(type);
				}
			}
		}

		#endregion

		#region Cloud

		public void RestoreCloudSavedGameplayState()
		{
			// Every SetStat below saves its value and may raise an achievement event.
			SaveData data = CloudDataManager.singleton.CurrentSaveData;
			SetStat(StatType.InviteFriends, data.inviteFriends);
			SetStat(StatType.ReachHighestStage, data.reachHighestStage);
			SetStat(StatType.CollectRelic, data.collectRelic);
			SetStat(StatType.Tap, data.tap);
			SetStat(StatType.CollectGold, data.collectGold);
			SetStat(StatType.KillMonster, data.killMonster);
			SetStat(StatType.OwnArtifact, data.ownArtifact);
			SetStat(StatType.ReachHeroDPS, data.reachHeroDPS);
			SetStat(StatType.KillBoss, data.killBoss);
			SetStat(StatType.Prestige, data.prestige);
			SetStat(StatType.LostGoldFromPrestoge, data.lostGoldFromPrestige);
			SetStat(StatType.LevelUpHeroTimes, data.levelUpHeroTimes);
			SetStat(StatType.OpenChest, data.openChest);
			SetStat(StatType.GetFairyPresent, data.getFairyPresent);
			SetStat(StatType.UseJumpAttack, data.useJumpAttack);
			SetStat(StatType.GetCriticalHit, data.getCriticalHit);
			SetStat(StatType.FirstPlayTime, data.firstPlayTime);
			SetStat(StatType.PlayingDuration, data.playingDuration);
			SetStat(StatType.CurrentTotalHeroLevel, data.currentTotalHeroLevel);
			SetStat(StatType.CurrentTapChance, data.currentTapChance);
			SetStat(StatType.CurrentDPSMultiplier, data.currentDPSMultiplier);
			SetStat(StatType.CurrentCriticalHitMultiplier, data.currentCriticalHitMultiplier);
			SetStat(StatType.CurrentTotalGoldMultiplier, data.currentTotalGoldMultiplier);
			SetStat(StatType.LastPrestigeTime, data.lastPrestigeTime);
		}

		#endregion
	}
}
