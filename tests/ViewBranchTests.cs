/*
 * Builds overlay views from their prefabs to reach branches a normal session seldom hits. These
 * are notice boards after a version change or with every page hidden, promotions filtered by hide
 * flags, and the key overlay when diamonds fall short. Open instantiates a view, initialises it
 * and waits one host step, so each view has run its start-up before the checks.
 */
using System.Linq;
using Alritix.AOM.Example;
using UnityEngine;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class ViewBranchTests
	{
		/// <summary>
		/// Appends the player name to the given prefs and runs the game for a second.
		/// </summary>
		static void Start(string prefs)
		{
			Game.Start(prefs + "s\tPLAYER_NAME\tAki\n");
			Game.Wait(1);
		}

		/// <summary>
		/// InitView gets a null argument and false. A view that destroys itself during the
		/// following step then converts to false as a Unity object.
		/// </summary>
		static T Open<T>(string view) where T : UIOverlayViewController
		{
			T v = ((GameObject)Object.Instantiate(Resources.Load("UI/Prefab/Overlay/" + view))).GetComponent<T>();
			v.InitView(null, false);
			Game.Wait(Host.Step);
			return v;
		}

		[Fact]
		public void ANewVersionShowsHiddenNoticesAgainAndABoardWithAllHiddenClosesAtOnce()
		{
			Start("s\tPREVIOUS_VERSION\t0.9\ni\tDONT_SHOW_NOTICE_1\t1\ni\tDONT_SHOW_NOTICE_3\t1\n");
			NoticeBoardViewController board = Open<NoticeBoardViewController>("NoticeMenuView");
			// With the saved version 0.9, both hide flags are deleted and page 1 shows again.
			Assert.Equal((true, false, false), (board.page[0].activeSelf, PlayerPrefs.HasKey("DONT_SHOW_NOTICE_1"), PlayerPrefs.HasKey("DONT_SHOW_NOTICE_3")));
			board.CloseView();
			for (int i = 1; i <= 3; i++)
			{
				PlayerPrefs.SetInt("DONT_SHOW_NOTICE_" + i, 1);
			}
			// With all three pages hidden, the board removes itself during the step, so the
			// returned object converts to false.
			Assert.False(Open<NoticeBoardViewController>("NoticeMenuView"));
		}

		[Fact]
		public void OnlyPromotionsNotHiddenAreShownAndPressingOneHidesIt()
		{
			Start("i\tDONT_SHOW_RATE_OUR_GAME\t1\ni\tDONT_SHOW_TWITTER_FOLLOWED\t1\n");
			PromotionViewContoller promo = Open<PromotionViewContoller>("PromotionMenuView");
			// Only the Facebook button is shown, because the rate and Twitter promotions are
			// hidden.
			Assert.Equal((false, true, false), (promo.btns[0].activeSelf, promo.btns[1].activeSelf, promo.btns[2].activeSelf));
			Assert.True(GameManager.instance.showingPromotionBoard);
			promo.PressPromotion();
			Game.Wait(Host.Step);
			// The press marks Facebook as liked and hidden and also hides the rate promotion.
			Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("FACEBOOK_LIKED"), PlayerPrefs.GetInt("DONT_SHOW_FACEBOOK_LIKED"), PlayerPrefs.GetInt("DONT_SHOW_RATE_OUR_GAME")));
			Assert.False(GameManager.instance.showingPromotionBoard);
			// Clearing these two flags lets the board open again with two promotions.
			PlayerPrefs.SetInt("DONT_SHOW_FACEBOOK_LIKED", 0);
			PlayerPrefs.SetInt("DONT_SHOW_TWITTER_FOLLOWED", 0);
			promo = Open<PromotionViewContoller>("PromotionMenuView");
			promo.dontShowToggle.isOn = true;
			promo.DontShowNotice();
			// The toggle hides one of the two, so the flags sum to 1.
			Assert.Equal(1, PlayerPrefs.GetInt("DONT_SHOW_FACEBOOK_LIKED") + PlayerPrefs.GetInt("DONT_SHOW_TWITTER_FOLLOWED"));
		}

		[Fact]
		public void TheKeyOverlaySendsAPlayerShortOfGemsToTheShop()
		{
			// 499 is one diamond short of the 500 the key costs in the key shop test.
			Start("s\tcurrency.currency_diamond.balance\t499\n");
			Host.Run("click", "galleryButton");
			Game.Wait(2);
			FieldGuideManager.Instance.OpenShopOverlay(AOMAssets.AnotherWorldKeyGIVG.ItemId);
			BuyItemOverlayController overlay = EngineHost.AllObjects().Select(o => o.GetComponent<BuyItemOverlayController>()).First(c => c != null);
			overlay.CostGems();
			Game.Wait(Host.Step);
			// No key is bought and no diamonds are spent.
			Assert.Equal((0, 499), (AOMAssets.AnotherWorldKeyGIVG.GetBalance(), AOMStoreInventory.GetDiamondBalance()));
			Assert.Contains("ShopMenu(Clone)", Game.Screen());
			// The overlay still exists after sending the player to the shop.
			Assert.True(overlay);
		}
	}
}
