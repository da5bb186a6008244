// Stand-in for the Soomla store SDK: buying items by id.
namespace Soomla.Store
{
	/// <summary>
	/// Buys store items by id.
	/// </summary>
	public static class StoreInventory
	{
		/// <summary>
		/// Buys the item through its purchase type; a market item is bought only if billing answers
		/// paid.
		/// </summary>
		public static void BuyItem(string itemId)
		{
			((PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId)).Buy(string.Empty);
		}
	}
}
