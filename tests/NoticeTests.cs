/*
 * Checks the notice boards a returning player sees. The player pages from the dynamic board to the
 * fixed one, and a page hidden there stays hidden after a restart. After 900 s, which is fifteen
 * minutes, a promotion appears and pays diamonds.
 */
using Alritix.AOM.Example;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class NoticeTests
	{
		/// <summary>
		/// These prefs describe a player at stage 12 with the tutorial completed, for whom the
		/// notice boards open at start.
		/// </summary>
		const string Returning = "i\tPP_STAGE\t12\ni\tPP_WAVE\t3\ns\tPLAYER_NAME\tAki\ni\tPP_TUTORIAL_COMPLETED_7\t1\n";

		/// <summary>
		/// Pages past the dynamic board to the fixed one.
		/// </summary>
		static string FixedBoard()
		{
			Game.Wait(3);
			// \S needs at least one visible character, so an empty content text fails this check.
			Assert.Matches(@"NoticeDynamicMenuView\(Clone\)/contentText: \S", Game.Screen());
			Host.Run("click", "NoticeDynamicMenuView", "ButtonPress");
			Host.Run("click", "NoticeDynamicMenuView", "ButtonPress");
			return Game.Screen();
		}

		[Fact]
		public void NoticeBoardsPageHideOnRequestAndThePromotionPaysDiamonds()
		{
			// With the Facebook and Twitter promotions hidden, the rate button pressed at the end
			// is left on the promotion board.
			Game.Start(Returning + "i\tDONT_SHOW_FACEBOOK_LIKED\t1\ni\tDONT_SHOW_TWITTER_FOLLOWED\t1\n");
			Assert.Contains("NoticeMenuView(Clone)/page_1/title", FixedBoard());
			Host.Run("click", "dontShowToggle_1", "DontShowNotice", "1");
			for (int i = 0; i < 3; i++)
			{
				Host.Run("click", "NoticeMenuView", "ChangeContent");
			}
			Assert.DoesNotContain("NoticeMenuView", Game.Screen());

			Game.Restart();
			string screen = FixedBoard();
			Assert.Contains("NoticeMenuView(Clone)/page_2/title", screen);
			// Page 1 is still missing after the restart, so hiding it was saved.
			Assert.DoesNotContain("page_1", screen);

			Game.Wait(900);
			Assert.Contains("PromotionMenuView(Clone)/title", Game.Screen());
			Host.Run("click", "rateButton");
			Assert.Equal(25, AOMStoreInventory.GetDiamondBalance());
		}
	}
}
