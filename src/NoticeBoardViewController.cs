/*
 * Shows the notice board pages one at a time and skips any page the player has marked "don't
 * show". When the stored current version differs from the previous one, all such marks are
 * cleared. The view closes at once when no page is left to show. Closing may open the reparation
 * view or load link data, and records when the board was last shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;

namespace Alritix.AOM
{
    public class NoticeBoardViewController : UIOverlayViewController
    {
        public List<GameObject> page;
        public List<Toggle> dontShowToggle;

        public Text t1;
        public Text t2;
        public Text t3;
        public Text t4;

        int currentPage;

        int showPage;

        public override void InitView(UIViewController previousUIOverlayView = null, bool pause = false)
        {
            base.InitView(previousUIOverlayView, pause);

            // Both keys default to the same value, so a first run with neither key set clears
            // nothing.
            string currentVersion = PlayerPrefs.GetString("CURRENT_VERSION", "0.0.0.0");
            string previousVersion = PlayerPrefs.GetString("PREVIOUS_VERSION", "0.0.0.0");

            if (!String.Equals(currentVersion, previousVersion))
            {
                // The version is recorded before the marks are cleared, so the clearing happens
                // once per version change.
                PlayerPrefs.SetString("PREVIOUS_VERSION", currentVersion);

                for (int i = 0; i < page.Count; i++)
                {
                    // Marks are keyed from 1, so page index 0 uses DONT_SHOW_NOTICE_1.
                    if (PlayerPrefs.HasKey("DONT_SHOW_NOTICE_" + (i + 1)))
                    {
                        PlayerPrefs.DeleteKey("DONT_SHOW_NOTICE_" + (i + 1));
                    }
                }
            }

            t1.text = AOMAssets.CurrencyPackMarketPriceAndCurrency("diamonds_1200");
            t2.text = AOMAssets.CurrencyPackMarketPriceAndCurrency("diamonds_3100");
            t3.text = AOMAssets.CurrencyPackMarketPriceAndCurrency("diamonds_6500");
            t4.text = AOMAssets.CurrencyPackMarketPriceAndCurrency("diamonds_14000");

            // Counts the pages without a mark, to decide whether the board opens at all.
            for (int i = 0; i < page.Count; i++)
            {
                if (PlayerPrefs.GetInt("DONT_SHOW_NOTICE_" + (i + 1), 0) == 0)
                {
                    showPage++;
                }
            }

            if (showPage > 0)
            {
                ChangeContent();
            }
            else
            {
				CloseView();
            }
        }

        /// <summary>
        /// Moves from currentPage to the first unmarked page, shows only that page, and leaves
        /// currentPage one past it. For example, with three pages, page 2 marked and currentPage 0,
        /// the first call shows page 1, the next call skips page 2 and shows page 3, and a third
        /// call closes the view.
        /// </summary>
        public void ChangeContent()
        {
            bool match = false;
            bool notFound = false;

            do 
            {
                if (currentPage <= page.Count - 1)
                {
                    if (PlayerPrefs.GetInt("DONT_SHOW_NOTICE_" + (currentPage + 1), 0) == 0)
                    {
                        match = true;

                        for(int i = 0; i < page.Count; i++)
                        {
                            page[i].SetActive(currentPage == i);
                        }
                    }
                    currentPage++;
                }
                else
                {
                    notFound = true;
                }

            } while (!match && !notFound);
            
            if (notFound)
            {
				CloseView();
            }
        }

        /// <summary>
        /// The argument is 1-based, so page 1 reads toggle 0 and writes DONT_SHOW_NOTICE_1.
        /// </summary>
        public void DontShowNotice(int page)
        {
            PlayerPrefs.SetInt("DONT_SHOW_NOTICE_" + page, dontShowToggle[page - 1].isOn ? 1 : 0);
        }

		public override void CloseView()
		{

            // If reparation is available, the reparation view opens only when its key for this
            // version is still 0. Link data is loaded only when no reparation is available.
            if (VersionCheckerManager.Instance.ReparationAvailable)
            {
                if (PlayerPrefs.GetInt(ReparationViewController.Reparation_PP_KEY + VersionCheckerManager.Instance.CurrentVersion, 0) == 0)
                {
                    LoadOverlayView("ReparationMenuView", false, false);
                }
            }
            else
            {
                BranchManager.instance.LoadLinkData();
            }

			if (OfflineGoldManager.instance != null)
			{
				OfflineGoldManager.instance.noticeBoardLastShowTime = UnitConverter.ConvertToTimestamp(DateTime.Now);
				OfflineGoldManager.instance.noticeBoardShowing = false;
			}

            base.CloseView();
		}
    }
}
