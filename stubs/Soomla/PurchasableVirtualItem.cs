// Stand-in for the Soomla store SDK: an item that is bought in some way.
namespace Soomla.Store
{
	/// <summary>
	/// An item bought through its purchase type (the market or another virtual item).
	/// </summary>
	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType { get; private set; }

		protected PurchasableVirtualItem(string itemId, PurchaseType purchaseType) : base(itemId)
		{
			this.PurchaseType = purchaseType;
			purchaseType.AssociatedItem = this;
		}

		public void Buy(string payload)
		{
			PurchaseType.Buy(payload);
		}
	}
}
