namespace Alritix.AOM
{
    /// <summary>
    /// The achievement table; it pauses the game while open (UI/Prefab/Overlay/AchievementMenuView).
    /// </summary>
    public class AchievementMenuViewController : UIOverlayViewController
    {
    }
}
