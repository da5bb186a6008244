using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Alritix.AOM
{
    public class Formulas
    {
		/// <summary>
		/// Calculates the type of enemy you'll be fighting based on the stage you're on
		/// </summary>
		/// /// <returns>The enemy type.</returns>
		/// <param name="stage">Stage.</param>
		/// <param name="wave">Wave.</param>
		public static EnemyType EnemyTypeForStage(int stage, int wave, int targetWave, bool isInfinillyLoop) {
			EnemyType type = EnemyType.Normal;

			// the last enemy of the wave the type becomes a boss
			if (wave == targetWave && !isInfinillyLoop) {
				// bigboss
				if(stage % 5 == 0) {
					type = EnemyType.BigBoss;
				}
				else {
					type = EnemyType.MiniBoss;
				}
			}

			return type;
		}

		/// <summary>
		/// Calculates the enemy HP for the stage & wave
		/// </summary>
		public static double EnemyHPForWave(int stage, int wave, int targetWave, bool isInfinillyLoop, double afBoosHpEffect = 0 )
		{
			double baseHP = 0;
			
			EnemyType enemyType = EnemyTypeForStage(stage, wave, targetWave, isInfinillyLoop);
			
			baseHP = NormalEnemyHPForStage(stage);
			if(enemyType == EnemyType.MiniBoss || enemyType == EnemyType.BigBoss) {
				// The multiplier cycles 2, 4, 6, 8, 10 across stages 1 to 5, 6 to 10, and so on.
				// Stage 7 doubles by 4.
				baseHP *= ((stage-1) % 5 + 1) * 2;		//this is the new boss formula to make them noticably harder
				// An effect of 0.2 takes 20% off the boss HP; an effect of 1 or more leaves zero
				// or negative HP.
				baseHP *= (1 - afBoosHpEffect);
			}
			
			return Math.Floor(baseHP);
		}



		/// <summary>
		/// Calculates the normal enemy (not boss) HP on the stage
		/// </summary>
		/// <returns>The normal enemy HP for stage.</returns>
		/// <param name="stage">Stage.</param>
		static double NormalEnemyHPForStage(int stage)
		{
			// new formula to make it a bit more interesting (faster)
			return 18.5 * Math.Pow(1.57, Math.Min(stage, 150)) * Math.Pow(1.17, Math.Max((stage - 150), 0));
		}



		/// <summary>
		/// Gets the gold amount the enemy drops based on the stage
		/// </summary>
		/// <returns>The basic gold amount.</returns>
		/// <param name="stage">Stage.</param>
		public static double EnemyBasicGold(int stage)
		{
			// base cost on the enemy hp
			double basecost = NormalEnemyHPForStage(stage);
			// The gold rate is 0.02 plus 0.00045 per stage, capped at 150. Stage 1 gives ceil(29.0
			// * 0.02045) = 1.
			return Math.Ceiling(basecost * (0.02 + .00045 * Math.Min(stage, 150)));
		}



		/// <summary>
		/// Calculates the gold amount for the enemy type
		/// 
		/// Decreased to 0.04% at stage 150
		/// +50% gold from Lucky Coins upgrade +50% gold from Proficiency
		/// </summary>
		/// <returns>The gold drop for level.</returns>
		public static double EnemyGoldDropForLevel(int stage, EnemyType type, double heroSkillGoldDrop = 0, double afAllGoldDrop = 0, double afOnGameGoldDrop = 0
			, double afBossGoldDrop = 0, double afMosterGoldDrop = 0, double af10XGold = 0, double heroSkillTreasureChestGoldDrop = 0, double afTreasureChestGoldDrop = 0)
		{
			double baseGold = EnemyBasicGold(stage);
			double prob10XGold = 1;
			if(type == EnemyType.Normal)
				baseGold *= (1 + afMosterGoldDrop);
			if(type == EnemyType.MiniBoss || type == EnemyType.BigBoss) {
				baseGold *= ((stage-1) % 5 + 1) * 2 * (1 + afBossGoldDrop);		//this is the new boss formula to make them noticably harder
			}
			else if(type == EnemyType.TreasureChest){
				baseGold *= 10 * (1 + heroSkillTreasureChestGoldDrop) * (1 + afTreasureChestGoldDrop);
			}
			if(type == EnemyType.Normal || type == EnemyType.TreasureChest) {
				// Only normal enemies and treasure chests can roll the 10x drop; af10XGold works
				// as a probability from 0 to 1.
				if( UnityEngine.Random.Range(0f, 1f) <= af10XGold ) {
					prob10XGold = 10;
				}
			}	
			// The combined gold bonus is added to one, so a total of 0.3 gives 1.3 times the gold.
			return baseGold * (heroSkillGoldDrop + afAllGoldDrop + 1) * (1 + afOnGameGoldDrop) * prob10XGold;
		}



		/// <summary>
		/// Calculates the gold earned from the offline time
		/// </summary>
		/// <returns>The gold earned while offline.</returns>
		public static double OfflineGoldDrop(double offlineSec, int stage, double heroSkillGoldDrop = 0, double afAllGoldDrop = 0)
		{
			double enemyHp = NormalEnemyHPForStage(stage);
			// Offline time is capped at 6 hours, minus 20 seconds. The kill rate is capped at one
			// per second, so a full 6 hours gives at most 21580 kills. Less than 20 seconds
			// offline gives none.
			return Math.Floor(Math.Floor(Math.Min(1, HeroCore.Instance.TotalHeroDPS / enemyHp) * Math.Max(0, Math.Min(60*60*6, offlineSec) - 20)) * EnemyBasicGold(stage)
				* (1 + heroSkillGoldDrop + afAllGoldDrop));
		}



		/// <summary>
		/// Calculates the gold to upgrade a character to the particular level
		/// 
		/// Cost increase 7.5% every level (not 15%)
		/// 50% of cost is removed for Lucky Coins upgrade
		/// </summary>
		public static double GoldToUpgradeCharacterToLevel(int lv, double baseCost, double afReduceUpgradeCost = 0)
		{
			double result = baseCost * Math.Pow(1.075, lv - 1);
			// Rounds halves away from zero, so 2.5 becomes 3.
			return Math.Round (result * (1 - afReduceUpgradeCost), MidpointRounding.AwayFromZero);
		}



		/// <summary>
		/// Gets the gold to upgrade avatar 
		/// </summary>
		public static double GoldToUpgradeAvatarActiveSkillForLevel(int lv, double baseCost, double multiplier, double afReduceUpgradeCost = 0)
		{
			double result = baseCost * Math.Pow(multiplier, lv)  * (1 - afReduceUpgradeCost);
			return Math.Round(result, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Gets the gold to upgrade artifact
		/// </summary>
		/// <returns>The gold to upgrade artifact for level.</returns>
		public static int GoldToUpgradeArtifactForLevel(int lv, double vectorX, double vectorY) 
		{
			// vectorX times (level + 1) to the power of vectorY. With 2, 1 and 1.5 that gives
			// round(2 * 2.828) = 6.
			return (int) Math.Round(vectorX * Math.Pow(lv + 1, vectorY), MidpointRounding.AwayFromZero);
		}



		/// <summary>
		/// Calculates the relics earned on prestige from the total hero level and the stage
		/// </summary>
		public static IList<int> PrestigeRelic(int totalHeroLevel, int stage, double afBonus = 0)
        {
			// One relic per 1000 total hero levels, scaled by the bonus; 2500 levels give 2.
			var heroBonus = Math.Floor(Math.Floor(totalHeroLevel/1000.0) * (1 + afBonus));
			// relic bonus is equal to Floor((stage-75)/15) * (Floor((stage-75)/15)+1) / 2
			var levelBonus = Math.Floor(Math.Floor((Math.Max(75, stage) - 75) / 15.0) * (Math.Floor((Math.Max(75, stage) - 75) / 15.0) + 1) / 2 * (1 + afBonus));
			return new List<int>(){(int)heroBonus, (int)levelBonus};
		}

    }
}
