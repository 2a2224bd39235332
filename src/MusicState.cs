/*
 * Toggle button for background music. OnEnable shows the sprite matching the static
 * GameSettings.bl_SetBgm, and ClickBgm flips the flag, plays or pauses Com_Audio.Bg, and saves the
 * choice as 1 or 0 under "bl_SetBgm".
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicState : MonoBehaviour
{
    public Sprite sprite_On;
    public Sprite sprite_Off;
    private Image image;

    private void Awake()
    {
        Debug.Log("Awake");
        image = transform.GetComponent<Image>();
    }

    private void OnEnable()
    {
        if (GameSettings.bl_SetBgm)
        {
            image.sprite = sprite_On;
        }
        else
        {
            image.sprite = sprite_Off;
        }
    }


    public void ClickBgm()
    {
        //播放背景音乐
        GameSettings.bl_SetBgm = !GameSettings.bl_SetBgm;
        if (GameSettings.bl_SetBgm)
        {
            Com_Audio.Bg.Play();
            image.sprite = sprite_On;
        }
        else
        {
            // Pause keeps the playback position, so turning the music back on resumes it rather
            // than restarting it.
            Com_Audio.Bg.Pause();
            image.sprite = sprite_Off;
        }

        PlayerPrefs.SetInt("bl_SetBgm", GameSettings.bl_SetBgm ? 1 : 0);
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
    }
}
