/*
 * Toggle button for vibration that only flips GameSettings.bl_SetVib, saves it under "bl_SetVib"
 * and swaps the sprite. M3_GameManager checks the flag before each Handheld.Vibrate.
 */
using UnityEngine;
using UnityEngine.UI;

public class VibrateState : MonoBehaviour 
{
    public Sprite sprite_On;
    public Sprite sprite_Off;
    private Image image;

    private void Awake()
    {
        image = transform.GetComponent<Image>();
    }

    /// <summary>
    /// Runs on every enable rather than once, so the sprite is resynced with the flag each time the
    /// object is shown.
    /// </summary>
    private void OnEnable()
    {
        if (GameSettings.bl_SetVib)
        {
            image.sprite = sprite_On;
        }
        else
        {
            image.sprite = sprite_Off;
        }
    }

    public void ClickVibrate()
    {
        GameSettings.bl_SetVib = !GameSettings.bl_SetVib;
        if (GameSettings.bl_SetVib)
        {
            image.sprite = sprite_On;
        }
        else
        {
            image.sprite = sprite_Off;
        }
        PlayerPrefs.SetInt("bl_SetVib", GameSettings.bl_SetVib?1:0);
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
    }
}
