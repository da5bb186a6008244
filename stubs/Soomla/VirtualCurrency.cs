// Stand-in for the Soomla store SDK: a currency of the game.
namespace Soomla.Store
{
	/// <summary>
	/// A currency; its balance is the amount owned.
	/// </summary>
	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string itemId) : base(itemId)
		{
		}

		protected override string StorageKey
		{
			get { return "currency." + ItemId + ".balance"; }
		}
	}
}
