// Referral links (Branch). The service end is a plain stand-in: see stubs/Branch, where the link
// the app was opened with is a command-line argument.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// Keeps the player's referral id and reads the referral link the app was opened with, once the
	/// notice board has had its turn. Lives in the loading scene and survives scene loads.
	/// </summary>
	public class BranchManager : MonoBehaviour
	{
		#region Fields

		public const string PP_USER_ID = "PP_BRANCH_USER_ID";
		public const string PP_REFERRER_ID = "PP_BRANCH_REFERRER_ID";

		public static BranchManager instance;

		/// <summary>
		/// True once the notice board closed and the link data was first read; from then on
		/// GameManager reads it whenever no notice board shows.
		/// </summary>
		public bool alreadyShowNoticeBoard;

		private Dictionary<string, object> linkData;

		#endregion

		#region Properties

		/// <summary>
		/// The player's referral id, made once and kept in PlayerPrefs.
		/// </summary>
		public string UserID
		{
			get
			{
				if (!PlayerPrefs.HasKey(PP_USER_ID))
				{
					PlayerPrefs.SetString(PP_USER_ID, Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper());
				}
				return PlayerPrefs.GetString(PP_USER_ID);
			}
		}

		#endregion

		#region ScriptLife cycle

		void Awake()
		{
			instance = this;
			DontDestroyOnLoad(gameObject);

			Branch.initSession((parameters, error) =>
			{
				if (error == null && (bool)parameters["+clicked_branch_link"])
				{
					linkData = parameters;
				}
			});
		}

		#endregion

		#region Public

		/// <summary>
		/// Reads the pending link once: a referral link of this game (ALRITIX_CHECK) from another
		/// player records that player as the referrer, if none is recorded yet.
		/// </summary>
		public void LoadLinkData()
		{
			alreadyShowNoticeBoard = true;

			if (linkData == null)
			{
				return;
			}

			object check;
			object referrer;
			if (linkData.TryGetValue("ALRITIX_CHECK", out check) && (string)check == "TRUE"
				&& linkData.TryGetValue("USER_ID", out referrer) && (string)referrer != UserID
				&& !PlayerPrefs.HasKey(PP_REFERRER_ID))
			{
				PlayerPrefs.SetString(PP_REFERRER_ID, (string)referrer);
				Debug.Log("BranchManager: referred by " + referrer);
			}
			linkData = null;
		}

		#endregion
	}
}
