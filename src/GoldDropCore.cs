namespace Alritix.AOM
{
	/// <summary>
	/// Singleton that works out the gold the current enemy drops.
	/// </summary>
	public class GoldDropCore
	{
		private static GoldDropCore instance;

		#region Singleton

		public static GoldDropCore Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GoldDropCore();
				}

				return instance;
			}
		}

		#endregion

		/// <summary>
		/// The current enemy's gold for its stage and type, with the heroes' gold skills and the
		/// gold artifact, raised by Hand of Midas while it runs.
		/// </summary>
		public double CurrentEnemyGoldDrop()
		{
			double heroSkillGoldDrop, heroSkillTreasureChestGoldDrop;
			HeroCore.Instance.EffectValue.TryGetValue(EffectType.GoldDropAmount, out heroSkillGoldDrop);
			HeroCore.Instance.EffectValue.TryGetValue(EffectType.TreasureChestGoldDropAmount, out heroSkillTreasureChestGoldDrop);

			double gold = Formulas.EnemyGoldDropForLevel(EnemyCore.Instance.Stage, EnemyCore.Instance.CurrentEnemyType, heroSkillGoldDrop,
				afAllGoldDrop: ArtifactAssets.Artifact020.EffectValue, heroSkillTreasureChestGoldDrop: heroSkillTreasureChestGoldDrop);

			if (AvatarSkillCore.Instance.HandOfMidasRemainDuration() > 0)
			{
				// Example: level 1 Midas (0.15) turns 100 gold into 115.
				gold *= 1 + AOMAssets.HandOfMidasASVG.EffectValue;
			}
			return gold;
		}
	}
}
