// Stand-in for the Soomla store SDK: buying with money through the platform's billing.
using System.Collections.Generic;

namespace Soomla.Store
{
	/// <summary>
	/// Buys through the billing service. No billing service is here: it answers unpaid, so nothing
	/// is bought, unless SoomlaStore.BillingAnswersPaid is set (only tests do that).
	/// </summary>
	public class PurchaseWithMarket : PurchaseType
	{
		private static int orderCount;

		public MarketItem MarketItem { get; private set; }

		public PurchaseWithMarket(string productId, double price)
		{
			this.MarketItem = new MarketItem(price);
		}

		/// <summary>
		/// A paid answer raises OnMarketPurchase with the order id in the extra data, and then gives
		/// the item.
		/// </summary>
		public override void Buy(string payload)
		{
			if (SoomlaStore.BillingAnswersPaid)
			{
				orderCount++;
				Dictionary<string, string> extra = new Dictionary<string, string>
				{
					{ "orderId", "order." + orderCount },
				};
				StoreEvents.MarketPurchase(AssociatedItem, payload, extra);
				AssociatedItem.Give(1);
			}
		}
	}
}
