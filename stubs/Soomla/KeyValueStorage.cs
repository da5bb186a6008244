// Stand-in for the Soomla store SDK: its key-value storage, kept in UnityEngine.PlayerPrefs.
using UnityEngine;

namespace Soomla
{
	/// <summary>
	/// The store's key-value storage. Values live in PlayerPrefs, so the prefs file keeps them; the
	/// storage remembers its own keys so that Purge empties only them.
	/// </summary>
	public static class KeyValueStorage
	{
		private const string PP_KEYS = "soomla.kvs.keys";
		private const char KEY_SEPARATOR = ';';

		/// <summary>
		/// The stored value, or null when the key holds nothing.
		/// </summary>
		public static string GetValue(string key)
		{
			string val = PlayerPrefs.GetString(key, null);
			return string.IsNullOrEmpty(val) ? null : val;
		}

		public static void SetValue(string key, string val)
		{
			string keys = PlayerPrefs.GetString(PP_KEYS, string.Empty);
			if (System.Array.IndexOf(keys.Split(KEY_SEPARATOR), key) < 0)
			{
				PlayerPrefs.SetString(PP_KEYS, keys + key + KEY_SEPARATOR);
			}
			PlayerPrefs.SetString(key, val);
		}

		/// <summary>
		/// Deletes every key the storage holds.
		/// </summary>
		public static void Purge()
		{
			foreach (string key in PlayerPrefs.GetString(PP_KEYS, string.Empty).Split(KEY_SEPARATOR))
			{
				if (key.Length > 0)
				{
					PlayerPrefs.DeleteKey(key);
				}
			}
			PlayerPrefs.DeleteKey(PP_KEYS);
		}
	}
}
