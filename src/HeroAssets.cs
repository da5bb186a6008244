using System;
using System.Collections.Generic;

namespace Alritix.AOM
{
	/// <summary>
	/// The heroes HE1 to HE10, in the order of the main scene's hero slots, and each hero's four
	/// passive skills (HE1_S1 ... HE1_S4). A hero's first level costs five times the previous
	/// hero's.
	/// </summary>
	public static class HeroAssets
	{
		#region Constants
		private const int HERO_COUNT = 10;
		private const int SKILLS_PER_HERO = 4;
		private const double FIRST_HERO_BASE_COST = 50;
		private const double BASE_COST_GROWTH = 5;
		#endregion

		#region Skill effects
		/// <summary>
		/// Skill j of hero i raises SKILL_EFFECT_TYPES[(i + j) % 9] by the value beside it.
		/// </summary>
		private static readonly EffectType[] SKILL_EFFECT_TYPES =
		{
			EffectType.HeroDPS, EffectType.AllDamage, EffectType.TapDamage, EffectType.TotalDPSTapDamage,
			EffectType.BossDamage, EffectType.CriticalChance, EffectType.CriticalDamage,
			EffectType.GoldDropAmount, EffectType.TreasureChestGoldDropAmount,
		};
		private static readonly double[] SKILL_EFFECT_VALUES = { 0.5, 0.1, 0.1, 0.01, 0.1, 0.01, 0.1, 0.05, 0.2 };
		#endregion

		public static readonly List<CharacterLevelVG> Heroes = new List<CharacterLevelVG>();
		public static readonly Dictionary<string, List<HeroPassiveSkillVG>> HeroSkillsByHeroId = new Dictionary<string, List<HeroPassiveSkillVG>>();

		static HeroAssets()
		{
			for (int i = 0; i < HERO_COUNT; i++)
			{
				string heroId = "HE" + (i + 1);
				Heroes.Add(new CharacterLevelVG(heroId, FIRST_HERO_BASE_COST * Math.Pow(BASE_COST_GROWTH, i)));

				List<HeroPassiveSkillVG> skills = new List<HeroPassiveSkillVG>();
				for (int j = 0; j < SKILLS_PER_HERO; j++)
				{
					int t = (i + j) % SKILL_EFFECT_TYPES.Length;
					skills.Add(new HeroPassiveSkillVG(heroId + "_S" + (j + 1), heroId, SKILL_EFFECT_TYPES[t], SKILL_EFFECT_VALUES[t]));
				}
				HeroSkillsByHeroId.Add(heroId, skills);
			}
		}
	}
}
