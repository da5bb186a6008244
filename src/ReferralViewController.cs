using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace Alritix.AOM
{
    public class ReferralViewController : UIOverlayViewController
    {
        public Text user_id;
        public Text referralMsg;

        public override void InitView(UIViewController previousUIOverlayView = null, bool pause = false)
        {
            base.InitView(previousUIOverlayView, pause);

            user_id.text = BranchManager.instance.UserID;
        }

        public void ShareReferralCode()
        {
            // The receiver recognises the link by the ALRITIX_CHECK marker together with the
            // sharer's user id in the metadata.
            BranchUniversalObject universalObject = new BranchUniversalObject();
            universalObject.canonicalIdentifier = "alritix/attackonmoe";
            universalObject.title = "Attack On Moe";
            universalObject.contentDescription = "Good Game !!";
            universalObject.metadata.Add("ALRITIX_CHECK", "TRUE");
            universalObject.metadata.Add("USER_ID", user_id.text);

            // Create and fill a link properties object
            BranchLinkProperties linkProperties = new BranchLinkProperties();
            linkProperties.feature = "sharing";
            linkProperties.channel = "facebook";

            // Create the branch link using the settings and properties defined above
            Branch.getShortURL(universalObject, linkProperties, (url, error) =>
            {
                // The share sheet opens only after a short link has been created; on failure the
                // error is logged and nothing is shared.
                if (error != null)
                {
                    Debug.LogError("Branch.getShortURL failed: " + error);
                }
                else
                {
                    NativeShare.Share(universalObject.title, universalObject.title + "\n" + url, string.Empty, string.Empty);
                }
            });
        }

        public override void CloseView()
        {
            base.CloseView();
        }
    }
}
