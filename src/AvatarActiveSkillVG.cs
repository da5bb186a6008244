namespace Alritix.AOM
{
	/// <summary>
	/// An active skill of the avatar; its level is its balance (0: not learnt).
	/// </summary>
	public class AvatarActiveSkillVG : LevelUpVG
	{
		private float duration;
		private float cooldown;
		private double baseEffect;
		private double effectPerLevel;

		public AvatarActiveSkillVG(string itemId, int maxLevel, float duration, float cooldown, double baseEffect, double effectPerLevel)
			: base(itemId, maxLevel, 0)
		{
			this.duration = duration;
			this.cooldown = cooldown;
			this.baseEffect = baseEffect;
			this.effectPerLevel = effectPerLevel;
		}

		/// <summary>
		/// Seconds the effect lasts (0 for an instant skill).
		/// </summary>
		public float Duration
		{
			get { return duration; }
		}

		/// <summary>
		/// Seconds from one use to the next.
		/// </summary>
		public float Cooldown
		{
			get { return cooldown; }
		}

		/// <summary>
		/// The effect at the current level: the base effect at level 1, growing by a step per level;
		/// 0 while not learnt.
		/// </summary>
		public double EffectValue
		{
			get
			{
				int lv = GetBalance();
				return lv > 0 ? System.Math.Round(baseEffect + effectPerLevel * (lv - 1), 4) : 0;
			}
		}
	}
}
