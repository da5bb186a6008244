/*
 * Shows one artifact's detail overlay and lets the player salvage it for diamonds. The caller sets
 * the artifact with SetMoetifactItem, then calls InitView, which renders the view and subscribes
 * the render to language changes. CloseView removes that subscription. The level shown is the
 * artifact's balance, which drives the effect texts, which sections are visible, and whether
 * salvage is offered.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SmartLocalization;

namespace Alritix.AOM
{
    public class MoetifactDetailViewController : UIOverlayViewController
    {
        public Text name;
        public Text levelText;
        public Text currentEffectValue;
        public Text currentAllDamage;
        public Text baseEffectValue;
        public Text baseAllDamage;
        public Text artifactDescription;
        public Text diamondPrice;
        public Text relicEarn;
        public Image icon;

        public Text menuLabel;
        public Text nextLevelLabel;
        public Text btnLabel_Salvage;
        public Text btnLabel_BreakDownDesc;

        /// <summary>
        /// Must be set before InitView, because RenderMoetifactDetail reads it on its first line.
        /// </summary>
        private ArtifactVG item;

        public Image lockedImage;
        public GameObject salvageBtn;
        public GameObject subContentBG;

        /// <summary>
        /// Icons from the artifact sprite sheet, with their names at matching indices, loaded the
        /// first time this instance renders and reused afterwards.
        /// </summary>
        Sprite[] thumbnailIcon;
        string[] thumbnailIconName;

        public override void InitView(UIViewController previousUIOverlayView = null, bool pause = false)
        {
            base.InitView(previousUIOverlayView, pause);
            RenderMoetifactDetail();
            EventManager.OnLanguageChange += RenderMoetifactDetail;
        }

        public void SetMoetifactItem(ArtifactVG item)
        {
            this.item = item;
        }

        private void RenderMoetifactDetail()
        {
            name.text = LanguageManager.Instance.GetTextValue(item.ItemId + "_name");

            // At full level a balance of 5 with MaxLevel 5 reads "5 Max Level"; otherwise the text
            // is the number followed by a space.
            levelText.text = item.GetBalance()
                + " "
                + ((item.GetBalance() == item.MaxLevel) ? "Max Level" : string.Empty);

            // A balance of zero means not owned, so the current values are shown as "0" rather
            // than computed.
            if (item.GetBalance() > 0)
            {
                // Effect values are fractions shown as percentages. An EffectValue of 0.15 fills
                // the localized template's placeholder with "15".
                currentEffectValue.text = string.Format(
                    LanguageManager.Instance.GetTextValue(item.ItemId + "_skill_desc"),
                    (item.EffectValue * 100f).ToString()
                );
                currentAllDamage.text = string.Format(
                    LanguageManager.Instance.GetTextValue("Artifact_all_dmg"),
                    (item.AllDamageValue * 100f).ToString()
                );
            }
            else
            {
                currentEffectValue.text = string.Format(
                    LanguageManager.Instance.GetTextValue(item.ItemId + "_skill_desc"),
                    "0"
                );
                currentAllDamage.text = string.Format(
                    LanguageManager.Instance.GetTextValue("Artifact_all_dmg"),
                    "0"
                );
            }

            baseEffectValue.text = string.Format(
                LanguageManager.Instance.GetTextValue(item.ItemId + "_skill_desc"),
                (item.BaseEffectValue * 100f).ToString()
            );
            baseAllDamage.text = string.Format(
                LanguageManager.Instance.GetTextValue("Artifact_all_dmg"),
                (item.BaseAllDamageValue * 100f).ToString()
            );

            diamondPrice.text = UnitConverter.ConverterDoubleToString(ArtifactCore.Instance.SalvageCost(item));
            relicEarn.text = UnitConverter.ConverterDoubleToString(ArtifactCore.Instance.RelicEarnFromSalvage(item));

            artifactDescription.text = LanguageManager.Instance.GetTextValue(item.ItemId + "_desc");

            // The sheet is loaded on first render only; later renders, such as after a language
            // change, reuse the cached arrays.
            if (thumbnailIcon == null && thumbnailIconName == null)
            {
                thumbnailIcon = Resources.LoadAll<Sprite>("Sprites/table_ui_artifact/table_ui_artifact");
                thumbnailIconName = new string[thumbnailIcon.Length];

                for (int i=0; i < thumbnailIconName.Length; i++)
                {
                    thumbnailIconName[i] = thumbnailIcon[i].name;
                }
            }

            // The sprite whose name equals the item id is the icon.
            icon.sprite = thumbnailIcon[Array.IndexOf(thumbnailIconName, item.ItemId)];

            menuLabel.text = LanguageManager.Instance.GetTextValue("artifact_menu_title");
            nextLevelLabel.text = LanguageManager.Instance.GetTextValue("artifact_next_level_label");
            btnLabel_Salvage.text = LanguageManager.Instance.GetTextValue("artifact_btn_salvage_label");
            btnLabel_BreakDownDesc.text = LanguageManager.Instance.GetTextValue("artifact_btn_break_down_label");

            // At max level the next-level section and the base effect lines are hidden.
            subContentBG.SetActive(item.GetBalance() != item.MaxLevel);
            nextLevelLabel.gameObject.SetActive(item.GetBalance() != item.MaxLevel);
            baseEffectValue.gameObject.SetActive(item.GetBalance() != item.MaxLevel);
            baseAllDamage.gameObject.SetActive(item.GetBalance() != item.MaxLevel);

            // The lock overlay shows only while the artifact is unowned.
            lockedImage.gameObject.SetActive(item.GetBalance() <= 0);

            salvageBtn.SetActive(item.GetBalance() > 0);
            // The button's own highlighted and pressed sprites are reused as the affordable and
            // unaffordable looks. The sprite is swapped only when it differs from the current one.
            if (AOMStoreInventory.GetDiamondBalance() >= ArtifactCore.Instance.SalvageCost(item))
            {
                if (salvageBtn.GetComponent<Image>().sprite != salvageBtn.GetComponent<Button>().spriteState.highlightedSprite)
                {
                    salvageBtn.GetComponent<Image>().sprite = salvageBtn.GetComponent<Button>().spriteState.highlightedSprite;
                }
            }
            else
            {
                if (salvageBtn.GetComponent<Image>().sprite != salvageBtn.GetComponent<Button>().spriteState.pressedSprite)
                {
                    salvageBtn.GetComponent<Image>().sprite = salvageBtn.GetComponent<Button>().spriteState.pressedSprite;
                }
            }
        }

        /// <summary>
        /// Repeats the diamond check made during rendering. If the player can afford the salvage, a
        /// confirm view is opened with this artifact and this view as its previous view; otherwise
        /// the shop opens.
        /// </summary>
        public void SalvageMoetifact()
        {
            if (AOMStoreInventory.GetDiamondBalance() >= ArtifactCore.Instance.SalvageCost(item))
            {
                GameObject salvageConfirmView = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/SalvageConfirmMenuView"));
                if (salvageConfirmView)
                {
                    SalvageConfirmViewController salvageConfirmViewController = salvageConfirmView.GetComponent<SalvageConfirmViewController>();
                    salvageConfirmViewController.SetMoetifactItem(item);
                    salvageConfirmViewController.InitView(this, false);
                }
            }
            else
            {
                OpenShopMenu();
            }
        }

        public void OpenShopMenu()
        {
            Instantiate(Resources.Load("UI/Prefab/ShopOverlay/ShopMenu"));
        }

        public override void CloseView()
        {
            // Removes the handler InitView added, so a closed view is no longer redrawn on a
            // language change.
            EventManager.OnLanguageChange -= RenderMoetifactDetail;
            base.CloseView();
        }
    }
}
