using Soomla.Store;

namespace Alritix.AOM
{
	/// <summary>
	/// A game item bought with diamonds: the consumables and the area keys.
	/// </summary>
	public class GameItemVG : VirtualGood
	{
		public GameItemVG(string itemId, int price)
			: base(itemId, new PurchaseWithVirtualItem(AOMAssets.DIAMOND_CURRENCY_ITEM_ID, price))
		{
		}

		/// <summary>
		/// Price of one item in diamonds.
		/// </summary>
		public int Price
		{
			get { return ((PurchaseWithVirtualItem)PurchaseType).Amount; }
		}

		public bool CanAffordOne()
		{
			return ((PurchaseWithVirtualItem)PurchaseType).CanAfford();
		}

		/// <summary>
		/// Takes the price in diamonds and gives one item; short of diamonds nothing changes.
		/// </summary>
		public void BuyOne()
		{
			Buy(string.Empty);
			EventManager.DiamondBalanceUpdated();
		}
	}
}
