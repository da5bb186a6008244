using UnityEngine;

namespace Alritix.AOM
{
    /// <summary>
    /// A full-screen page of the field guide made from a prefab of UI/Prefab/FieldGuide. Opening
    /// another page replaces this one; the Escape key goes back to parentPageViewName when a page
    /// has one.
    /// </summary>
    public class UIPageViewController : UIViewController
    {
        private const string PagePrefabPath = "UI/Prefab/FieldGuide/";

        /// <summary>
        /// The page that back returns to; empty on a page with no page above it.
        /// </summary>
        protected string parentPageViewName = string.Empty;

        /// <summary>
        /// A page runs on the game clock: a pausing overlay of the scene that was left does not
        /// keep its pause here.
        /// </summary>
        protected virtual void Start()
        {
            Time.timeScale = 1f;
        }

        /// <summary>
        /// The Escape key loads the parent page in place of this one.
        /// </summary>
        protected virtual void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !string.IsNullOrEmpty(parentPageViewName))
            {
                LoadPagePanel(parentPageViewName);
            }
        }

        /// <summary>
        /// Replaces this page with the page UI/Prefab/FieldGuide/pageName.
        /// </summary>
        public virtual void LoadPagePanel(string pageName)
        {
            LoadPagePanel(pageName, false);
        }

        /// <summary>
        /// Opens the page UI/Prefab/FieldGuide/pageName; this page is removed unless keepThisPage.
        /// </summary>
        public void LoadPagePanel(string pageName, bool keepThisPage)
        {
            Instantiate(Resources.Load(PagePrefabPath + pageName));

            if (!keepThisPage)
            {
                Destroy(gameObject);
            }
        }
    }
}
