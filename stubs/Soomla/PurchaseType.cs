// Stand-in for the Soomla store SDK: the way an item is bought.
namespace Soomla.Store
{
	/// <summary>
	/// Buys its associated item.
	/// </summary>
	public abstract class PurchaseType
	{
		public PurchasableVirtualItem AssociatedItem { get; set; }

		public abstract void Buy(string payload);
	}
}
