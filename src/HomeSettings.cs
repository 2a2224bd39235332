/*
 * Opens and closes the home screen's settings panel and hides the settings button while the panel
 * is open. Setting escapeType to HomeSettings lets GameSettings route Escape to BackPressed.
 */
using UnityEngine;

public class HomeSettings : MonoBehaviour
{
    public GameObject settingsMenu;
    public GameObject SettingBtn;

    public void SettingsPressed()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        GameSettings.instance.escapeType = EscapeType.HomeSettings;
        SettingBtn.SetActive(false);
        settingsMenu.SetActive(true);
    }

    public void BackPressed()
    {
        GameSettings.instance.escapeType = EscapeType.Home;
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        SettingBtn.SetActive(true);
        settingsMenu.SetActive(false);
    }
}
