namespace Alritix.AOM
{
    /// <summary>
    /// The settings main menu (UI/Prefab/Overlay/SettingMainMenuView); it pauses the game while
    /// open. The language menu replaces it and reopens it when closed.
    /// </summary>
    public class SettingMenuViewController : UIOverlayViewController
    {
        public void ShowLanguageMenu()
        {
            LoadOverlayView("LanguageMenuView", true, true);
        }
    }
}
