using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace Alritix.AOM
{
    /// <summary>
    /// Lists a hero's passive skills, each marked locked until the hero has unlocked it.
    /// </summary>
    public class HeroSkillDetailViewController : UIOverlayViewController
    {
        public Text heroName;
        public Text heroLevel;
        public Text[] skillNames;
        public GameObject[] skillLocks;

        /// <summary>
        /// Shows the skills of the hero at this index of HeroAssets.Heroes.
        /// </summary>
        public void SetHero(int heroIdx)
        {
            CharacterLevelVG hero = HeroAssets.Heroes[heroIdx];
            heroName.text = LanguageManager.Instance.GetTextValue(hero.ItemId + "_name");
            heroLevel.text = "Lv. " + hero.GetBalance();

            for (int i = 0; i < skillNames.Length && i < HeroAssets.HeroSkillsByHeroId[hero.ItemId].Count; i++)
            {
                HeroPassiveSkillVG skill = HeroAssets.HeroSkillsByHeroId[hero.ItemId][i];
                skillNames[i].text = LanguageManager.Instance.GetTextValue(skill.ItemId + "_name");
                skillLocks[i].SetActive(skill.GetBalance() <= 0);
            }
        }
    }
}
