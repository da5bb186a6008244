// Stand-in for the Soomla store SDK: a pack of currency sold by the store.
namespace Soomla.Store
{
	/// <summary>
	/// A pack that gives CurrencyAmount of its currency each time it is given.
	/// </summary>
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount { get; private set; }
		public string CurrencyItemId { get; private set; }

		public VirtualCurrencyPack(string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType) : base(itemId, purchaseType)
		{
			this.CurrencyAmount = currencyAmount;
			this.CurrencyItemId = currencyItemId;
		}

		public override int Give(int amount)
		{
			return StoreInfo.GetItemByItemId(CurrencyItemId).Give(amount * CurrencyAmount);
		}
	}
}
