using Soomla.Store;

namespace Alritix.AOM
{
	/// <summary>
	/// An achievement on one stat: its balance is the index of its next goal. Only the cloud save
	/// sets it; nothing in play raises it.
	/// </summary>
	public class AchievementVG : VirtualItem
	{
		private StatType statType;
		private double[] goals;

		public AchievementVG(string itemId, StatType statType, double[] goals) : base(itemId)
		{
			this.statType = statType;
			this.goals = goals;
		}

		/// <summary>
		/// The stat the achievement follows.
		/// </summary>
		public StatType StatType
		{
			get { return statType; }
		}

		/// <summary>
		/// The stat value of the next goal; double.MaxValue once every goal is reached.
		/// </summary>
		public double NextGoal
		{
			get { return GetBalance() < goals.Length ? goals[GetBalance()] : double.MaxValue; }
		}
	}
}
