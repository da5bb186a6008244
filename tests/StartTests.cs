/*
 * Compares two starts. A first launch opens at stage 1, wave 0, with the story intro. A player
 * with the tutorial completed instead gets the notice board and sees the saved diamond and relic
 * balances on the HUD.
 */
using Xunit;

namespace Alritix.AOM.Tests
{
	public class StartTests
	{
		[Fact]
		public void NewPlayerStartsAtStageOneWithTheStoryIntro()
		{
			Game.Start();
			Game.Wait(3);
			string screen = Game.Screen();
			Assert.Contains("currentStageText: 1", screen);
			Assert.Contains("currentWaveText: 0 / 10", screen);
			Assert.Contains("StoryIntroView(Clone)", screen);
		}

		[Fact]
		public void ReturningPlayerGetsTheNoticeBoardAndTheHudShowsTheSavedDiamondsAndRelics()
		{
			Game.Start("s\tPLAYER_NAME\tAki\ni\tPP_TUTORIAL_COMPLETED_7\t1\ns\tcurrency.currency_diamond.balance\t42\ns\tcurrency.currency_relic.balance\t9\n");
			Game.Wait(3);
			string screen = Game.Screen();
			Assert.Contains("NoticeDynamicMenuView(Clone)/contentText: ", screen);
			Assert.DoesNotContain("StoryIntroView(Clone)", screen);
			Assert.Contains("diamondBalance: 42", screen);
			Assert.Contains("relicBalance: 9", screen);
		}
	}
}
