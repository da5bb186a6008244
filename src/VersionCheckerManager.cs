// Version check against the version server. The service end is a plain stand-in: the server's
// answer is the data file Resources/VersionServer.txt ("key=value" lines: version, versionPass,
// reparationAvailable).
using System.Collections.Generic;
using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// The version server's answer for this app: its version, whether the version passed review
	/// (the gallery's touch credits and ads show only then) and whether a reparation is offered.
	/// </summary>
	public class VersionCheckerManager
	{
		#region Fields

		private const string PP_CURRENT_VERSION = "CURRENT_VERSION";

		private static VersionCheckerManager instance;

		#endregion

		#region Singleton

		public static VersionCheckerManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new VersionCheckerManager();
				}
				return instance;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// The current version, as the server names it.
		/// </summary>
		public string CurrentVersion { get; private set; }

		/// <summary>
		/// Whether the current version passed review.
		/// </summary>
		public bool VersionPass { get; private set; }

		/// <summary>
		/// Whether a reparation is offered for the current version.
		/// </summary>
		public bool ReparationAvailable { get; private set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Asks the server, and records the version under "CURRENT_VERSION", which the notice board
		/// compares with the one it last showed.
		/// </summary>
		private VersionCheckerManager()
		{
			Dictionary<string, string> answer = new Dictionary<string, string>();
			foreach (string line in Resources.Load<TextAsset>("VersionServer").text.Split('\n'))
			{
				int split = line.IndexOf('=');
				if (split > 0)
				{
					answer[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
				}
			}

			CurrentVersion = answer["version"];
			VersionPass = bool.Parse(answer["versionPass"]);
			ReparationAvailable = bool.Parse(answer["reparationAvailable"]);

			PlayerPrefs.SetString(PP_CURRENT_VERSION, CurrentVersion);
		}

		#endregion
	}
}
