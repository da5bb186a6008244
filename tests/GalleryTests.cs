/*
 * Plays the gallery screens by drags and clicks: page swipes and a locked boss label, the tutorial
 * receiver on a refreshed button, rubbing a killed boss to spend credits for a point level, and
 * the way back to battle with its diamond reward.
 */
using Alritix.AOM.Example;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class GalleryTests
	{
		[Fact]
		public void GallerySwipesItsPagesAndRubbingAKilledBossSpendsCreditsForALevelReward()
		{
			Game.Start("s\tPLAYER_NAME\tAki\ni\tPP_GALLERY_GIRL_STATUS_001\t2\n");
			Game.Wait(3);
			Host.Run("click", "galleryButton");
			Game.Wait(2);
			// Dragging left from x 900 to 600 moves to page 2; the drag back returns to page 1.
			Host.Run("drag", "900", "900", "600", "900");
			Game.Wait(1);
			Assert.Contains("field_page_2/characterContainer/characterLayoutGrid/Boss_010/thmName: Unlocks at stage 50", Game.Screen());
			Host.Run("drag", "600", "900", "900", "900");
			Game.Wait(1);
			// The gallery tutorial is not done: a refreshed button keeps its one receiver.
			EventManager.CallGalleryCharacterButtonUpdate(0);
			Assert.Single(UnityEngine.GameObject.Find("Boss_001").GetComponents<TutorialReceiver>());
			Host.Run("click", "Boss_001", "SelectCharacter");
			Game.Wait(2);
			// Eight back-and-forth rubs on the killed boss raise the point level to 2 and leave 2
			// of 5 credits.
			for (int i = 0; i < 8; i++)
			{
				Host.Run("drag", "300", "900", "800", "1100");
				Host.Run("drag", "800", "1100", "300", "900");
			}
			string screen = Game.Screen();
			Assert.Contains("CharacterView(Clone)/pointLevel_Text: 2", screen);
			Assert.Contains("CharacterView(Clone)/touchCredit_Text: 2/5", screen);
			Host.Run("click", "CharacterView", "LoadPagePanel", "FieldGuideView");
			Game.Wait(1);
			Host.Run("click", "FieldGuideView", "BackToBattleScene");
			Game.Wait(3);
			Assert.Contains("GameManager/HUD/currentStageText: 1", Game.Screen());
			// The 10 diamonds are the level reward from rubbing.
			Assert.Equal(10, AOMStoreInventory.GetDiamondBalance());
		}
	}
}
