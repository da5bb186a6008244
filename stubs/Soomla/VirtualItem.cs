// Stand-in for the Soomla store SDK: a virtual item whose balance is kept in the key-value storage.
using System;

namespace Soomla.Store
{
	/// <summary>
	/// An item with a balance. Every change goes through ResetBalance(int, bool), which subclasses
	/// override to announce it.
	/// </summary>
	public abstract class VirtualItem
	{
		public string ItemId { get; private set; }

		protected VirtualItem(string itemId)
		{
			this.ItemId = itemId;
		}

		/// <summary>
		/// Kinds of items keep their balances under different keys, so two kinds may share an id.
		/// </summary>
		protected virtual string StorageKey
		{
			get { return "item." + ItemId + ".balance"; }
		}

		public virtual int GetBalance()
		{
			string val = Soomla.KeyValueStorage.GetValue(StorageKey);
			return val == null ? 0 : int.Parse(val);
		}

		public virtual int Give(int amount)
		{
			return ResetBalance(GetBalance() + amount, true);
		}

		/// <summary>
		/// The balance never goes below 0.
		/// </summary>
		public int Take(int amount)
		{
			return ResetBalance(Math.Max(GetBalance() - amount, 0), true);
		}

		public int ResetBalance(int balance)
		{
			return ResetBalance(balance, true);
		}

		/// <summary>
		/// Stores the balance and returns it; notify tells subclasses whether to announce it.
		/// </summary>
		public virtual int ResetBalance(int balance, bool notify)
		{
			Soomla.KeyValueStorage.SetValue(StorageKey, balance.ToString());
			return balance;
		}
	}
}
