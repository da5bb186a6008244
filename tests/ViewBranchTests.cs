using System.Linq;
using Alritix.AOM.Example;
using UnityEngine;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class ViewBranchTests
	{
		static void Start(string prefs)
		{
			Game.Start(prefs + "s\tPLAYER_NAME\tAki\n");
			Game.Wait(1);
		}

		static T Open<T>(string view) where T : UIOverlayViewController
		{
			T v = ((GameObject)Object.Instantiate(Resources.Load("UI/Prefab/Overlay/" + view))).GetComponent<T>();
			v.InitView(null, false);
			Game.Wait(Host.Step);
			return v;
		}

		[Fact]
		public void ANewVersionShowsHiddenNoticesAgainWhileTheSameVersionSkipsThemAndClosesPastTheLast()
		{
			Start("s\tPREVIOUS_VERSION\t0.9\ni\tDONT_SHOW_NOTICE_1\t1\ni\tDONT_SHOW_NOTICE_3\t1\n");
			NoticeBoardViewController board = Open<NoticeBoardViewController>("NoticeMenuView");
			Assert.True(board.page[0].activeSelf);
			Assert.Equal((false, false), (PlayerPrefs.HasKey("DONT_SHOW_NOTICE_1"), PlayerPrefs.HasKey("DONT_SHOW_NOTICE_3")));
			board.dontShowToggle[0].isOn = true;
			board.DontShowNotice(1);
			PlayerPrefs.SetInt("DONT_SHOW_NOTICE_3", 1);
			board.CloseView();
			board = Open<NoticeBoardViewController>("NoticeMenuView");
			Assert.Equal((false, true), (board.page[0].activeSelf, board.page[1].activeSelf));
			board.ChangeContent();
			Game.Wait(Host.Step);
			Assert.False(board);
			PlayerPrefs.SetInt("DONT_SHOW_NOTICE_2", 1);
			board = Open<NoticeBoardViewController>("NoticeMenuView");
			Assert.False(board);
		}

		[Fact]
		public void OnlyPromotionsNotHiddenAreShownAndPressingOnePaysAndHidesIt()
		{
			Start("i\tDONT_SHOW_RATE_OUR_GAME\t1\ni\tDONT_SHOW_TWITTER_FOLLOWED\t1\n");
			PromotionViewContoller promo = Open<PromotionViewContoller>("PromotionMenuView");
			Assert.Equal((false, true, false), (promo.btns[0].activeSelf, promo.btns[1].activeSelf, promo.btns[2].activeSelf));
			Assert.True(GameManager.instance.showingPromotionBoard);
			promo.PressPromotion();
			Game.Wait(Host.Step);
			Assert.Equal((25, 1, 1, 1), (AOMStoreInventory.GetDiamondBalance(), PlayerPrefs.GetInt("FACEBOOK_LIKED"), PlayerPrefs.GetInt("DONT_SHOW_FACEBOOK_LIKED"), PlayerPrefs.GetInt("DONT_SHOW_RATE_OUR_GAME")));
			Assert.False(GameManager.instance.showingPromotionBoard);
			PlayerPrefs.SetInt("DONT_SHOW_FACEBOOK_LIKED", 0);
			PlayerPrefs.SetInt("DONT_SHOW_TWITTER_FOLLOWED", 0);
			promo = Open<PromotionViewContoller>("PromotionMenuView");
			promo.dontShowToggle.isOn = true;
			promo.DontShowNotice();
			Assert.Equal(1, PlayerPrefs.GetInt("DONT_SHOW_FACEBOOK_LIKED") + PlayerPrefs.GetInt("DONT_SHOW_TWITTER_FOLLOWED"));
		}

		[Fact]
		public void TheKeyOverlaySendsAPlayerShortOfGemsToTheShopAndSellsTheKeyForEnoughGems()
		{
			Start("s\tcurrency.currency_diamond.balance\t499\n");
			Host.Run("click", "galleryButton");
			Game.Wait(2);
			FieldGuideManager.Instance.OpenShopOverlay(AOMAssets.AnotherWorldKeyGIVG.ItemId);
			BuyItemOverlayController overlay = EngineHost.AllObjects().Select(o => o.GetComponent<BuyItemOverlayController>()).First(c => c != null);
			overlay.CostGems();
			Game.Wait(Host.Step);
			Assert.Equal((0, 499), (AOMAssets.AnotherWorldKeyGIVG.GetBalance(), AOMStoreInventory.GetDiamondBalance()));
			Assert.Contains("ShopMenu(Clone)", Game.Screen());
			Assert.True(overlay);
			AOMStoreInventory.GiveDiamond(1);
			overlay.CostGems();
			Game.Wait(Host.Step);
			Assert.Equal((1, 0), (AOMAssets.AnotherWorldKeyGIVG.GetBalance(), AOMStoreInventory.GetDiamondBalance()));
			Assert.False(overlay);
		}
	}
}
