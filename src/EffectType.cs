namespace Alritix.AOM
{
	/// <summary>
	/// The kinds of bonus that hero passive skills give; HeroCore sums them per kind.
	/// </summary>
	public enum EffectType
	{
		/// <summary>The DPS of the hero that owns the skill.</summary>
		HeroDPS,
		/// <summary>Every damage, heroes and taps.</summary>
		AllDamage,
		TapDamage,
		/// <summary>A share of the total hero DPS added to each tap.</summary>
		TotalDPSTapDamage,
		BossDamage,
		CriticalChance,
		CriticalDamage,
		/// <summary>Gold dropped by every enemy, and offline gold.</summary>
		GoldDropAmount,
		/// <summary>Gold dropped by the treasure chest.</summary>
		TreasureChestGoldDropAmount
	}
}
