namespace Alritix.AOM
{
    /// <summary>
    /// The Facebook friend invitation menu; it pauses the game while open (UI/Prefab/Overlay/FacebookInvitationMenuView).
    /// </summary>
    public class FacebookInvitationViewController : UIOverlayViewController
    {
    }
}
