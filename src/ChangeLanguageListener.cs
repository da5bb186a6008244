/*
 * Keeps one UI element in step with the loaded language by swapping an Image's sprite or setting a
 * Text's font, size, line spacing and string. Awake picks one path from isImage, subscribes that
 * handler to EventManager.OnLanguageChange and runs it once. OnDestroy unsubscribes. The fonts are
 * static, so all text instances share them, and every text instance's Awake loads them again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alritix.AOM
{
    public class ChangeLanguageListener : MonoBehaviour
    {
        /// <summary>
        /// Shared by every listener; any text-mode Awake reassigns them from Resources, and
        /// ChangeLanguage reads them.
        /// </summary>
        private static Font jaFont;
    
        private static Font zhFont;
    
        private static Font enFont;
        
        private static Font koFont;
        
        private static Font numberFont;
		
        /// <summary>
        /// True uses the Image/sprite path. False uses the Text path, which loads fonts and reads
        /// the per-language sizes.
        /// </summary>
        public bool isImage;
        
        /// <summary>
        /// A size of zero means unset: Awake replaces it with the Text component's current
        /// fontSize.
        /// </summary>
        public int enFontSize;
        
        public int zhFontSize;
        
        public int jaFontSize;
        
        public int koFontSize;
        
        /// <summary>
        /// SmartLocalization key. For images its value is used as the Resources path of the sprite
        /// to load.
        /// </summary>
        public string id;
        
        void Awake()
        {
            if (isImage)
            {
                EventManager.OnLanguageChange += ChangeImage;
                // Run once right away so the element matches the current language without waiting
                // for an event.
                ChangeImage();
            }
            else
            {
                jaFont = Resources.Load("Fonts/ja") as Font;
                enFont = Resources.Load("Fonts/en") as Font;
                zhFont = Resources.Load("Fonts/zh3") as Font;
                koFont = Resources.Load("Fonts/ko2") as Font;
                numberFont = Resources.Load("Fonts/en") as Font;
                EventManager.OnLanguageChange += ChangeLanguage;

                // For example, a Text of size 24 with enFontSize left at 0 keeps 24 in English,
                // while a nonzero value overrides it.
                if (enFontSize == 0)
                {
                    enFontSize = GetComponent<Text>().fontSize;
                }
                if (zhFontSize == 0)
                {
                    zhFontSize = GetComponent<Text>().fontSize;
                }
                if (jaFontSize == 0)
                {
                    jaFontSize = GetComponent<Text>().fontSize;
                }
                
                if (koFontSize == 0) {
                    koFontSize = GetComponent<Text>().fontSize;
                }

                // Runs after the sizes are filled so the first call already has a nonzero size for
                // every language.
                ChangeLanguage();
            }
        }

        void ChangeImage()
        {
            // Skipped when id is empty or there is no Image component.
            if (id != string.Empty && GetComponent<Image>() != null)
            {
                GetComponent<Image>().sprite =
                    Resources.Load<Sprite>(
                        SmartLocalization.LanguageManager.Instance.GetTextValue(id));
            }
        }

        void ChangeLanguage()
        {
            // English values are the defaults, with spacing 1. A language code not matched below,
            // such as "fr", keeps enFont and enFontSize but gets spacing 1 instead of 1.1.
            Font font = enFont;
            int fontSize = enFontSize;
            float lineHeight = 1F;
            
            if(SmartLocalization.LanguageManager.Instance.LoadedLanguage == "en")
            {
                font = enFont;
                fontSize = enFontSize;
                lineHeight = 1.1F;
            }
            
            // Both Chinese codes share zhFont and zhFontSize.
            if(SmartLocalization.LanguageManager.Instance.LoadedLanguage == "zh-cht" 
                || SmartLocalization.LanguageManager.Instance.LoadedLanguage == "zh-CN")
            {
                font = zhFont;
                fontSize = zhFontSize;
                lineHeight = 1.1F;
            }
            
            if (SmartLocalization.LanguageManager.Instance.LoadedLanguage == "ja")
            {
                font = jaFont;
                fontSize = jaFontSize;
                lineHeight = 1.5F;
            }

            if (SmartLocalization.LanguageManager.Instance.LoadedLanguage == "ko") {
                font = koFont;
                fontSize = koFontSize;
                lineHeight = 1.5F;
            }

            // The style is applied before the text. When id is empty only the style changes and
            // the existing string stays.
            GetComponent<Text>().font = font;
            GetComponent<Text>().fontSize = fontSize;
            GetComponent<Text>().lineSpacing = lineHeight;

            if (id != string.Empty && GetComponent<Text>() != null)
            {
                GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue(id);
            }
        }

        void OnDestroy()
        {
            // Both removals are needed because either handler may have been added. Removing one
            // that was never added does nothing. Without this, the event would keep calling into a
            // destroyed component.
            EventManager.OnLanguageChange -= ChangeLanguage;
            EventManager.OnLanguageChange -= ChangeImage;
        }
    }
}
