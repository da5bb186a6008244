// Stand-in for SmartLocalization's LanguageManager: the language tables are the files
// Resources/Localization/<code>.txt of the output folder, one "key=value" line each.
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
	/// <summary>
	/// Holds the table of the loaded language and answers its texts.
	/// </summary>
	public class LanguageManager
	{
		#region Fields

		private static LanguageManager instance;

		private Dictionary<string, string> texts = new Dictionary<string, string>();

		#endregion

		#region Properties

		/// <summary>
		/// The manager, created with the default language (English) loaded.
		/// </summary>
		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LanguageManager();
					instance.ChangeLanguage("en");
				}
				return instance;
			}
		}

		/// <summary>
		/// The code of the loaded language, e.g. "en" or "zh-cht".
		/// </summary>
		public string LoadedLanguage { get; private set; }

		#endregion

		#region Public

		/// <summary>
		/// Loads the table of the given language; a language without a table leaves the loaded one.
		/// A "\n" in a value stands for a line break.
		/// </summary>
		public void ChangeLanguage(string languageCode)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", languageCode + ".txt");
			if (!File.Exists(path))
			{
				return;
			}

			texts.Clear();
			foreach (string line in File.ReadAllLines(path))
			{
				int split = line.IndexOf('=');
				if (split > 0)
				{
					texts[line.Substring(0, split)] = line.Substring(split + 1).Replace("\\n", "\n");
				}
			}
			LoadedLanguage = languageCode;
		}

		/// <summary>
		/// The text of the key in the loaded language, or null when the table has no such key.
		/// </summary>
		public string GetTextValue(string key)
		{
			string value;
			texts.TryGetValue(key, out value);
			return value;
		}

		#endregion
	}
}
