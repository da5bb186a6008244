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
        /// Marks this version's reparation as claimed so that the board is not offered again, and
        /// closes.
        /// </summary>
        public void ClaimReparation()
        {
            PlayerPrefs.SetInt(Reparation_PP_KEY + VersionCheckerManager.Instance.CurrentVersion, 1);
            CloseView();
        }
    }
}
