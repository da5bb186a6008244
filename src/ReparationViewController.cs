using UnityEngine;

namespace Alritix.AOM
{
    /// <summary>
    /// Offers the reparation of the current version; it is claimed once per version, under
    /// Reparation_PP_KEY followed by the version.
    /// </summary>
    public class ReparationViewController : UIOverlayViewController
    {
        public static readonly string Reparation_PP_KEY = "PP_REPARATION_";

        /// <summary>
        /// Diamonds given as the reparation.
        /// </summary>
        private const int ReparationDiamond = 100;

        /// <summary>
        /// Gives the reparation, marks this version's reparation as claimed so that the board is
        /// not offered again, and closes.
        /// </summary>
        public void ClaimReparation()
        {
            PlayerPrefs.SetInt(Reparation_PP_KEY + VersionCheckerManager.Instance.CurrentVersion, 1);
            AOMStoreInventory.GiveDiamond(ReparationDiamond);
            CloseView();
        }
    }
}
