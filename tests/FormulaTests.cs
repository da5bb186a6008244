/*
 * Checks the pure formulas in Formulas and DamageFormulas against values built by hand from the
 * expected curves. NormalHp rebuilds a normal enemy's HP so the boss multipliers, artifact cuts
 * and gold factors can be compared against it.
 */
using System;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class FormulaTests
	{
		/// <summary>
		/// 18.5 × 1.57 per stage up to stage 150, then 1.17 per stage beyond it.
		/// </summary>
		static double NormalHp(int stage)
		{
			return 18.5 * Math.Pow(1.57, Math.Min(stage, 150)) * Math.Pow(1.17, Math.Max(stage - 150, 0));
		}

		[Fact]
		public void BossHpMultiplierCyclesFromTwoToTenAndTheArtifactTakesItsShareOff()
		{
			// Boss waves multiply normal HP: stage 6 by 2, stage 7 by 4, stage 10 by 10.
			Assert.Equal(Math.Floor(NormalHp(6) * 2), Formulas.EnemyHPForWave(6, 10, 10, false));
			Assert.Equal(Math.Floor(NormalHp(7) * 4), Formulas.EnemyHPForWave(7, 10, 10, false));
			Assert.Equal(Math.Floor(NormalHp(10) * 10), Formulas.EnemyHPForWave(10, 10, 10, false));
			// A 0.2 artifact share takes 20% off boss HP, ×0.8; on normal wave 3 it has no effect,
			// and stage 151 is stage 150's HP times 1.17.
			Assert.Equal(Math.Floor(NormalHp(7) * 4 * 0.8), Formulas.EnemyHPForWave(7, 10, 10, false, 0.2));
			Assert.Equal(Math.Floor(NormalHp(151)), Formulas.EnemyHPForWave(151, 3, 10, false, 0.2));
			Assert.Equal(Math.Floor(NormalHp(150) * 1.17), Formulas.EnemyHPForWave(151, 3, 10, false));
		}

		[Fact]
		public void GoldBonusAddsToOneAndOnlyNormalEnemiesAndChestsRollTheTenfoldDrop()
		{
			double basic = Formulas.EnemyBasicGold(7);
			Assert.Equal(1, Formulas.EnemyBasicGold(1));
			// Past stage 1's 1 gold, stage 200 pays the ceiling of NormalHp(200) × (0.02 + 0.00045
			// × 150), a factor of 0.0875.
			Assert.Equal(Math.Ceiling(NormalHp(200) * (0.02 + 0.00045 * 150)), Formulas.EnemyBasicGold(200));
			// Bonuses 0.1 and 0.2 add to one, giving ×1.3.
			Assert.Equal(basic * 1.3, Formulas.EnemyGoldDropForLevel(7, EnemyType.Normal, 0.1, 0.2), 9);
			// With the tenfold drop certain, a MiniBoss still pays only its 4× base, a normal
			// enemy pays 10×, and a chest pays 10 × 10.
			Assert.Equal(basic * 4, Formulas.EnemyGoldDropForLevel(7, EnemyType.MiniBoss, af10XGold: 1));
			Assert.Equal(basic * 10, Formulas.EnemyGoldDropForLevel(7, EnemyType.Normal, af10XGold: 1));
			Assert.Equal(basic * 10 * 10, Formulas.EnemyGoldDropForLevel(7, EnemyType.TreasureChest, af10XGold: 1));
		}

		[Fact]
		public void PrestigeRelicsComeFromEachThousandHeroLevelsAndStagesPastSeventyFive()
		{
			// The two counts are for hero levels and stages: 2500 levels give 2, stage 75 gives 0,
			// 999 and 89 give nothing, stage 90 gives 1, and a 0.5 bonus turns 2500 and 120 into 3
			// and 9.
			Assert.Equal(new[] { 2, 0 }, Formulas.PrestigeRelic(2500, 75));
			Assert.Equal(new[] { 0, 0 }, Formulas.PrestigeRelic(999, 89));
			Assert.Equal(new[] { 0, 1 }, Formulas.PrestigeRelic(0, 90));
			Assert.Equal(new[] { 3, 9 }, Formulas.PrestigeRelic(2500, 120, 0.5));
		}

		[Fact]
		public void UpgradeCostsRoundHalvesUp()
		{
			Assert.Equal(6, Formulas.GoldToUpgradeArtifactForLevel(1, 2, 1.5));
			Assert.Equal(3, Formulas.GoldToUpgradeCharacterToLevel(1, 5, 0.5));
		}

		[Fact]
		public void SkillFormulasStartAtTheirFirstLevelValuesAndHeroIdCapsOnlyTheReductionBase()
		{
			// Level 10's 16.29 is the 10 × 1.05^10 base that the tap-damage test uses.
			Assert.Equal(16.29, DamageFormulas.AvatarBaseDamageForLevel(10), 2);
			Assert.Equal(new[] { 7, 10 }, new[] { DamageFormulas.ActiveSkillShadowCloneTapsPerSecondForSkillLevel(1), DamageFormulas.ActiveSkillShadowCloneTapsPerSecondForSkillLevel(2) });
			Assert.Equal(4.0, DamageFormulas.ActiveSkillWarCryIncreaseForSkillLevel(6), 6);
			Assert.Equal(2.2, DamageFormulas.ActiveSkillBerserkerRageIncreaseForSkillLevel(6), 6);
			Assert.Equal(0.45, DamageFormulas.ActiveSkillHandOfMidasForSkillLevel(7), 6);
			// Hero id 20 is expected to use 15 as the reduction base: 100 × (1 − 0.019 × 15)^20 ×
			// 0.1.
			Assert.Equal(100 * Math.Pow(1 - 0.019 * 15, 20) * 0.1, DamageFormulas.HeroBaseDPS(20, 1, 100), 9);
		}
	}
}
