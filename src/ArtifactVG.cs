using Soomla.Store;

namespace Alritix.AOM
{
	/// <summary>
	/// An artifact; its level is its balance (0: not owned). Each level adds a step to its own
	/// effect and to the all-damage bonus. A change raises OnArtifactVGBalanceChange.
	/// </summary>
	public class ArtifactVG : VirtualItem
	{
		private int maxLevel;
		private double effectPerLevel;
		private double allDamagePerLevel;
		private double costX;
		private double costY;

		public ArtifactVG(string itemId, int maxLevel, double effectPerLevel, double allDamagePerLevel, double costX, double costY)
			: base(itemId)
		{
			this.maxLevel = maxLevel;
			this.effectPerLevel = effectPerLevel;
			this.allDamagePerLevel = allDamagePerLevel;
			this.costX = costX;
			this.costY = costY;
		}

		public int MaxLevel
		{
			get { return maxLevel; }
		}

		/// <summary>
		/// The effect at the current level, a fraction (0.05 is 5%); 0 when not owned.
		/// </summary>
		public double EffectValue
		{
			get { return System.Math.Round(GetBalance() * effectPerLevel, 4); }
		}

		/// <summary>
		/// The all-damage bonus at the current level; 0 when not owned.
		/// </summary>
		public double AllDamageValue
		{
			get { return System.Math.Round(GetBalance() * allDamagePerLevel, 4); }
		}

		/// <summary>
		/// The effect at the next level.
		/// </summary>
		public double BaseEffectValue
		{
			get { return System.Math.Round((GetBalance() + 1) * effectPerLevel, 4); }
		}

		/// <summary>
		/// The all-damage bonus at the next level.
		/// </summary>
		public double BaseAllDamageValue
		{
			get { return System.Math.Round((GetBalance() + 1) * allDamagePerLevel, 4); }
		}

		/// <summary>
		/// Relics spent to raise it from level 1 to its current level.
		/// </summary>
		public int SpentCostOnUpgrade()
		{
			int spent = 0;
			for (int lv = 1; lv < GetBalance(); lv++)
			{
				spent += Formulas.GoldToUpgradeArtifactForLevel(lv, costX, costY);
			}
			return spent;
		}

		public override int ResetBalance(int balance, bool notify)
		{
			base.ResetBalance(balance, notify);
			if (notify)
			{
				EventManager.ArtifactVGBalanceChange(this, balance);
			}
			return balance;
		}
	}
}
