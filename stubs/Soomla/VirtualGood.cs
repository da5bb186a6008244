// Stand-in for the Soomla store SDK: a good sold by the store.
namespace Soomla.Store
{
	/// <summary>
	/// A good with a balance, bought through its purchase type.
	/// </summary>
	public class VirtualGood : PurchasableVirtualItem
	{
		public VirtualGood(string itemId, PurchaseType purchaseType) : base(itemId, purchaseType)
		{
		}
	}
}
