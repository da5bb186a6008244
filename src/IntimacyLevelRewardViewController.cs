/*
 * Shows the intimacy-level reward table for the boss currently selected in the field guide. It
 * finds that boss's gallery entry, fills the localized headings, and writes four diamond and four
 * relic amounts taken from one row of the field guide's reward tables.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace Alritix.AOM
{
    public class IntimacyLevelRewardViewController : UIOverlayViewController
    {
        public Text rewardTitle;
        public Text intimacyLvLabel;
        public Text rewardLabel;
        public Text rewardDesc_1;
        public Text[] rewardDesc_Diamond;
        public Text[] rewardDesc_Relic;

        Gallery currCharacterGallery;

        public override void InitView(UIViewController previousUIOverlayView = null, bool pause = false)
        {
            base.InitView(previousUIOverlayView, pause);

            // The zero-based boss index becomes a three-digit id, so index 4 is looked up as
            // "005".
            currCharacterGallery = GalleryCore.Instance.GetGirlWithID((FieldGuideManager.Instance.currentSelectedBossIndex + 1).ToString("000"));

            rewardTitle.text = LanguageManager.Instance.GetTextValue("gallery_reward_title");
            intimacyLvLabel.text = LanguageManager.Instance.GetTextValue("gallery_reward_intimacyLvLabel");
            rewardLabel.text = LanguageManager.Instance.GetTextValue("gallery_reward_rewardLabel");
            rewardDesc_1.text = LanguageManager.Instance.GetTextValue("gallery_reward_rewardDesc");

            int rewardRow = 0;
            // Girl ids 1 to 4 use reward row 0 and every later id uses row 1. For example, "005"
            // parses to 5 and picks row 1.
            if(int.Parse(currCharacterGallery.girlId) < 5)
            {
                rewardRow = 0;
            }
            else
            {
                rewardRow = 1;
            }

            // Exactly four tiers are written, so both label arrays and both table rows need at
            // least four entries.
            for (int i=0; i < 4; i++)
            {
                rewardDesc_Diamond[i].text = "x" + FieldGuideManager.Instance.diamondVal[rewardRow,i].ToString();
                rewardDesc_Relic[i].text = "x" + FieldGuideManager.Instance.relicVal[rewardRow,i].ToString();
            }
        }
    }
}
