using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// One girl of the gallery: her status, the intimacy exp gained by rubbing, the highest break
	/// level reached and whether she is new to the player. Everything is kept in PlayerPrefs
	/// under keys ending with her id, and read from there on each use.
	/// </summary>
	public class Gallery
	{
		public const string PP_GALLERY_GIRL_STATUS = "PP_GALLERY_GIRL_STATUS_";
		public const string PP_GALLERY_GIRL_EXP = "PP_GALLERY_GIRL_EXP_";
		public const string PP_GALLERY_GIRL_BREAK_LEVEL = "PP_GALLERY_GIRL_BREAK_LEVEL_";
		public const string PP_GALLERY_GIRL_NEW = "PP_GALLERY_GIRL_NEW_";

		/// <summary>
		/// Three-digit, one-based id, such as "001".
		/// </summary>
		public string girlId;

		/// <summary>
		/// Exp needed for each level-up, indexed by the level it leaves: levels[1] takes level 1
		/// to 2, levels[4] takes level 4 to 5. Level 1 starts at 0 exp.
		/// </summary>
		public int[] levels = { 0, 3, 5, 8, 10 };

		public Gallery(string id)
		{
			girlId = id;
		}

		#region Property

		/// <summary>
		/// Becoming Killed for the first time marks her new and raises OnNewGalleryReach.
		/// </summary>
		public MonsterGirlStatus Status
		{
			get { return (MonsterGirlStatus)PlayerPrefs.GetInt(PP_GALLERY_GIRL_STATUS + girlId, (int)MonsterGirlStatus.NotReveal); }
			set
			{
				MonsterGirlStatus oldStatus = Status;
				PlayerPrefs.SetInt(PP_GALLERY_GIRL_STATUS + girlId, (int)value);

				if (value == MonsterGirlStatus.Killed && oldStatus != MonsterGirlStatus.Killed)
				{
					PlayerPrefs.SetInt(PP_GALLERY_GIRL_NEW + girlId, 1);
					EventManager.NewGalleryReach();
				}
			}
		}

		/// <summary>
		/// Total intimacy exp.
		/// </summary>
		public int Exp
		{
			get { return PlayerPrefs.GetInt(PP_GALLERY_GIRL_EXP + girlId, 0); }
			set { PlayerPrefs.SetInt(PP_GALLERY_GIRL_EXP + girlId, value); }
		}

		/// <summary>
		/// Exp gained since the current level was reached (0 at level 5).
		/// </summary>
		public int CalExp
		{
			get
			{
				int exp = Exp;
				for (int lv = 1; lv < 5; lv++)
				{
					if (exp < levels[lv])
					{
						return exp;
					}
					exp -= levels[lv];
				}
				return 0;
			}
		}

		public int ReachedBreakLevel
		{
			get { return PlayerPrefs.GetInt(PP_GALLERY_GIRL_BREAK_LEVEL + girlId, 0); }
			set { PlayerPrefs.SetInt(PP_GALLERY_GIRL_BREAK_LEVEL + girlId, value); }
		}

		#endregion

		/// <summary>
		/// Intimacy level from 1 to 5. For example, with levels { 0, 3, 5, 8, 10 } an exp of 9
		/// passes 3 and 5 and gives level 3.
		/// </summary>
		public int Level()
		{
			int exp = Exp;
			int lv = 1;
			while (lv < 5 && exp >= levels[lv])
			{
				exp -= levels[lv];
				lv++;
			}
			return lv;
		}

		/// <summary>
		/// Her page was opened: she is no longer new.
		/// </summary>
		public void ReachedNewGallery()
		{
			PlayerPrefs.SetInt(PP_GALLERY_GIRL_NEW + girlId, 0);
		}

		/// <summary>
		/// True while she is killed and her page has not been opened since.
		/// </summary>
		public bool CheckNewGallery()
		{
			return Status == MonsterGirlStatus.Killed && PlayerPrefs.GetInt(PP_GALLERY_GIRL_NEW + girlId, 0) == 1;
		}

		/// <summary>
		/// Sets the saved state back as it was (from the cloud save), without marking her new.
		/// </summary>
		public void RestoreGirlsStatus(int status, int exp, int breakLevel)
		{
			PlayerPrefs.SetInt(PP_GALLERY_GIRL_STATUS + girlId, status);
			Exp = exp;
			ReachedBreakLevel = breakLevel;
		}
	}
}
