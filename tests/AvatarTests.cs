/*
 * Checks AvatarCore's tap and critical damage, prestige, and AvatarSkillCore cooldowns and
 * durations, each in a fresh game started from prefs. Skill last-use times go in as timestamp
 * strings relative to now, so cooldown remainders can be checked against elapsed seconds. One test
 * restarts the game to show a cooldown is read back from the saved prefs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class AvatarTests
	{
		static void Start(string prefs)
		{
			Game.Start(prefs + "s\tPLAYER_NAME\tAki\n");
			Game.Wait(1);
		}

		/// <summary>
		/// Builds a timestamp that many seconds before now, as a string in the form the last-use
		/// prefs keys hold.
		/// </summary>
		static string SecondsAgo(double seconds)
		{
			return (UnitConverter.ConvertToTimestamp(DateTime.Now) - seconds).ToString();
		}

		[Fact]
		public void TapDamageTakesEveryArtifactFactorAndCriticalHitsRollThreeToTenTimesIt()
		{
			Start("s\titem.avatar_level.balance\t10\ns\titem.AR029.balance\t1\ns\titem.AR017.balance\t1\ns\titem.AR004.balance\t5\n");
			AvatarCore ac = AvatarCore.Instance;
			// Base 10 × 1.05^10 ≈ 16.29 at level 10, times the artifact factors 2.9 and 1.1, gives
			// about 51.96, which rounds to 52.
			Assert.Equal(Math.Round(10 * Math.Pow(1.05, 10) * 2.9 * 1.1), ac.TapDamage);
			Assert.Equal(0.03, ac.CriticalChance, 9);
			// 300 rolls make both ends of the 3 to 10 range appear: with 52 tap damage, the
			// expected extremes are 52 × 1.1 × 3 = 171.6 → 172 and 52 × 1.1 × 10 = 572.
			double[] crits = Enumerable.Range(0, 300).Select(i => ac.CriticalDamage).ToArray();
			Assert.Equal((Math.Round(ac.TapDamage * 1.1 * 3, MidpointRounding.AwayFromZero), Math.Round(ac.TapDamage * 1.1 * 10)), (crits.Min(), crits.Max()));
		}

		[Fact]
		public void PrestigeBelowTheMinimumLevelChangesNothing()
		{
			// Level 599 is below the prestige minimum, so Prestige returns 0 and keeps level,
			// stage 120 and the 1000 gold.
			Start("s\titem.avatar_level.balance\t599\ni\tPP_STAGE\t120\n");
			AOMStoreInventory.GiveGold(1000);
			Assert.Equal(0, AvatarCore.Instance.Prestige());
			Assert.Equal((599, 120, 1000.0), (AOMAssets.AvatarLevelVG.GetBalance(), EnemyCore.Instance.Stage, AOMStoreInventory.GetGoldBalance()));
		}

		[Fact]
		public void ASkillCooldownIsCutByItsArtifactSurvivesARestartAndBlocksAnotherUse()
		{
			Start("s\titem.skill_war_cry.balance\t1\ns\titem.AR008.balance\t2\ns\titem.AR014.balance\t2\ns\tPP_AS_WC_LAST_USE\t" + SecondsAgo(1700) + "\n");
			AvatarSkillCore skills = AvatarSkillCore.Instance;
			// A cooldown of about 1620 s, minus the 1700 s elapsed, leaves about -80.
			Assert.InRange(skills.WarCryRemainCD(), -81f, -79f);
			// Once the cooldown has expired, the last-use key is reset to "0".
			Assert.Equal("0", PlayerPrefs.GetString("PP_AS_WC_LAST_USE"));
			Assert.True(skills.ActivateWarCry());
			// The first activation succeeds; a second one during the fresh cooldown is refused.
			Assert.False(skills.ActivateWarCry());
			Assert.InRange(skills.WarCryRemainDuration(), 32.5f, 33f);
			// After the restart the cooldown comes back from the saved prefs at about its full
			// 1620 s.
			Game.Restart();
			Assert.InRange(AvatarSkillCore.Instance.WarCryRemainCD(), 1619f, 1620f);
		}

		[Fact]
		public void AFairyCloneLastsHalfAndLeavesTheCooldownAloneWhileThePlayersCloneStartsIt()
		{
			Start("");
			AvatarSkillCore skills = AvatarSkillCore.Instance;
			// A fairy-triggered clone lasts 15 s, half of the player's 30 s, and starts no
			// cooldown.
			Assert.True(skills.ActivateShadowClone(true));
			Assert.InRange(skills.ShadowCloneRemainDuration(), 14.5f, 15f);
			Assert.Equal(0, skills.ShadowCloneRemainCD());
			AOMAssets.ShadowCloneASVG.Give(1);
			// Activated by the player, the clone lasts 30 s, starts the 600 s cooldown, and clears
			// the fairy flag.
			Assert.True(skills.ActivateShadowClone(false));
			Assert.False(skills.IsShadowCloneTriggerByFairy);
			Assert.InRange(skills.ShadowCloneRemainDuration(), 29.5f, 30f);
			Assert.InRange(skills.ShadowCloneRemainCD(), 599f, 600f);
		}

		[Fact]
		public void TheRefreshItemEndsCooldownsOnlyOfSkillsWhoseEffectIsOver()
		{
			// War Cry was used 100 s ago, so its effect is over but it is still cooling down;
			// Berserker Rage is activated next and is still in effect.
			Start("s\titem.skill_war_cry.balance\t1\ns\titem.skill_berserker_rage.balance\t1\ns\titem.item_skill_refresh.balance\t1\ns\tPP_AS_WC_LAST_USE\t" + SecondsAgo(100) + "\n");
			AvatarSkillCore skills = AvatarSkillCore.Instance;
			Assert.True(skills.ActivateBerserkerRage());
			GameItemCore.Instance.UseItem(AOMAssets.SkillRefreshGIVG.ItemId);
			Assert.Equal(0, AOMAssets.SkillRefreshGIVG.GetBalance());
			// Using the item ends War Cry's cooldown, while Berserker Rage, still running, keeps
			// its full 1800 s.
			Assert.Equal(0, skills.WarCryRemainCD());
			Assert.InRange(skills.BerserkerRageRemainCD(), 1799f, 1800f);
			Assert.True(skills.ActivateWarCry());
		}
	}
}
