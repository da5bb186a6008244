using Soomla.Store;

namespace Alritix.AOM
{
	/// <summary>
	/// A passive skill of a hero: balance 1 when unlocked. Unlocking raises OnHeroUnlockSkill
	/// unless notify is false.
	/// </summary>
	public class HeroPassiveSkillVG : VirtualItem
	{
		private string heroId;
		private EffectType effectType;
		private double effectValue;

		public HeroPassiveSkillVG(string itemId, string heroId, EffectType effectType, double effectValue) : base(itemId)
		{
			this.heroId = heroId;
			this.effectType = effectType;
			this.effectValue = effectValue;
		}

		/// <summary>
		/// What the skill raises.
		/// </summary>
		public EffectType EffectType
		{
			get { return effectType; }
		}

		/// <summary>
		/// How much it raises it once unlocked, a fraction (0.1 is 10%).
		/// </summary>
		public double EffectValue
		{
			get { return effectValue; }
		}

		public override int ResetBalance(int balance, bool notify)
		{
			base.ResetBalance(balance, notify);
			if (notify && balance > 0)
			{
				EventManager.HeroUnlockSkill(heroId, ItemId);
			}
			return balance;
		}
	}
}
