// Social sign-in and leaderboard (the platform's game service). The service end is a plain
// stand-in: signing in always succeeds as the local player, the leaderboard keeps the best score
// reported, and what the service would show is printed.
using System;
using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// Signs the player in to the game service, reports the highest stage to its leaderboard and
	/// shows the leaderboard.
	/// </summary>
	public class SocialManager
	{
		#region Fields

		private static SocialManager instance;

		private bool signedIn;

		private int bestScore;

		#endregion

		#region Singleton

		public static SocialManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new SocialManager();
				}
				return instance;
			}
		}

		#endregion

		#region Public

		/// <summary>
		/// Signs in, showing the service's sign-in screen when interactive, and calls success or
		/// failure (either may be null).
		/// </summary>
		public void SignIn(bool interactive, Action success, Action failure)
		{
			if (!signedIn)
			{
				Debug.Log(interactive ? "SocialManager: sign-in screen shown, local player signed in" : "SocialManager: local player signed in silently");
				signedIn = true;
			}

			if (success != null)
			{
				success();
			}
		}

		/// <summary>
		/// Reports a score (the highest stage) to the leaderboard, which keeps the best one.
		/// </summary>
		public void ReportScore(int score)
		{
			bestScore = Math.Max(bestScore, score);
			Debug.Log("SocialManager: score " + score + " reported to the leaderboard");
		}

		/// <summary>
		/// Shows the leaderboard, signing in first when needed.
		/// </summary>
		public void ShowLeaderboard()
		{
			SignIn(true, () => Debug.Log("SocialManager: leaderboard shown: " + PlayerPrefs.GetString("PLAYER_NAME", "Hero") + " " + bestScore), null);
		}

		#endregion
	}
}
