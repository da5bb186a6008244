namespace Alritix.AOM
{
    /// <summary>
    /// Asks before an artifact is salvaged; opened over the artifact's detail view.
    /// </summary>
    public class SalvageConfirmViewController : UIOverlayViewController
    {
        private ArtifactVG item;

        /// <summary>
        /// Chooses the artifact; called before InitView.
        /// </summary>
        public void SetMoetifactItem(ArtifactVG item)
        {
            this.item = item;
        }

        /// <summary>
        /// Salvages the artifact and closes, with the detail view below: it showed the artifact
        /// as it was before.
        /// </summary>
        public void ConfirmSalvage()
        {
            ArtifactCore.Instance.Salvage(item);

            UIOverlayViewController detailView = previousUIOverlayView as UIOverlayViewController;
            if (detailView != null)
            {
                detailView.CloseView();
            }
            CloseView();
        }
    }
}
