/*
 * Starts at stage 120 with 600 avatar levels, some gold and a war cry skill, and checks that the
 * prestige view offers 12 relics. Confirming must reset the stage, gold, avatar level and skill,
 * and pay the relics.
 */
using Alritix.AOM.Example;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class PrestigeTests
	{
		[Fact]
		public void PrestigeViewShowsTheRelicsThenConfirmResetsTheRunAndPaysThem()
		{
			Game.Start("i\tPP_STAGE\t120\ni\tPP_WAVE\t3\ns\tPLAYER_NAME\tAki\ns\titem.avatar_level.balance\t600\ns\titem.skill_war_cry.balance\t1\ns\taom.gold.balance\t5000\n");
			Game.Wait(3);
			// War cry is started first so the reset has a cooldown to clear.
			Host.Run("click", "AvatarSkillCore", "ActivateWarCry");
			Host.Run("click", "PrestigeMenuView", "InitView");
			Assert.Contains("PrestigeMenuView(Clone)/totalRelics: 12", Game.Screen());
			Host.Run("click", "confirmBtn");
			Game.Wait(8);
			string screen = Game.Screen();
			Assert.Contains("currentStageText: 1", screen);
			Assert.Contains("goldText: 0", screen);
			Assert.Contains("relicBalance: 12", screen);
			// The avatar level returns to 1, not 0, while the skill is removed and its remaining
			// cooldown is zero.
			Assert.Equal((1, 0, 0f), (AOMAssets.AvatarLevelVG.GetBalance(), AOMAssets.WarCryASVG.GetBalance(), AvatarSkillCore.Instance.WarCryRemainCD()));
		}
	}
}
