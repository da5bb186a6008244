/*
 * Base panel toggle: showing a menu activates its panel and plays a popup sound, and hiding it
 * deactivates the panel; both methods are virtual so subclasses can extend them.
 */
using UnityEngine;

namespace Alritix.AOM
{
  public class MenuManager : MonoBehaviour
  {
    public GameObject menuPanel;

    public virtual void ShowMenu()
    {
      menuPanel.SetActive(true);
      SoundManager.instance.PlaySoundWithType(SoundType.PopupShow_1);
    }

    public virtual void HideMenu(bool haveSFX)
    {
      // haveSFX is not used here, so hiding is always silent unless a subclass overrides this.
      menuPanel.SetActive(false);
    }
  }
}
