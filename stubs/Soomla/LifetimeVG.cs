// Stand-in for the Soomla store SDK: a good bought once and kept for good.
namespace Soomla.Store
{
	/// <summary>
	/// A good owned at most once. It keeps its balance under its own key, apart from goods with the
	/// same id.
	/// </summary>
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string itemId, PurchaseType purchaseType) : base(itemId, purchaseType)
		{
		}

		protected override string StorageKey
		{
			get { return "lifetime." + ItemId + ".balance"; }
		}

		public override int ResetBalance(int balance, bool notify)
		{
			return base.ResetBalance(System.Math.Min(balance, 1), notify);
		}
	}
}
