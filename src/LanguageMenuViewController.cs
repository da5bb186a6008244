/*
 * Switches the game language from the language menu, saves the choice in player prefs, and returns
 * to the settings menu when closed.
 */
using UnityEngine;
using SmartLocalization;

namespace Alritix.AOM
{
    public class LanguageMenuViewController : UIOverlayViewController
    {
        public static readonly string Language_PP_KEY = "PP_LANGUAGE";

        public void ChangeLanguage(string language)
        {
            SoundManager.instance.PlaySoundWithType(SoundType.ButtonTouch_1);
            LanguageManager.Instance.ChangeLanguage(language);
            PlayerPrefs.SetString(Language_PP_KEY, language);
			// Raised only after the manager has switched, so anything that redraws in response
			// reads the new language.
			EventManager.ChangeLanguage();
        }

        public override void CloseView()
        {
			// The settings menu is loaded before the base close runs.
			LoadOverlayView("SettingMainMenuView", false, true);
            base.CloseView();
        }
    }
}
