using Soomla.Store;

namespace Alritix.AOM
{
	/// <summary>
	/// A good whose balance is a level, never below its start level: the avatar level and the
	/// active skills. Nothing here clamps it to MaxLevel; AvatarCore, when it is made, cuts a
	/// level above it back. A change raises OnLevelUpVGBalanceChange unless notify is false.
	/// </summary>
	public class LevelUpVG : VirtualItem
	{
		private int maxLevel;
		private int startLevel;

		public LevelUpVG(string itemId, int maxLevel, int startLevel) : base(itemId)
		{
			this.maxLevel = maxLevel;
			this.startLevel = startLevel;
		}

		public int MaxLevel
		{
			get { return maxLevel; }
		}

		/// <summary>
		/// Never below the start level: the avatar is level 1 before anything is stored.
		/// </summary>
		public override int GetBalance()
		{
			return System.Math.Max(base.GetBalance(), startLevel);
		}

		public override int ResetBalance(int balance, bool notify)
		{
			base.ResetBalance(balance, notify);
			if (notify)
			{
				EventManager.LevelUpVGBalanceChange(this, GetBalance());
			}
			return GetBalance();
		}
	}
}
