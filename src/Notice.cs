// A notice of the notice server. The service end is a plain stand-in: the notices are the data
// file Resources/Notices/notices.txt (see NoticeService).
using System.Collections.Generic;

namespace Alritix.AOM
{
	/// <summary>
	/// One page of the dynamic notice board.
	/// </summary>
	public class Notice
	{
		/// <summary>
		/// The page's place on the board, from 0.
		/// </summary>
		public int Order { get; set; }

		/// <summary>
		/// Where the page's image (900 by 921) loads from.
		/// </summary>
		public string ImageURL { get; set; }

		/// <summary>
		/// The subtitle per language code ("en", "zh-cht", "ja", "ko").
		/// </summary>
		public IDictionary<string, string> Text { get; set; }

		/// <summary>
		/// The page's link, or null.
		/// </summary>
		public string URL { get; set; }
	}
}
