/*
 * Activates avatar skills in a running game and checks their effects. Heavenly strike clears an
 * enemy and is refused while it cools down. A shadow clone taps the next enemy down, and berserker
 * rage scales the strike's damage. A fairy's clone keeps running after the cooldown beneath it has
 * run out.
 */
using System;
using System.Threading;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class SkillTests
	{
		[Fact]
		public void HeavenlyStrikeKillsThenCoolsDownAndShadowCloneTapsTheNextEnemyDown()
		{
			Game.Start("s\tPLAYER_NAME\tAki\ns\titem.skill_heavenly_strike.balance\t1\ns\titem.skill_shadow_clone.balance\t1\n");
			Game.Wait(3);
			AvatarSkillCore.Instance.ActivateHeavenlyStrike();
			Game.Wait(1);
			Assert.Contains("currentWaveText: 1 / 10", Game.Screen());
			// A second activation during the cooldown returns false.
			Assert.False(AvatarSkillCore.Instance.ActivateHeavenlyStrike());
			// Passing false starts the player's own clone; the last test passes true for a
			// fairy's.
			AvatarSkillCore.Instance.ActivateShadowClone(false);
			Game.Wait(6);
			Assert.Contains("currentWaveText: 2 / 10", Game.Screen());
		}

		[Fact]
		public void BerserkerRageRaisesTheStrikeByOnePlusItsIncrease()
		{
			Game.Start("s\tPLAYER_NAME\tAki\ns\titem.skill_heavenly_strike.balance\t1\ns\titem.skill_berserker_rage.balance\t1\n");
			Game.Wait(1);
			// Dividing by tap damage keeps the check on the strike's share alone. Berserker rage
			// must multiply that share by 1.7, which is one plus an increase of 0.7.
			double strikePerTap = AvatarCore.Instance.HeavenlyStrikeDamage / AvatarCore.Instance.TapDamage;
			AvatarSkillCore.Instance.ActivateBerserkerRage();
			// Nine decimal places leave room for floating point rounding.
			Assert.Equal(strikePerTap * 1.7, AvatarCore.Instance.HeavenlyStrikeDamage / AvatarCore.Instance.TapDamage, 9);
		}

		[Fact]
		public void AFairyCloneOutlastsTheCooldownThatRunsOutUnderIt()
		{
			Game.Start("s\tPLAYER_NAME\tAki\ns\titem.skill_shadow_clone.balance\t1\n");
			Game.Wait(1);
			AvatarSkillCore skills = AvatarSkillCore.Instance;
			// The player's clone of ten minutes ago has a second of cooldown left when the fairy's starts.
			skills.ShadowCloneLastUse = UnitConverter.ConvertToTimestamp(DateTime.Now) - skills.ShadowCloneCooldown() + 1;
			skills.ActivateShadowClone(true);
			// Thread.Sleep waits in real time because the last use above is taken from
			// DateTime.Now, so 1.5 s passes the one second left.
			Thread.Sleep(1500);
			Assert.True(skills.ShadowCloneRemainCD() <= 0);
			Assert.True(skills.ShadowCloneRemainDuration() > 0);
		}
	}
}
