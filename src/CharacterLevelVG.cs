using Soomla.Store;

namespace Alritix.AOM
{
	/// <summary>
	/// A hero; its level is its balance (0: not summoned). A level set above 0, raised or lowered,
	/// raises OnHeroLevelUp, and any change OnGoldPriceUpdated (the heroes are drawn again),
	/// unless notify is false.
	/// </summary>
	public class CharacterLevelVG : VirtualItem
	{
		/// <summary>
		/// Gold for the hero's first level; its cost and DPS grow from it.
		/// </summary>
		public readonly double baseCost;

		public CharacterLevelVG(string itemId, double baseCost) : base(itemId)
		{
			this.baseCost = baseCost;
		}

		public override int ResetBalance(int balance, bool notify)
		{
			base.ResetBalance(balance, notify);
			if (notify && balance > 0)
			{
				EventManager.HeroLevelUp(ItemId, balance);
			}
			if (notify)
			{
				EventManager.GoldPriceUpdated();
			}
			return balance;
		}
	}
}
