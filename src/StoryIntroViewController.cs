namespace Alritix.AOM
{
    /// <summary>
    /// The story told before a new player's first battle (UI/Prefab/Overlay/StoryIntroView).
    /// </summary>
    public class StoryIntroViewController : UIOverlayViewController
    {
    }
}
