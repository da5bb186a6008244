/*
 * Shows server-supplied notice pages, each an image with a caption in the loaded language and an
 * optional link. After InitView resets the view, LoadContent sorts the notices by Order and starts
 * one download per page. The first page appears only once every download has succeeded.
 * ButtonPress steps through the pages and hands over to the notice menu after the last page, or at
 * once if loading has not finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;
using SmartLocalization;

namespace Alritix.AOM
{
    /// <summary>
    /// One page's downloaded image, its captions keyed by language name, and its optional link.
    /// </summary>
    public class NoticeDynamicData
    {
        public Sprite sprite;
        public IDictionary<string, string> subtitle;
        public string url;
    }

    public class NoticeDynamicMenuViewController : UIOverlayViewController
    {
        public GameObject contentImage;
        public Text contentText;

        public GameObject loadingText;

        private int pageNum;
        private int pageFinish;
        private int currentPage;

        private bool loadedSuccess = false;

        private NoticeDynamicData[] dynamicData;

        /// <summary>
        /// Resets the counters and shows the loading text; LoadContent is expected next.
        /// </summary>
        public override void InitView(UIViewController previousUIOverlayView = null, bool pause = false)
        {
            base.InitView(previousUIOverlayView, pause);

            pageNum = 0;
            pageFinish = 0;
            currentPage = 0;
            loadedSuccess = false;

            loadingText.SetActive(true);
            contentImage.SetActive(false);
            contentText.text = string.Empty;
        }

        public void LoadContent(IList<Notice> notices)
        {
            pageNum = notices.Count;
            dynamicData = new NoticeDynamicData[pageNum];

            // Collects notices in order 0, 1, 2 and so on, and the outer loop repeats the pass so
            // any input order is handled. For orders 2, 0, 1, the first pass takes 0 and 1, and
            // the second pass takes 2.
            int currentOrder = 0;
            IList<Notice> orderedNotices = new List<Notice>();
            for (int i = 0; i < pageNum; i++)
            {
                foreach (Notice notice in notices)
                {
                    if (notice.Order == currentOrder)
                    {
                        orderedNotices.Add(notice);
                        currentOrder++;
                    }
                }
            }

            for (int i=0; i < pageNum; i++)
            {
                dynamicData[i] = new NoticeDynamicData();
                // All downloads run at once, and each writes into its own slot by index, so pages
                // stay in order whatever order they finish in.
                StartCoroutine(DownloadingContent(i, orderedNotices[i]));
            }
        }

        IEnumerator DownloadingContent(int index, Notice notice)
        {
            WWW www = new WWW(notice.ImageURL);
            yield return www;

            // A failed download never increments pageFinish, so the content is never shown and
            // ButtonPress goes straight to EndOfNotice.
            if (www.error == null)
            {
                // A 900 by 921 pixel area is cut from the texture's bottom-left corner, with a
                // centred pivot and 100 pixels per unit.
                dynamicData[index].sprite = Sprite.Create(www.texture, new Rect(0f, 0f, 900f, 921f), new Vector2(.5f,.5f), 100);
                dynamicData[index].subtitle = notice.Text;
                if (notice.URL != null)
                {
                    dynamicData[index].url = notice.URL;
                }
                
                pageFinish++;
                LoadingChecker();
            }
        }

        private void LoadingChecker()
        {
            // The first page is shown only when the last download completes.
            if (pageFinish == pageNum)
            {
                loadedSuccess = true;
                contentImage.SetActive(true);
                contentImage.GetComponent<Image>().sprite = dynamicData[currentPage].sprite;
                // The caption is chosen by the currently loaded language name.
                contentText.text = dynamicData[currentPage].subtitle[LanguageManager.Instance.LoadedLanguage];
            }
        }

        public void GotoURL()
        {
            if (dynamicData != null)
            {
                Application.OpenURL(dynamicData[currentPage].url);
            }

            Analytics.CustomEvent(
                "DynamicNoticeBoard_GotoURL", 
                new Dictionary<string, object>
                {
                    { "ViewURL", "View" }
                }
            );
        }

        /// <summary>
        /// After the last page, or before loading has finished, the next press leaves the notice.
        /// </summary>
        public void ButtonPress()
        {
            if (loadedSuccess)
            {
                currentPage++;

                if (currentPage < pageNum)
                {
                    contentImage.GetComponent<Image>().sprite = dynamicData[currentPage].sprite;
                    contentText.text = dynamicData[currentPage].subtitle[LanguageManager.Instance.LoadedLanguage];
                }
                else
                {
                    EndOfNotice();
                }
            }
            else
            {
                EndOfNotice();
            }
            
        }

        public void EndOfNotice()
        {
            // Hands over to the notice menu overlay.
            LoadOverlayView("NoticeMenuView", true, false);
        }
    }
}
