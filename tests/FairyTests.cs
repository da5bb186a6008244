/*
 * Waits in real game steps for the fairy and taps its treasure box, checking the gold present. One
 * test uses a doom item on the max-stage boss to reach the end of the world; the other starts a
 * new player with no prefs and expects at least one fairy present after the story intro.
 */
using Alritix.AOM.Example;
using UnityEngine;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class FairyTests
	{
		[Fact]
		public void TappedFairyGivesAPresentAndTheMaxStageBossEndsTheWorld()
		{
			Game.Start("i\tPP_STAGE\t2000\ni\tPP_WAVE\t10\ns\tPLAYER_NAME\tAki\ni\tPP_TUTORIAL_COMPLETED_2\t1\n");
			EngineHost.Seed(1);
			// Steps up to 300 seconds until the seeded fairy's treasure button shows.
			for (int s = 0; s < 300 && !GameManager.instance.fairyTreasureBoxBtn.gameObject.activeSelf; s++)
			{
				Game.Wait(1);
			}
			Host.Run("tap", "fairyTreasureBoxBtn");
			Game.Wait(3);
			// The present is ten times the basic gold of stage 2000.
			Assert.Equal(Formulas.EnemyBasicGold(2000) * 10, AOMStoreInventory.GetGoldBalance());

			Host.Run("click", "bossFightButton");
			// The doom item is given and used during the stage-2000 boss fight; the end-of-world
			// overlay follows, the stage stays 2000, and the flag is saved.
			Host.Run("click", "item_doom", "Give", "1");
			Host.Run("click", "GameItemCore", "UseItem", "item_doom");
			Game.Wait(5);
			Assert.Contains("EndOfWorldOverlayView(Clone)/title", Game.Screen());
			Assert.Contains("currentStageText: 2000", Game.Screen());
			Assert.Equal(1, PlayerPrefs.GetInt("Arrived_EndOfWorld"));
		}

		[Fact]
		public void ANewPlayerMeetsTheFairyOnceTheStoryIntroCloses()
		{
			Game.Start();
			EngineHost.Seed(1);
			Game.Wait(3);
			Host.Run("click", "StoryIntroView", "CloseView");
			// For 200 seconds, any fairy that shows is tapped, so a present gets counted in the
			// stats.
			for (int s = 0; s < 200; s++)
			{
				Game.Wait(1);
				if (GameManager.instance.fairyTreasureBoxBtn.gameObject.activeSelf)
				{
					Host.Run("tap", "fairyTreasureBoxBtn");
				}
			}
			Assert.True(GamePlayStatManager.Instance.Stat[StatType.GetFairyPresent] > 0);
		}
	}
}
