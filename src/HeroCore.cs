using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// Singleton for the heroes as a team: which are alive, when the dead ones revive, the summed
	/// effects of the living heroes' unlocked skills, their total DPS and level. The revive times
	/// are saved in PlayerPrefs; a hero is alive while it has none.
	/// </summary>
	public class HeroCore
	{
		public const string PP_HERO_REVIVE_TIME = "PP_HERO_REVIVE_TIME";

		/// <summary>
		/// A hero killed on stage s revives s minutes later.
		/// </summary>
		private const int REVIVE_SECONDS_PER_STAGE = 60;

		private static HeroCore instance;

		private Dictionary<EffectType, double> effectValue = new Dictionary<EffectType, double>();
		private List<bool> heroAlive = new List<bool>();
		private Dictionary<int, DateTime> heroReviveTime = new Dictionary<int, DateTime>();
		private double totalHeroDPS;
		private int totalAliveHeroLevel;

		#region Singleton

		public static HeroCore Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new HeroCore();
				}

				return instance;
			}
		}

		#endregion

		#region Constructor

		private HeroCore()
		{
			EventManager.OnHeroLevelUp += this.OnHeroChange;
			EventManager.OnHeroUnlockSkill += this.OnHeroChange;
			EventManager.OnArtifactAllDamageBuffTotalChange += this.OnArtifactAllDamageBuffTotalChange;
			EventManager.OnPrestige += new PrestigeHandler(this.ResetHeroes);

			LoadReviveTime();
		}

		#endregion

		#region Property

		/// <summary>
		/// Summed effect of the living heroes' unlocked skills per type, a fraction (0.1 is 10%).
		/// TotalDPSTapDamage holds the damage itself: its share of the total hero DPS.
		/// </summary>
		public IDictionary<EffectType, double> EffectValue
		{
			get { return effectValue; }
		}

		/// <summary>
		/// DPS of the living heroes with their skills and the all-damage artifacts, raised by War
		/// Cry while it runs.
		/// </summary>
		public double TotalHeroDPS
		{
			get
			{
				if (AvatarSkillCore.Instance.WarCryRemainDuration() > 0)
				{
					return totalHeroDPS * (1 + AOMAssets.WarCryASVG.EffectValue);
				}
				return totalHeroDPS;
			}
		}

		public int TotalAliveHeroLevel
		{
			get { return totalAliveHeroLevel; }
		}

		/// <summary>
		/// True while no hero is dead.
		/// </summary>
		public bool AllHeroAlive
		{
			get { return heroReviveTime.Count == 0; }
		}

		/// <summary>
		/// Per hero, in the order of HeroAssets.Heroes.
		/// </summary>
		public IList<bool> HeroAlive
		{
			get { return heroAlive; }
		}

		/// <summary>
		/// When each dead hero (by index) revives, filled afresh from PlayerPrefs on each read.
		/// </summary>
		public IDictionary<int, DateTime> HeroReviveTime
		{
			get
			{
				LoadReviveTime();
				return heroReviveTime;
			}
		}

		/// <summary>
		/// The revive times as saved in PlayerPrefs ("index:time;" per dead hero).
		/// </summary>
		public string PP_HeroReviveTime
		{
			get { return PlayerPrefs.GetString(PP_HERO_REVIVE_TIME, string.Empty); }
		}

		#endregion

		#region Logic

		public void RecalAll()
		{
			LoadReviveTime();
			RecalHeroes();
		}

		/// <summary>
		/// A random living hero with a level dies, and revives after a time that grows with the
		/// stage. Nothing happens when no such hero is alive.
		/// </summary>
		public void KillHero(int stage)
		{
			LoadReviveTime();
			List<int> candidates = new List<int>();
			for (int i = 0; i < HeroAssets.Heroes.Count; i++)
			{
				if (heroAlive[i] && HeroAssets.Heroes[i].GetBalance() > 0)
				{
					candidates.Add(i);
				}
			}

			if (candidates.Count > 0)
			{
				int idx = candidates[UnityEngine.Random.Range(0, candidates.Count)];
				DateTime reviveTime = DateTime.Now.AddSeconds(stage * REVIVE_SECONDS_PER_STAGE);
				heroReviveTime[idx] = reviveTime;
				SaveReviveTime();
				RecalHeroes();
				EventManager.HeroDead(idx, reviveTime);
			}
		}

		/// <summary>
		/// Revives a dead hero, paying cost diamonds (0 when its time has come). Returns false,
		/// changing nothing, when the hero is alive or the diamonds are short.
		/// </summary>
		public bool ReviveHero(int idx, int cost)
		{
			LoadReviveTime();
			if (heroAlive[idx] || AOMStoreInventory.GetDiamondBalance() < cost)
			{
				return false;
			}

			if (cost > 0)
			{
				AOMStoreInventory.TakeDiamond(cost);
			}

			heroReviveTime.Remove(idx);
			SaveReviveTime();
			RecalHeroes();
			EventManager.HeroRevive(idx);
			return true;
		}

		/// <summary>
		/// Takes the revive times of the cloud save; RecalAll applies them.
		/// </summary>
		public void SyncCloudHeroAliveState()
		{
			SaveData data = CloudDataManager.singleton.CurrentSaveData;
			if (data.heroReviveTimeList != null && data.heroReviveTimeList.Count > 0)
			{
				heroReviveTime = new Dictionary<int, DateTime>(data.heroReviveTimeList);
				SaveReviveTime();
			}
			else if (data.pp_ReviveTime != null)
			{
				PlayerPrefs.SetString(PP_HERO_REVIVE_TIME, data.pp_ReviveTime);
			}
			LoadReviveTime();
		}

		private void OnHeroChange(string heroId, int level)
		{
			RecalHeroes();
		}

		private void OnHeroChange(string heroId, string skillId)
		{
			RecalHeroes();
		}

		private void OnArtifactAllDamageBuffTotalChange(double total)
		{
			RecalHeroes();
		}

		/// <summary>
		/// Prestige takes every hero back to level 0 without skills, all alive.
		/// </summary>
		private void ResetHeroes()
		{
			foreach (CharacterLevelVG hero in HeroAssets.Heroes)
			{
				hero.ResetBalance(0, false);
				foreach (HeroPassiveSkillVG skill in HeroAssets.HeroSkillsByHeroId[hero.ItemId])
				{
					skill.ResetBalance(0, false);
				}
			}

			heroReviveTime.Clear();
			SaveReviveTime();
			RecalAll();
		}

		#endregion

		#region Recalculation

		private void LoadReviveTime()
		{
			heroReviveTime.Clear();
			foreach (string entry in PP_HeroReviveTime.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] pair = entry.Split(':');
				heroReviveTime[int.Parse(pair[0])] = DateTime.FromBinary(long.Parse(pair[1]));
			}

			heroAlive.Clear();
			for (int i = 0; i < HeroAssets.Heroes.Count; i++)
			{
				heroAlive.Add(!heroReviveTime.ContainsKey(i));
			}
		}

		private void SaveReviveTime()
		{
			string saved = string.Empty;
			foreach (KeyValuePair<int, DateTime> pair in heroReviveTime)
			{
				saved += pair.Key + ":" + pair.Value.ToBinary() + ";";
			}
			PlayerPrefs.SetString(PP_HERO_REVIVE_TIME, saved);
			LoadReviveTime();
		}

		/// <summary>
		/// Sums the skills, then the DPS (which the all-damage skills raise), then the tap damage
		/// share of that DPS, and raises OnHeroSkillBuffTotalChange for each total that changed.
		/// </summary>
		private void RecalHeroes()
		{
			Dictionary<EffectType, double> sum = new Dictionary<EffectType, double>();
			foreach (EffectType t in Enum.GetValues(typeof(EffectType)))
			{
				sum[t] = 0;
			}

			double baseDPS = 0;
			int aliveLevel = 0;
			for (int i = 0; i < HeroAssets.Heroes.Count; i++)
			{
				CharacterLevelVG hero = HeroAssets.Heroes[i];
				int lv = hero.GetBalance();
				if (lv <= 0 || !heroAlive[i])
				{
					continue;
				}

				double selfDPS = 0;
				foreach (HeroPassiveSkillVG skill in HeroAssets.HeroSkillsByHeroId[hero.ItemId])
				{
					if (skill.GetBalance() > 0)
					{
						sum[skill.EffectType] += skill.EffectValue;
						if (skill.EffectType == EffectType.HeroDPS)
						{
							selfDPS += skill.EffectValue;
						}
					}
				}

				// The id is the hero's number, as "HE3" is 3.
				baseDPS += DamageFormulas.HeroBaseDPS(i + 1, lv, hero.baseCost) * (1 + selfDPS);
				aliveLevel += lv;
			}

			this.totalHeroDPS = baseDPS * (1 + sum[EffectType.AllDamage]) * (1 + ArtifactCore.Instance.AllDamageBuffTotal);
			this.totalAliveHeroLevel = aliveLevel;
			// Example: skills worth 0.02 with a total DPS of 1000 add 20 to each tap.
			sum[EffectType.TotalDPSTapDamage] *= this.totalHeroDPS;

			Dictionary<EffectType, double> old = effectValue;
			effectValue = sum;
			foreach (KeyValuePair<EffectType, double> pair in sum)
			{
				double oldValue;
				old.TryGetValue(pair.Key, out oldValue);
				if (oldValue != pair.Value)
				{
					EventManager.HeroSkillBuffTotalChange(pair.Key, pair.Value);
				}
			}

			GamePlayStatManager.Instance.RecalCurrentStats();
		}

		#endregion
	}
}
