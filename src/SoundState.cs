/*
 * Toggle button for sound effects. OnEnable shows the sprite matching GameSettings.bl_SetSounds,
 * and ClickSounds flips the flag, enables or disables the AudShot and Water audio sources, and
 * saves 1 or 0 under "bl_SetSounds".
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundState : MonoBehaviour 
{
	public Sprite sprite_On;
	public Sprite sprite_Off;
	private Image image;

    private void Awake()
    {
        image = transform.GetComponent<Image>();
    }

    private void OnEnable()
    {
	    if (GameSettings.bl_SetSounds)
	    {
		    image.sprite = sprite_On;
	    }
	    else
	    {
		    image.sprite = sprite_Off;
	    }
    }


	public void ClickSounds () 
	{
		GameSettings.bl_SetSounds = !GameSettings.bl_SetSounds;
		//在选项中设置 启用/禁用 声音
		if(GameSettings.bl_SetSounds)
		{
			Com_Audio.AudShot.enabled = true;
			Com_Audio.Water.enabled = true;
			image.sprite=sprite_On;
		}
		else
		{
			Com_Audio.AudShot.enabled = false;
			Com_Audio.Water.enabled = false;
			image.sprite = sprite_Off;
		}

		PlayerPrefs.SetInt("bl_SetSounds", GameSettings.bl_SetSounds ? 1 : 0);
		// Runs after the toggle, so switching sound off disables AudShot first and this click is
		// silent.
		Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
	}
	
}
