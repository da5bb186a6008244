namespace Alritix.AOM
{
    /// <summary>
    /// The story told before a new player's first battle (UI/Prefab/Overlay/StoryIntroView).
    /// </summary>
    public class StoryIntroViewController : UIOverlayViewController
    {
        /// <summary>
        /// The onboarding steps that have no screen or trigger of their own; the intro completes
        /// them when it closes.
        /// </summary>
        private static readonly int[] IntroTutorialIds = { 1, 2, 3, 4, 6 };

        /// <summary>
        /// Closes the intro, completing the steps it stands for (the fairy waits for step 2).
        /// </summary>
        public override void CloseView()
        {
            foreach (int id in IntroTutorialIds)
            {
                TutorialManager.Instance.UpdateTutorialProgress(id);
            }

            base.CloseView();
        }
    }
}
