using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alritix.AOM
{
    /// <summary>
    /// Offers to revive a dead hero at once for diamonds, one per minute still to wait; it closes
    /// by itself when the hero comes back.
    /// </summary>
    public class HeroDeadViewController : UIOverlayViewController
    {
        public Text reviveTimeText;
        public Text reviveCostText;

        private int heroIdx;

        /// <summary>
        /// Chooses the hero; called before InitView.
        /// </summary>
        public void SetHeroIdx(int heroIdx)
        {
            this.heroIdx = heroIdx;
        }

        void Update()
        {
            if (HeroCore.Instance.HeroAlive[heroIdx])
            {
                CloseView();
                return;
            }

            reviveTimeText.text = UnitConverter.SecondsToMinsAndSeconds(RemainingSeconds());
            reviveCostText.text = ReviveCost().ToString();
        }

        /// <summary>
        /// Revives the hero for the diamonds it costs now; short players are sent to the shop.
        /// </summary>
        public void ReviveHero()
        {
            if (HeroCore.Instance.ReviveHero(heroIdx, ReviveCost()))
            {
                CloseView();
            }
            else
            {
                Instantiate(Resources.Load("UI/Prefab/ShopOverlay/ShopMenu"));
            }
        }

        private double RemainingSeconds()
        {
            DateTime reviveTime;
            HeroCore.Instance.HeroReviveTime.TryGetValue(heroIdx, out reviveTime);
            return Math.Max(0, (reviveTime - DateTime.Now).TotalSeconds);
        }

        /// <summary>
        /// One diamond per started minute still to wait, at least one.
        /// </summary>
        private int ReviveCost()
        {
            return Math.Max(1, (int)Math.Ceiling(RemainingSeconds() / 60));
        }
    }
}
