/*
 * Shows the relic breakdown for a prestige and starts the prestige when confirmed.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System.Collections.Generic;

namespace Alritix.AOM
{
    public class PrestigeDetailViewController : UIOverlayViewController
    {
        public GameObject cancelBtn;
        public GameObject confirmBtn;
        
        public Text heroLevelBonus;
        public Text stageCompletionBonus;
        public Text fullTeamBonus;
        public Text totalRelics;
        
        public override void InitView(UIViewController previousUIOverlayView = null, bool pause = false)
        {
            base.InitView(previousUIOverlayView, pause);

            // Item 0 is shown as the hero level bonus and item 1 as the stage completion bonus.
            IList<int> calculation = AvatarCore.Instance.RelicForPrestige();

            heroLevelBonus.text = calculation[0].ToString();
            stageCompletionBonus.text = calculation[1].ToString();
			// With every hero alive, the bonus equals the sum and the total doubles. For example,
			// 30 and 20 give a bonus of 50 and a total of 100; otherwise the bonus is 0 and the
			// total is 50.
			fullTeamBonus.text = (HeroCore.Instance.AllHeroAlive ? calculation[0] + calculation[1] : 0).ToString();
            totalRelics.text = ((calculation[0] + calculation[1]) * (HeroCore.Instance.AllHeroAlive ? 2 : 1)).ToString();
        }

        public void Prestige()
        {
			// The view closes first, then the hidden menu closes and the animation plays, each
			// only when its instance exists.
			CloseView();
			if(HiddenMenu.instance != null)
				HiddenMenu.instance.CloseHiddenMenu();

			if(GameManager.instance != null)
				GameManager.instance.PlayPrestigeAnimation();
        }
    }
}
