using UnityEngine;
using System.Collections.Generic;

namespace Alritix.AOM
{
    /// <summary>
    /// An overlay made from a prefab of UI/Prefab/Overlay: InitView shows it over what is on
    /// screen, CloseView removes it. While an overlay opened with pause is open, the battle clock
    /// (Time.timeScale) stands still.
    /// </summary>
    public class UIOverlayViewController : UIViewController
    {
        private const string OverlayPrefabPath = "UI/Prefab/Overlay/";

        /// <summary>
        /// The open overlays that pause the game; the clock runs again when the last one closes.
        /// </summary>
        private static readonly List<UIOverlayViewController> pausingViews = new List<UIOverlayViewController>();

        /// <summary>
        /// The view this overlay was opened from, or null.
        /// </summary>
        protected UIViewController previousUIOverlayView;

        private bool pause;

        /// <summary>
        /// Shows this overlay over the previous view, which stays open below it; with pause the
        /// game stops until this overlay closes.
        /// </summary>
        public virtual void InitView(UIViewController previousUIOverlayView = null, bool pause = false)
        {
            this.previousUIOverlayView = previousUIOverlayView;
            this.pause = pause;
            gameObject.SetActive(true);

            if (pause)
            {
                pausingViews.Add(this);
                Time.timeScale = 0f;
            }
        }

        /// <summary>
        /// Removes this overlay; the game runs again when no other open overlay pauses it.
        /// </summary>
        public virtual void CloseView()
        {
            if (pause)
            {
                pause = false;
                pausingViews.Remove(this);
                // Overlays destroyed with their scene never closed; they pause nothing any more.
                pausingViews.RemoveAll(v => !v);

                if (pausingViews.Count == 0)
                {
                    Time.timeScale = 1f;
                }
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Opens the overlay UI/Prefab/Overlay/name over this one, and closes this one when
        /// closeThis.
        /// </summary>
        public void LoadOverlayView(string name, bool closeThis, bool pause)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load(OverlayPrefabPath + name));
            obj.GetComponent<UIOverlayViewController>().InitView(this, pause);

            if (closeThis)
            {
                CloseView();
            }
        }
    }
}
