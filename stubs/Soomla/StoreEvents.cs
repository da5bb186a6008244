// Stand-in for the Soomla store SDK: the store's events.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	/// <summary>
	/// Events the store raises.
	/// </summary>
	public static class StoreEvents
	{
		public static event Action OnSoomlaStoreInitialized;
		public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;

		internal static void SoomlaStoreInitialized()
		{
			if (OnSoomlaStoreInitialized != null) OnSoomlaStoreInitialized();
		}

		internal static void MarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
		{
			if (OnMarketPurchase != null) OnMarketPurchase(pvi, payload, extra);
		}
	}
}
