/*
 * Buys store items with billing set to answer paid and checks what each purchase grants. The
 * switch is a static flag, so each test turns it off in finally. That way a failed assertion
 * cannot leave later tests with billing answering paid.
 */
using Soomla.Store;
using UnityEngine;
using Alritix.AOM.Example;
using Xunit;

namespace Alritix.AOM.Tests
{
	public class PurchaseTests
	{
		/// <summary>
		/// Starts a save holding only a player name and gives it a second to come up.
		/// </summary>
		static void Start()
		{
			Game.Start("s\tPLAYER_NAME\tAki\n");
			Game.Wait(1);
		}

		[Fact]
		public void APaidPackGivesItsDiamondsAndEndsAdsAndOnlyTheListedPacksAddTheirArtifact()
		{
			Start();
			SoomlaStore.BillingAnswersPaid = true;
			try
			{
				StoreInventory.BuyItem("diamonds_500");
				// The 500 pack adds no Artifact030 but turns ads off.
				Assert.Equal((500, 0, true), (AOMStoreInventory.GetDiamondBalance(), ArtifactAssets.Artifact030.GetBalance(), AdMobManager.instance.ShouldNoADs));
				StoreInventory.BuyItem("diamonds_1200");
				// 500 plus 1200 gives 1700 diamonds, and this pack also adds 5 of Artifact030.
				Assert.Equal((1700, 5), (AOMStoreInventory.GetDiamondBalance(), ArtifactAssets.Artifact030.GetBalance()));
			}
			finally
			{
				SoomlaStore.BillingAnswersPaid = false;
			}
		}

		[Fact]
		public void APaidKeyUnlocksItsBossesOnceAndShowsTheKey()
		{
			Start();
			SoomlaStore.BillingAnswersPaid = true;
			try
			{
				StoreInventory.BuyItem(AOMAssets.AnotherWorldKeyGIVG.ItemId);
				Game.Wait(0.5f);
				// The key raises the max stage to 2100 and puts Boss_013 into the boss pool.
				Assert.Equal((1, 2100), (AOMAssets.AnotherWorldKeyGIVG.GetBalance(), EnemyCore.Instance.MaxStage));
				Assert.Contains(GameManager.instance.enemyPool.bosses, b => b.bossId == "Boss_013");
				Assert.Contains("MoetifactGachaResultMenuView(Clone)", Game.Screen());
				StoreInventory.BuyItem(AOMAssets.AnotherWorldKeyGIVG.ItemId);
				// A second purchase changes neither value, so the key is granted once.
				Assert.Equal((1, 2100), (AOMAssets.AnotherWorldKeyGIVG.GetBalance(), EnemyCore.Instance.MaxStage));
			}
			finally
			{
				SoomlaStore.BillingAnswersPaid = false;
			}
		}

		[Fact]
		public void APurchaseArrivingBeforeTheStoreIsInitialisedGivesNothing()
		{
			Start();
			// The manager is destroyed and replaced after a step, so the new one runs before the
			// store is initialised with the assets again.
			Object.Destroy(InAppPurchaseManager.instance.gameObject);
			Game.Wait(Host.Step);
			new GameObject("InAppPurchaseManager").AddComponent<InAppPurchaseManager>();
			SoomlaStore.BillingAnswersPaid = true;
			try
			{
				StoreInventory.BuyItem("diamonds_500");
				// Nothing is granted until Initialize is called with the asset list.
				Assert.Equal(0, AOMStoreInventory.GetDiamondBalance());
				SoomlaStore.Initialize(new AOMAssets());
				StoreInventory.BuyItem("diamonds_500");
				Assert.Equal(500, AOMStoreInventory.GetDiamondBalance());
			}
			finally
			{
				SoomlaStore.BillingAnswersPaid = false;
			}
		}
	}
}
