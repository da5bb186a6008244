/*
 * Lets the player set a name stored in PlayerPrefs, using "Hero" when none is saved. Confirming
 * saves the typed text, or keeps the current name if the field is empty, then hides the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Alritix.AOM
{
  public class NameSettingManager : MonoBehaviour
  {
    public string currentPlayerName;
    public InputField nameField;
    public Text placeHolder_Text;

    void Start()
    {
      currentPlayerName = PlayerPrefs.GetString("PLAYER_NAME", "Hero");
      placeHolder_Text.text = currentPlayerName + " (Name Here)";
    }

    public void ComfirmSetting()
    {
      SoundManager.instance.PlaySoundWithType(SoundType.ButtonTouch_1);

      try
      {
        // Empty input re-saves the current name, so the stored value is never empty unless it was
        // empty before.
        if (nameField.text.Length > 0)
        {
          PlayerPrefs.SetString("PLAYER_NAME", nameField.text);
        }
        else
        {
          PlayerPrefs.SetString("PLAYER_NAME", currentPlayerName);
        }

        PlayerPrefs.Save();
        currentPlayerName = PlayerPrefs.GetString("PLAYER_NAME", currentPlayerName);
      }
      catch (Exception)
      {
      }

      gameObject.SetActive(false);
    }

    public void Cancel()
    {
      // Closes without saving, so the typed text is discarded.
      gameObject.SetActive(false);
    }
  }
}
