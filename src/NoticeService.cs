// Notice server client. The service end is a plain stand-in: the notices are the data file
// Resources/Notices/notices.txt, blocks of "key=value" lines parted by blank lines, each with
// order, image (a file under Resources/, loaded through WWW as a file:// URL), url (optional)
// and text.<language code> for every language.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// Fetches the notices for the dynamic notice board.
	/// </summary>
	public class NoticeService
	{
		#region Fields

		private static NoticeService instance;

		#endregion

		#region Singleton

		public static NoticeService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new NoticeService();
				}
				return instance;
			}
		}

		#endregion

		#region Public

		/// <summary>
		/// Coroutine: asks for all notices and, a frame later, calls back with them, or with null
		/// when there are none.
		/// </summary>
		public IEnumerator FindAll(Action<IList<Notice>> callback)
		{
			string answer = Resources.Load<TextAsset>("Notices/notices").text;

			yield return null;

			List<Notice> notices = new List<Notice>();
			foreach (string block in answer.Replace("\r", string.Empty).Split(new string[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				Notice notice = new Notice();
				notice.Text = new Dictionary<string, string>();
				foreach (string line in block.Split('\n'))
				{
					int split = line.IndexOf('=');
					if (split <= 0)
					{
						continue;
					}

					string key = line.Substring(0, split);
					string value = line.Substring(split + 1);
					if (key == "order")
					{
						notice.Order = int.Parse(value);
					}
					else if (key == "image")
					{
						notice.ImageURL = "file://" + Path.Combine(AppContext.BaseDirectory, "Resources", value);
					}
					else if (key == "url")
					{
						notice.URL = value;
					}
					else if (key.StartsWith("text."))
					{
						notice.Text[key.Substring(5)] = value;
					}
				}
				notices.Add(notice);
			}

			callback(notices.Count > 0 ? notices : null);
		}

		#endregion
	}
}
