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
			Assert.False(AvatarSkillCore.Instance.ActivateHeavenlyStrike());
			AvatarSkillCore.Instance.ActivateShadowClone(false);
			Game.Wait(6);
			Assert.Contains("currentWaveText: 2 / 10", Game.Screen());
		}
	}
}
