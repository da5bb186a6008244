/*
 * Builds the fixed table of achievements, one AchievementVG per StatType. Each entry pairs an id
 * with five ascending goal values, and AchievementVG.NextGoal picks among them using the
 * achievement's balance.
 */
using System.Collections.Generic;

namespace Alritix.AOM
{
	/// <summary>
	/// The achievements, one per counted stat, each with its rising goals. A save lists their
	/// balances in this order.
	/// </summary>
	public static class AchievementAssets
	{
		/// <summary>
		/// Each balance is an index into its goals array. For example, ACH01 at balance 2 has
		/// NextGoal goals[2] = 100, and at balance 5 every goal is reached, so NextGoal is
		/// double.MaxValue. Because saved balances follow this list's order, inserting or
		/// reordering entries would change which achievement a saved balance lands on.
		/// </summary>
		public static readonly List<AchievementVG> Achievements = new List<AchievementVG>
		{
			new AchievementVG("ACH01", StatType.ReachHighestStage, new double[] { 10, 50, 100, 250, 500 }),
			new AchievementVG("ACH02", StatType.KillMonster, new double[] { 100, 1000, 10000, 100000, 1000000 }),
			new AchievementVG("ACH03", StatType.KillBoss, new double[] { 10, 100, 500, 2000, 10000 }),
			new AchievementVG("ACH04", StatType.Tap, new double[] { 1000, 10000, 100000, 1000000, 10000000 }),
			new AchievementVG("ACH05", StatType.CollectGold, new double[] { 1e4, 1e8, 1e12, 1e16, 1e20 }),
			new AchievementVG("ACH06", StatType.CollectRelic, new double[] { 10, 100, 1000, 5000, 20000 }),
			new AchievementVG("ACH07", StatType.OwnArtifact, new double[] { 1, 5, 10, 20, 32 }),
			new AchievementVG("ACH08", StatType.ReachHeroDPS, new double[] { 1e3, 1e6, 1e9, 1e12, 1e15 }),
			new AchievementVG("ACH09", StatType.Prestige, new double[] { 1, 5, 10, 25, 50 }),
			new AchievementVG("ACH10", StatType.LevelUpHeroTimes, new double[] { 100, 1000, 5000, 20000, 100000 }),
			new AchievementVG("ACH11", StatType.OpenChest, new double[] { 10, 50, 200, 1000, 5000 }),
			new AchievementVG("ACH12", StatType.GetFairyPresent, new double[] { 10, 50, 200, 1000, 5000 }),
			new AchievementVG("ACH13", StatType.UseJumpAttack, new double[] { 10, 50, 200, 1000, 5000 }),
			new AchievementVG("ACH14", StatType.GetCriticalHit, new double[] { 100, 1000, 10000, 100000, 1000000 }),
			new AchievementVG("ACH15", StatType.InviteFriends, new double[] { 1, 5, 10, 25, 50 }),
		};
	}
}
