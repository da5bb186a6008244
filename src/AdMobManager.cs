// Interstitial ads (AdMob). The service end is a plain stand-in: there is no ad network here,
// every request loads an ad, and what would be shown is printed.
using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// Loads and shows interstitial ads, none at all once the player bought their removal. Lives in
	/// the loading scene and survives scene loads.
	/// </summary>
	public class AdMobManager : MonoBehaviour
	{
		#region Fields

		public const string PP_NO_ADS = "PP_NO_ADS";

		public static AdMobManager instance;

		private bool interstitialLoaded;

		#endregion

		#region Properties

		/// <summary>
		/// Whether ads are off for good (saved).
		/// </summary>
		public bool ShouldNoADs
		{
			get
			{
				return PlayerPrefs.GetInt(PP_NO_ADS, 0) == 1;
			}
			set
			{
				PlayerPrefs.SetInt(PP_NO_ADS, value ? 1 : 0);
			}
		}

		#endregion

		#region ScriptLife cycle

		void Awake()
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}

		#endregion

		#region Public

		/// <summary>
		/// Loads the first interstitial, unless one is loaded already.
		/// </summary>
		public void InitFirstAd()
		{
			if (!ShouldNoADs && !interstitialLoaded)
			{
				RequestInterstitial();
			}
		}

		/// <summary>
		/// Shows the loaded interstitial and loads the next; with none loaded it only loads one.
		/// </summary>
		public void ShowInterstitial()
		{
			if (ShouldNoADs)
			{
				return;
			}

			if (interstitialLoaded)
			{
				Debug.Log("AdMob: interstitial ad shown");
				interstitialLoaded = false;
			}
			RequestInterstitial();
		}

		#endregion

		#region Private

		private void RequestInterstitial()
		{
			Debug.Log("AdMob: interstitial ad loaded");
			interstitialLoaded = true;
		}

		#endregion
	}
}
