// Stand-in for the Soomla store SDK: the store's catalogue.
using System.Collections.Generic;

namespace Soomla.Store
{
	/// <summary>
	/// The items of the store assets given to SoomlaStore.Initialize. An id names the first item
	/// registered with it (currencies, then goods, then packs).
	/// </summary>
	public static class StoreInfo
	{
		public static List<VirtualCurrencyPack> CurrencyPacks = new List<VirtualCurrencyPack>();

		private static Dictionary<string, VirtualItem> itemsById = new Dictionary<string, VirtualItem>();

		internal static void SetStoreAssets(IStoreAssets storeAssets)
		{
			CurrencyPacks = new List<VirtualCurrencyPack>(storeAssets.GetCurrencyPacks());

			itemsById = new Dictionary<string, VirtualItem>();
			List<VirtualItem> items = new List<VirtualItem>(storeAssets.GetCurrencies());
			items.AddRange(storeAssets.GetGoods());
			items.AddRange(CurrencyPacks);
			foreach (VirtualItem item in items)
			{
				if (!itemsById.ContainsKey(item.ItemId))
				{
					itemsById.Add(item.ItemId, item);
				}
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for an id the store does not hold.
		/// </summary>
		public static VirtualItem GetItemByItemId(string itemId)
		{
			return itemsById[itemId];
		}
	}
}
