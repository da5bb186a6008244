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
	}
}
