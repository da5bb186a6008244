// Stand-in for the Soomla store SDK: buying with another virtual item (a currency).
namespace Soomla.Store
{
	/// <summary>
	/// Buys by taking Amount of the target item and giving one of the associated item.
	/// </summary>
	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId { get; private set; }
		public int Amount { get; private set; }

		public PurchaseWithVirtualItem(string targetItemId, int amount)
		{
			this.TargetItemId = targetItemId;
			this.Amount = amount;
		}

		/// <summary>
		/// Short of the price, nothing is taken or given.
		/// </summary>
		public override void Buy(string payload)
		{
			if (CanAfford())
			{
				StoreInfo.GetItemByItemId(TargetItemId).Take(Amount);
				AssociatedItem.Give(1);
			}
		}

		public bool CanAfford()
		{
			return StoreInfo.GetItemByItemId(TargetItemId).GetBalance() >= Amount;
		}
	}
}
