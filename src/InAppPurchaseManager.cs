/*
 * Handles Soomla store purchase events for the whole session; the object survives scene loads.
 * Once the store reports initialisation, each market purchase is credited: a currency pack adds
 * its diamonds and turns off ads, and for a few pack ids it also grants one artifact. Each world
 * key item is granted only if not already owned, unlocked in the game or gallery scene, and shown
 * in a result popup. Each credited purchase is then reported to Unity Analytics with its market
 * price and currency code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
using UnityEngine.Analytics;

namespace Alritix.AOM
{
  public class InAppPurchaseManager : MonoBehaviour
  {
    public static InAppPurchaseManager instance;

    /// <summary>
    /// Purchases that arrive before OnSoomlaStoreInitialized fires are ignored entirely.
    /// </summary>
    private bool storeInitialized = false;

    void Awake()
    {
      instance = this;
      DontDestroyOnLoad(gameObject);

      StoreEvents.OnSoomlaStoreInitialized += onStoreInitialized;
      StoreEvents.OnMarketPurchase += onMarketPurchase;
    }

    void OnDestroy()
    {
      StoreEvents.OnSoomlaStoreInitialized -= onStoreInitialized;
      StoreEvents.OnMarketPurchase -= onMarketPurchase;
    }

    private void onStoreInitialized()
    {
      storeInitialized = true;
    }

    private void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
      bool isSingleProduct = false;
      if (storeInitialized)
      {
        // The extra dictionary must contain "orderId"; indexing a missing key throws a
        // KeyNotFoundException instead of skipping the purchase.
        if (pvi != null && extra["orderId"] != null)
        {
          isSingleProduct = true;
        }

        if (isSingleProduct)
        {
          bool isInAppPack = false;
          // Pack ids are built as "diamonds_" plus one of these numbers; only those four packs
          // also grant artifact AR030.
          int[] adsPackOrder = { 1200, 3100, 6500, 14000 };
          for (int i = 0; i < StoreInfo.CurrencyPacks.Count; i++)
          {
            if (StoreInfo.CurrencyPacks[i].ItemId == pvi.ItemId)
            {
              // Every matching currency pack adds its diamonds and sets ShouldNoADs, whether or
              // not it is one of the four listed packs.
              AOMStoreInventory.UpdateDiamondBalance(StoreInfo.CurrencyPacks[i].CurrencyAmount);
              for (int j = 0; j < adsPackOrder.Length; j++)
              {
                if (pvi.ItemId == "diamonds_" + adsPackOrder[j])
                {
                  ArtifactCore.Instance.BuySpecifyOne("AR030");
                  break;
                }
              }

              // Any currency pack purchase turns off ads.
              AdMobManager.instance.ShouldNoADs = true;
              isInAppPack = true;
              break;
            }
          }

          // A key is granted only when its balance is 0, so buying an owned key adds nothing here;
          // the transaction is still reported below.
          if (String.Equals(AOMAssets.AnotherWorldKeyGIVG.ItemId, pvi.ItemId) && AOMAssets.AnotherWorldKeyGIVG.GetBalance() == 0)
          {
            AOMAssets.AnotherWorldKeyGIVG.Give(1);

            // In the game scene the key unlocks in the enemy pool; if only the gallery scene is
            // present, gallery events fire instead.
            if (GameManager.instance != null)
            {
              GameManager.instance.enemyPool.KeyUnlock(AOMAssets.AnotherWorldKeyGIVG.ItemId);
            }
            else if (FieldGuideManager.Instance != null)
            {
              EventManager.CallGalleryUpdate(pvi.ItemId);
              EventManager.BuyKeyInGallery();
            }
            GameObject go_MoetifactGachaResultMenu = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/MoetifactGachaResultMenuView"));
            go_MoetifactGachaResultMenu.GetComponent<MoetifactGachaResultViewController>().SetMoetifactItemId(AOMAssets.AnotherWorldKeyGIVG.ItemId);
            go_MoetifactGachaResultMenu.GetComponent<MoetifactGachaResultViewController>().InitView(null, false);
            // Key purchases switch pricing to the product price lookup below.
            isInAppPack = false;
          }

          if (String.Equals(AOMAssets.SchoolKeyGIVG.ItemId, pvi.ItemId) && AOMAssets.SchoolKeyGIVG.GetBalance() == 0)
          {
            AOMAssets.SchoolKeyGIVG.Give(1);

            if (GameManager.instance != null)
            {
              GameManager.instance.enemyPool.KeyUnlock(AOMAssets.SchoolKeyGIVG.ItemId);
            }
            else if (FieldGuideManager.Instance != null)
            {
              EventManager.CallGalleryUpdate(pvi.ItemId);
              EventManager.BuyKeyInGallery();
            }
            GameObject go_MoetifactGachaResultMenu = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/MoetifactGachaResultMenuView"));
            go_MoetifactGachaResultMenu.GetComponent<MoetifactGachaResultViewController>().SetMoetifactItemId(AOMAssets.SchoolKeyGIVG.ItemId);
            go_MoetifactGachaResultMenu.GetComponent<MoetifactGachaResultViewController>().InitView(null, false);
            isInAppPack = false;
          }

          if (String.Equals(AOMAssets.ForestKeyGIVG.ItemId, pvi.ItemId) && AOMAssets.ForestKeyGIVG.GetBalance() == 0)
          {
            AOMAssets.ForestKeyGIVG.Give(1);

            if (GameManager.instance != null)
            {
              GameManager.instance.enemyPool.KeyUnlock(AOMAssets.ForestKeyGIVG.ItemId);
            }
            else if (FieldGuideManager.Instance != null)
            {
              EventManager.CallGalleryUpdate(pvi.ItemId);
              EventManager.BuyKeyInGallery();
            }
            GameObject go_MoetifactGachaResultMenu = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/MoetifactGachaResultMenuView"));
            go_MoetifactGachaResultMenu.GetComponent<MoetifactGachaResultViewController>().SetMoetifactItemId(AOMAssets.ForestKeyGIVG.ItemId);
            go_MoetifactGachaResultMenu.GetComponent<MoetifactGachaResultViewController>().InitView(null, false);
            isInAppPack = false;
          }

          if (String.Equals(AOMAssets.SummerKeyGIVG.ItemId, pvi.ItemId) && AOMAssets.SummerKeyGIVG.GetBalance() == 0)
          {
            AOMAssets.SummerKeyGIVG.Give(1);

            if (GameManager.instance != null)
            {
              GameManager.instance.enemyPool.KeyUnlock(AOMAssets.SummerKeyGIVG.ItemId);
            }
            else if (FieldGuideManager.Instance != null)
            {
              EventManager.CallGalleryUpdate(pvi.ItemId);
              EventManager.BuyKeyInGallery();
            }
            GameObject go_MoetifactGachaResultMenu = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/MoetifactGachaResultMenuView"));
            go_MoetifactGachaResultMenu.GetComponent<MoetifactGachaResultViewController>().SetMoetifactItemId(AOMAssets.SummerKeyGIVG.ItemId);
            go_MoetifactGachaResultMenu.GetComponent<MoetifactGachaResultViewController>().InitView(null, false);
            isInAppPack = false;
          }

          decimal price = new decimal(0);

          // The price is looked up from the currency pack table or the product table, depending on
          // the kind of item bought.
          if (isInAppPack)
          {
            price = Convert.ToDecimal(AOMAssets.CurrencyPackMarketPrice(pvi.ItemId));
          }
          else
          {
            price = Convert.ToDecimal(AOMAssets.ProductMarketPrice(pvi.ItemId));
          }

          // The cast requires a market purchase type; any other PurchaseType throws an
          // InvalidCastException.
          string currency = ((PurchaseWithMarket)pvi.PurchaseType).MarketItem.MarketCurrencyCode;

          Analytics.Transaction(pvi.ItemId, price, currency);
        }
      }
    }
  }
}
