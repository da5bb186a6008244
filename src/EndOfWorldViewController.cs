namespace Alritix.AOM
{
    /// <summary>
    /// Shown when the player reaches the end of the world (UI/Prefab/Overlay/EndOfWorldOverlayView).
    /// </summary>
    public class EndOfWorldViewController : UIOverlayViewController
    {
    }
}
