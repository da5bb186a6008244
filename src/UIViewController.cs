using UnityEngine;

namespace Alritix.AOM
{
    /// <summary>
    /// Base of every view: the overlays shown over the game and the pages of the field guide.
    /// An overlay remembers the view it was opened from as a UIViewController.
    /// </summary>
    public class UIViewController : MonoBehaviour
    {
    }
}
