/*
 * Offers one randomly chosen promotion among rating the game, liking the Facebook page and
 * following on Twitter, skipping any the player has hidden. Pressing the promotion opens the
 * matching store or social page, marks that promotion as hidden, pays diamonds and closes the
 * view. The game manager's promotion flag stays set while the board is open.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Alritix.AOM
{
    public class PromotionViewContoller : UIOverlayViewController
    {
        public List<Sprite> icons;
        public List<GameObject> btns;

        public Image icon;
        public Toggle dontShowToggle;

        int promoteType;

        public override void InitView(UIViewController previousUIOverlayView = null, bool pause = false)
        {
            base.InitView(previousUIOverlayView, pause);

            // The indices 0, 1 and 2 must match the order of icons and btns.
            List<int> showedPromo = new List<int>();

            if (PlayerPrefs.GetInt("DONT_SHOW_RATE_OUR_GAME", 0) == 0)
            {
                showedPromo.Add(0);
            }

            if (PlayerPrefs.GetInt("DONT_SHOW_FACEBOOK_LIKED", 0) == 0)
            {
                showedPromo.Add(1);
            }

            if (PlayerPrefs.GetInt("DONT_SHOW_TWITTER_FOLLOWED", 0) == 0)
            {
                showedPromo.Add(2);
            }

            // When every promotion is hidden, no promotion is chosen (promoteType -1) and the icon
            // and buttons are left as they are.
            promoteType = -1;
            if (showedPromo.Count > 0)
            {
                // The integer Random.Range excludes its maximum, so with two candidates the index
                // is 0 or 1.
                promoteType = showedPromo[UnityEngine.Random.Range(0, showedPromo.Count)];

                icon.sprite = icons[promoteType];

                // Only the chosen promotion's button stays active.
                for (int i=0; i<btns.Count; i++)
                {
                    if (promoteType == i)
                    {
                        btns[i].SetActive(true);
                    }
                    else
                    {
                        btns[i].SetActive(false);
                    }
                }
            }

			// Set even when no promotion was chosen; CloseView clears it.
			GameManager.instance.showingPromotionBoard = true;
        }

        /// <summary>
        /// The 25 diamonds are paid whichever promotion is acted on, and each action also hides its
        /// own promotion. With none chosen nothing is paid.
        /// </summary>
        public void PressPromotion()
        {
            switch (promoteType)
            {
                case 0:
                    RateOurGame();
                    break;
                case 1:
                    LikeFB();
                    break;
                case 2:
                    FollowTwitter();
                    break;
                default:
                    break;
            }

			if (promoteType >= 0)
			{
				AOMStoreInventory.GiveDiamond(25);
			}

            CloseView();
        }

        void RateOurGame()
        {
            // Rating sets both the rated flag and the hide flag.
            Application.OpenURL("market://details?id=game.alritix.aom");
            PlayerPrefs.SetInt("APP_RATED", 1);
			PlayerPrefs.SetInt("DONT_SHOW_RATE_OUR_GAME", 1);
        }
        void LikeFB()
        {
            // Opens the native app page when the app is installed and the web page otherwise.
            if (checkPackageAppIsPresent("com.facebook.katana"))
            {
                Application.OpenURL("fb://page/000000000000000");
            }
            else
            {
                Application.OpenURL("http://social.example/game-page");
            }
            
            PlayerPrefs.SetInt("FACEBOOK_LIKED", 1);
			PlayerPrefs.SetInt("DONT_SHOW_FACEBOOK_LIKED", 1);
        }
        void FollowTwitter()
        {
            if (checkPackageAppIsPresent("com.twitter.android"))
            {
                Application.OpenURL("twitter://user?user_id=000000000000000000");
            }
            else
            {
                Application.OpenURL("https://social.example/game-account");
            }

            PlayerPrefs.SetInt("TWITTER_FOLLOWED", 1);
			PlayerPrefs.SetInt("DONT_SHOW_TWITTER_FOLLOWED", 1);
        }

        /// <summary>
        /// Goes through the Android Java bridge to the current activity's package manager and
        /// compares each installed package name in turn, so it depends on running on Android.
        /// </summary>
        bool checkPackageAppIsPresent(string package)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
            int packageCount = appList.Call<int>("size");
            for (int i = 0; i < packageCount; i++)
            {
                AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get", i);
                string installedPackage = appInfo.Get<string>("packageName");
                if (installedPackage.CompareTo(package) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the toggle's state to the hide flag of the chosen promotion; with none chosen
        /// nothing is written.
        /// </summary>
        public void DontShowNotice()
        {
            switch (promoteType)
            {
                case 0:
                    PlayerPrefs.SetInt("DONT_SHOW_RATE_OUR_GAME", dontShowToggle.isOn ? 1 : 0);
                    break;
                case 1:
                    PlayerPrefs.SetInt("DONT_SHOW_FACEBOOK_LIKED", dontShowToggle.isOn ? 1 : 0);
                    break;
                case 2:
                    PlayerPrefs.SetInt("DONT_SHOW_TWITTER_FOLLOWED", dontShowToggle.isOn ? 1 : 0);
                    break;
                default:
                    break;
            }
            
        }

		public override void CloseView()
		{
			base.CloseView();
			// Cleared after the base close has run.
			GameManager.instance.showingPromotionBoard = false;
		}
    }
}
