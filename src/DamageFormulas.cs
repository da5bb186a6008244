using UnityEngine;
using System;


namespace Alritix.AOM
{
    public class DamageFormulas
	{
		/// <summary>
		/// The avatar base damage.
		/// 
		/// Increase at a rate of 1.05^lvl [W/lvl]
		/// </summary>
		public static double AvatarBaseDamageForLevel(int lv)
		{
			// Level times 1.05 to the power of level. Level 10 gives 10 * 1.6289 = 16.29.
			return lv * Math.Pow(1.05, lv);
		}

		/// <summary>
		/// The avatar shadow clones hits.
		/// 
		/// increased from 7/sec to 10/sec
		/// </summary>
		public static int ActiveSkillShadowCloneTapsPerSecondForSkillLevel(int skillLV)
		{
			// Goes up by 3 per skill level: level 1 gives 7 and level 2 gives 10.
			return 3 * (skillLV - 1) + 7;
		}

		/// <summary>
		/// The avatar warcry damage.
		/// 
		/// increased from +150% to +400%
		/// </summary>
		public static double ActiveSkillWarCryIncreaseForSkillLevel(int skillLV)
		{
			// A fraction, so level 1 gives 1.5 and level 6 gives 4.0.
			double increase = 50 * (skillLV-1) + 150;
			return increase / 100.0;
		}

		/// <summary>
		/// The avatar berserker damage.
		/// 
		/// Increase from +70% to +220%
		/// </summary>
		public static double ActiveSkillBerserkerRageIncreaseForSkillLevel(int skillLV)
		{
			double increase = 30 * (skillLV-1) + 70;
			return increase / 100.0;
		}

		/// <summary>
		/// The avatar midas extra gold increase in overall gold
		///
		/// Increased from +15% to +45%
		/// </summary>
		public static double ActiveSkillHandOfMidasForSkillLevel(int skillLV)
		{
			double increase = 5 * (skillLV-1) + 15;
			return increase / 100.0;
		}

	    public static double BuffCriticalChance()
		{
			return 0;
		}

		/// <summary>
		/// The hero's base DPS.
		/// 
		/// Cost is incremented 7.5% with each level
		/// Damage go down by 1.9% * ID where ID is wrong for some reason
		/// </summary>
		public static double HeroBaseDPS(int heroId, int lv, double baseCost)
		{
			// The first three factors are the base cost at this level times a geometric sum over
			// levels. The power on heroId is only capped at 15 for the base of the reduction, not
			// for the exponent.
			return	baseCost * Math.Pow(1.075, lv-1) * (Math.Pow(1.075, lv) - 1) / 0.075 * (Math.Pow(0.904, lv-1)*Math.Pow((1-0.019*Math.Min(heroId,15)),heroId)) * 0.1;
		}

    }
}
