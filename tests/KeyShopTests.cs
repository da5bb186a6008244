/*
 * Opens the gallery at stage 12 and checks that a locked character button opens one shop overlay.
 * It then tries to buy a key twice. Billing answers the money payment unpaid. Diamonds pay for the
 * key and empty the balance.
 */
using Alritix.AOM.Example;
using UnityEngine;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class KeyShopTests
	{
		[Fact]
		public void KeyShopBillingAnswersUnpaidAndGemsBuyTheKey()
		{
			Game.Start("i\tPP_STAGE\t12\ni\tPP_WAVE\t3\ns\tPLAYER_NAME\tAki\n");
			Game.Wait(3);
			Host.Run("click", "galleryButton");
			Game.Wait(2);
			Host.Run("drag", "900", "900", "600", "900");
			Game.Wait(1);
			// A locked button refreshed again still opens one shop a click.
			for (int i = 10; i < 24; i++)
			{
				EventManager.CallGalleryCharacterButtonUpdate(i);
			}
			Host.Run("click", "btnKeyLock");
			Assert.Single(EngineHost.AllObjects(), o => o.name == "BuyItemOverlay(Clone)");
			Host.Run("click", "BuyItemOverlay", "CloseShop");
			Host.Run("click", "Boss_011", "OpenKeyShop", "key_another_world");
			Assert.Contains("BuyItemOverlay(Clone)/priceMoney: $2.99", Game.Screen());
			Host.Run("click", "BuyItemOverlay", "CostMoney");
			// Because billing answers unpaid, the money button grants no key.
			Assert.Equal(0, AOMAssets.AnotherWorldKeyGIVG.GetBalance());

			// 500 diamonds exactly covers the key's gem price here, since the balance ends at 0.
			AOMStoreInventory.GiveDiamond(500);
			Host.Run("click", "Boss_011", "OpenKeyShop", "key_another_world");
			Host.Run("click", "BuyItemOverlay", "CostGems");
			Game.Wait(1);
			Assert.Contains("MoetifactGachaResultMenuView(Clone)/mfName: Key of Another World", Game.Screen());
			// The overlay is gone once the purchase result view is showing.
			Assert.DoesNotContain("BuyItemOverlay", Game.Screen());
			Assert.Equal(1, AOMAssets.AnotherWorldKeyGIVG.GetBalance());
			Assert.Equal(0, AOMStoreInventory.GetDiamondBalance());
		}
	}
}
