/*
 * Derives the player's tap damage, next-level tap damage, critical chance and critical damage from
 * several inputs: avatar level, hero effect totals, artifact effects, the current enemy type and
 * two toggleable active skills. It also performs prestige. Values are cached in fields and
 * recomputed only when a subscribed EventManager event or a skill toggle signals a relevant
 * change. Recalculation cascades: base damage feeds tap damage, tap damage always ends by
 * refreshing critical damage, and critical chance is computed separately. On first construction
 * the singleton also clamps stored levels to their maximums.
 */
using Soomla.Store;

namespace Alritix.AOM
{
	using System;

	public class AvatarCore
	{
		private static AvatarCore instance;
		private double tapDamage;
		private double criticalChance;
		private double criticalDamage;
		private double baseDamage;
		private double tapNextLVDamage;
		private double baseNextLVDamage;
		private bool berserkerRageEnabled = false, criticalStrikeASEnabled = false;

        /// <summary>
        /// Critical chance before any bonus is 1%.
        /// </summary>
        public static readonly double BASE_CRITICAL_CHANCE = 0.01;

        #region Singleton

        public static AvatarCore Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new AvatarCore();
				}

				return instance;
			}
		}

		#endregion

		public bool BerserkerRageEnabled
		{
			get
			{
				return this.berserkerRageEnabled;
			}
			set
			{
				this.berserkerRageEnabled = value;
				// Recomputes tap damage at once, so toggling the skill updates the cached values
				// without waiting for an event.
				this.RecalTapDamage();
			}
		}

		public bool CriticalStrikeASEnabled
		{
			get
			{
				return this.criticalStrikeASEnabled;
			}
			set
			{
				this.criticalStrikeASEnabled = value;
				// Recomputes critical chance at once, so toggling the skill takes effect
				// immediately.
				this.RecalCriticalChance();
			}
		}

        public double BaseDamage
        {
            get
            {
                return this.baseDamage;
            }
        }

		public double TapDamage
		{
			get
			{
				return this.tapDamage;
			}
		}

		public double TapNextLVDamage
		{
			get
			{
				return this.tapNextLVDamage;
			}
		}

		public double CriticalChance
		{
			get
			{
				return this.criticalChance;
			}
		}

		public double CriticalDamage
		{
			get
			{
                // Each read multiplies the cached value by a fresh random integer from 3 to 10
                // (the upper bound 11 is exclusive) and rounds it, so two reads can differ. A
                // cached 40 with a roll of 7 gives 280.
                return Math.Round(this.criticalDamage * UnityEngine.Random.Range(3, 11), MidpointRounding.AwayFromZero);
			}
		}

		public double HeavenlyStrikeDamage
		{
			get
			{
				// Built on the cached TapDamage and scaled by the heavenly strike skill's effect
				// value.
				double damage = this.TapDamage * AOMAssets.HeavenlyStrikeASVG.EffectValue;
				// Berserker rage multiplies the strike by one plus its increase only while the time
				// since its last use is under its duration; otherwise the factor is 1.0.
				double berserkerRageInc = UnitConverter.ConvertToTimestamp(DateTime.Now) - AvatarSkillCore.Instance.BerserkerRageLastUse < AOMAssets.BerserkerRageASVG.Duration ? 1 + DamageFormulas.ActiveSkillBerserkerRageIncreaseForSkillLevel(AOMAssets.BerserkerRageASVG.GetBalance()) : 1.0;
				return damage * berserkerRageInc;
			}
		}

		private int prestigeMinLevel;
		public int PrestigeMinLevel
		{
			get
			{
				return this.prestigeMinLevel;
			}
		}

		#region Constructor

		/// <summary>
		/// Sets the prestige threshold to avatar level 600 and clamps the avatar level and every
		/// active skill level down to their MaxLevel before subscribing to events.
		/// </summary>
		private AvatarCore()
		{
			prestigeMinLevel = 600;

			//fix avatar level over reset
			if (AOMAssets.AvatarLevelVG.GetBalance() > AOMAssets.AvatarLevelVG.MaxLevel)
			{
				AOMAssets.AvatarLevelVG.ResetBalance(AOMAssets.AvatarLevelVG.MaxLevel);
			}

			for (int i = 0; i < AOMAssets.AvatarActiveSkillVGs.Count; i++)
			{
				//fix active skill level over reset
				if (AOMAssets.AvatarActiveSkillVGs[i].GetBalance() > AOMAssets.AvatarActiveSkillVGs[i].MaxLevel)
				{
					AOMAssets.AvatarActiveSkillVGs[i].ResetBalance(AOMAssets.AvatarActiveSkillVGs[i].MaxLevel, false);
				}
			}

			EventManager.OnLevelUpVGBalanceChange += this.OnLevelChanged;
			EventManager.OnArtifactVGBalanceChange += this.OnArtifactVGBalanceChange;
			EventManager.OnHeroSkillBuffTotalChange += this.OnHeroSkillBuffTotalChange;
			EventManager.OnEnemyTypeChange += this.OnEnemyTypeChange;
		}

		#endregion

		/// <summary>
		/// Only three artifacts affect the avatar directly: Artifact004 changes critical chance,
		/// Artifact017 critical damage and Artifact029 tap damage.
		/// </summary>
		private void OnArtifactVGBalanceChange(ArtifactVG avg, int balance)
		{
			if (avg.ItemId.Equals(ArtifactAssets.Artifact004.ItemId))
			{
				this.RecalCriticalChance();
			}
			else if (avg.ItemId.Equals(ArtifactAssets.Artifact017.ItemId))
			{
				this.RecalCriticalDamage();
			}
			else if (avg.ItemId.Equals(ArtifactAssets.Artifact029.ItemId))
			{
				this.RecalTapDamage();
			}
		}

		private void OnHeroSkillBuffTotalChange(EffectType t, double newVal)
		{
			// Effect types not listed here don't change any avatar value.
			switch (t)
			{
				case EffectType.AllDamage:
				case EffectType.TapDamage:
				case EffectType.TotalDPSTapDamage:
				case EffectType.BossDamage:
					this.RecalTapDamage();
					break;
				case EffectType.CriticalChance:
					this.RecalCriticalChance();
					break;
				case EffectType.CriticalDamage:
					this.RecalCriticalDamage();
					break;
			}
		}

		private void OnEnemyTypeChange(EnemyType t)
		{
			this.RecalTapDamage();
		}

		private void OnLevelChanged(LevelUpVG good, int balance)
		{
			if (good.ItemId.Equals(AOMAssets.AvatarLevelVG.ItemId))
			{
				this.RecalBaseDamage();
			}
			else if (berserkerRageEnabled && good.ItemId.Equals(AOMAssets.BerserkerRageASVG.ItemId))
			{
				this.RecalTapDamage();
			}
			else if (criticalStrikeASEnabled && good.ItemId.Equals(AOMAssets.CriticalStrikeASVG.ItemId))
			{
				this.RecalCriticalChance();
			}
		}

		public void RecalAll()
		{
			// Base damage recalculation cascades into tap and critical damage, so these two calls
			// refresh every cached value.
			this.RecalCriticalChance();
			this.RecalBaseDamage();
		}

		private void RecalBaseDamage()
		{
			int avatarLevel = AOMAssets.AvatarLevelVG.GetBalance();
			this.baseDamage = DamageFormulas.AvatarBaseDamageForLevel(avatarLevel);
			// Next-level base damage feeds TapNextLVDamage, the tap damage after one more avatar
			// level.
			this.baseNextLVDamage = DamageFormulas.AvatarBaseDamageForLevel(avatarLevel + 1);
			this.RecalTapDamage();
		}

		public System.Collections.Generic.IList<int> RelicForPrestige()
		{
			// Uses the same formula as Prestige, but only as a preview; nothing is changed.
			return Formulas.PrestigeRelic(HeroCore.Instance.TotalAliveHeroLevel, EnemyCore.Instance.Stage, ArtifactAssets.Artifact022.EffectValue);

		}

		public int Prestige()
		{
			int relicGiven = 0;
			// Below the threshold nothing resets and 0 is returned.
			if (AOMAssets.AvatarLevelVG.GetBalance() >= prestigeMinLevel)
			{
				System.Collections.Generic.IList<int> relics = Formulas.PrestigeRelic(HeroCore.Instance.TotalAliveHeroLevel, EnemyCore.Instance.Stage, ArtifactAssets.Artifact022.EffectValue);
				// Adds the two relic amounts and doubles the sum when every hero is alive, so 30
				// and 20 give 50, or 100.
				relicGiven = (relics[0] + relics[1]) * (HeroCore.Instance.AllHeroAlive ? 2 : 1);
				// The Prestige event fires before any reset, and PrestigeComplete fires after all
				// resets and recalculations.
				EventManager.Prestige();
				AOMAssets.AvatarLevelVG.ResetBalance(1, false);
				if (AOMAssets.AvatarActiveSkillVGs != null)
				{
					for (int i = 0; i < AOMAssets.AvatarActiveSkillVGs.Count; i++)
					{
						AOMAssets.AvatarActiveSkillVGs[i].ResetBalance(0, false);
					}
				}

				AOMStoreInventory.ResetGold(0);
				this.RecalAll();

				AvatarSkillCore.Instance.RefreshSkill(true);

				EventManager.PrestigeComplete();
				GamePlayStatManager.Instance.Prestige();
			}

			return relicGiven;
		}

		private void RecalCriticalChance()
		{
			double critChance;
			double chance = 0;
			// A missing effect leaves the buff at 0, which is how TryGetValue reports an absent
			// key.
			HeroCore.Instance.EffectValue.TryGetValue(EffectType.CriticalChance, out chance);
            // For example, 0.01 base plus 0.02 from heroes plus 0.05 from Artifact004 gives 0.08.
            critChance = BASE_CRITICAL_CHANCE + chance + ArtifactAssets.Artifact004.EffectValue;
            if (this.CriticalStrikeASEnabled)
            {
                critChance += AOMAssets.CriticalStrikeASVG.EffectValue;
            }
			this.criticalChance = critChance;
		}

		private void RecalTapDamage()
		{
			HeroCore he = HeroCore.Instance;
			double heroAllDamageBuff, unitTapDamageBuff, bossDamageBuff, totalDPSPercentBuff;
			he.EffectValue.TryGetValue(EffectType.AllDamage, out heroAllDamageBuff);
			he.EffectValue.TryGetValue(EffectType.TapDamage, out unitTapDamageBuff);
			he.EffectValue.TryGetValue(EffectType.BossDamage, out bossDamageBuff);
            he.EffectValue.TryGetValue(EffectType.TotalDPSTapDamage, out totalDPSPercentBuff);

            // With base 10, hero all-damage 0.5, no DPS buff, tap buff 0.2, artifact total 1.0 and
            // Artifact029 at 0: 10 × 1.5 = 15, then × 1.2 = 18, then × 2 = 36.
            this.tapDamage = (baseDamage * (1 + heroAllDamageBuff) + totalDPSPercentBuff) * (1 + unitTapDamageBuff) * (1 + ArtifactCore.Instance.AllDamageBuffTotal) * (1 + ArtifactAssets.Artifact029.EffectValue);
			this.tapNextLVDamage = (baseNextLVDamage * (1 + heroAllDamageBuff) + totalDPSPercentBuff) * (1 + unitTapDamageBuff) * (1 + ArtifactCore.Instance.AllDamageBuffTotal) * (1 + ArtifactAssets.Artifact029.EffectValue);
			// The boss bonus applies only against big or mini bosses. OnEnemyTypeChange reruns
			// this method, so the bonus follows the current enemy. A 0.1 boss buff turns 36 into
			// 39.6.
			if (EnemyCore.Instance.CurrentEnemyType == EnemyType.BigBoss || EnemyCore.Instance.CurrentEnemyType == EnemyType.MiniBoss)
			{
				this.tapDamage *= 1 + bossDamageBuff;
				this.tapNextLVDamage *= 1 + bossDamageBuff;
			}

			if (berserkerRageEnabled)
			{
				this.tapDamage *= 1 + DamageFormulas.ActiveSkillBerserkerRageIncreaseForSkillLevel(AOMAssets.BerserkerRageASVG.GetBalance());
				this.tapNextLVDamage *= 1 + DamageFormulas.ActiveSkillBerserkerRageIncreaseForSkillLevel(AOMAssets.BerserkerRageASVG.GetBalance());
			}

			// Rounds half away from zero, so 39.6 becomes 40 and 2.5 becomes 3.
			this.tapDamage = System.Math.Round(this.tapDamage, MidpointRounding.AwayFromZero);
			this.tapNextLVDamage = Math.Round(this.tapNextLVDamage, MidpointRounding.AwayFromZero);

			// Critical damage is based on the new tap damage, so it has to be refreshed after tap
			// damage.
			this.RecalCriticalDamage();
		}

		private void RecalCriticalDamage()
		{
			double critDamageBuff = 0;
			HeroCore.Instance.EffectValue.TryGetValue(EffectType.CriticalDamage, out critDamageBuff);
			// With tap damage 36, hero buff 0.5 and Artifact017 at 0.5, the result is 36 × 2 = 72.
			this.criticalDamage = TapDamage * (1 + critDamageBuff + ArtifactAssets.Artifact017.EffectValue);
		}
	}
}
