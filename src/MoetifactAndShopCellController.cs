/*
 * A shop or artifact cell that, when clicked, plays a click sound and opens the detail overlay for
 * the artifact it holds.
 */
using UnityEngine;
using Soomla.Store;

namespace Alritix.AOM
{
  public class MoetifactAndShopCellController : MonoBehaviour
  {
    public ArtifactVG item;

    public void OpenArtifactMenu()
    {
      // A cell with no item assigned does nothing, not even the click sound.
      if (item != null)
      {
        SoundManager.instance.PlaySoundWithType(SoundType.ButtonTouch_1);

        GameObject go_MoetifactMenu = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/MoetifactMenuView"));
        // The item is set before InitView so the overlay renders that artifact.
        go_MoetifactMenu.GetComponent<MoetifactDetailViewController>().SetMoetifactItem(item);
        go_MoetifactMenu.GetComponent<MoetifactDetailViewController>().InitView(null, false);
      }
    }
  }
}
