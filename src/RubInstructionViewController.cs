namespace Alritix.AOM
{
    /// <summary>
    /// How to rub a girl of the gallery (UI/Prefab/Overlay/RubInstructionView); read and closed, it
    /// completes tutorial 9, so it is shown no more.
    /// </summary>
    public class RubInstructionViewController : UIOverlayViewController
    {
        public override void CloseView()
        {
            TutorialManager.Instance.UpdateTutorialProgress(9);
            base.CloseView();
        }
    }
}
