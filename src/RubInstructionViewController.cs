namespace Alritix.AOM
{
    /// <summary>
    /// How to rub a girl of the gallery (UI/Prefab/Overlay/RubInstructionView).
    /// </summary>
    public class RubInstructionViewController : UIOverlayViewController
    {
    }
}
