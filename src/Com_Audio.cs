/*
 * Keeps one persistent audio manager and publishes its AudioSources and clips through static
 * fields, so any script can play sounds without holding a reference. Awake removes later copies,
 * sets the source statics and keeps the object across scene loads. Start copies the clips and
 * applies the saved music and sound switches from GameSettings. SoundDuring and VibrateDuring drop
 * repeated requests using a flag that a timed Invoke clears.
 */
using UnityEngine;
/// <summary>
/// 该类用于控制游戏内声音和震动的播放，音效集中由该类管理，调用该类实现
/// </summary>

public class Com_Audio : MonoBehaviour
{
    //sources
    public static AudioSource AudShot;
    public static AudioSource Water;
    public static AudioSource Bg;
    public AudioSource as_audShot;
    public AudioSource as_bg;
    public AudioSource as_water;
    //clips

    //sound
    public AudioClip ac_clean_;
    public AudioClip ac_dust_;

    public AudioClip ac_congratulation_;
    public AudioClip ac_failure_;
    public AudioClip ac_switchFace_;
    public AudioClip ac_electricity_;
    public AudioClip ac_boom_;
    public AudioClip ac_water_;
    public AudioClip ac_button_;
    public AudioClip ac_switch_;
    //static clips 
    public static AudioClip AC_Dust;
    public static AudioClip AC_Congratulation;
    public static AudioClip AC_Failure;
    public static AudioClip AC_SwitchFace;
    public static AudioClip AC_Electricity;
    public static AudioClip AC_Boom;
    public static AudioClip AC_Water;
    public static AudioClip AC_Clean;
    public static AudioClip AC_Switch;
    public static AudioClip AC_Button;
    //flags
    public static bool isAudioShotPlaying;

    public static Com_Audio Instance { get { return _instance; } }

    #region unity methods
    void Awake()
    {
        
        // The count includes this object, so a copy arriving with a later scene destroys itself
        // and the first one keeps its statics.
        if (FindObjectsOfType(typeof(Com_Audio)).Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        //instance:
        _instance = this;
        AudShot = as_audShot;
        Bg = as_bg;
        Water = as_water;
        DontDestroyOnLoad(gameObject);

    }

    void OnEnable()
    {

    }

    // Use this for initialization
    void Start()
    {
        // The clip statics stay null until this Start runs.
        AC_Clean = ac_clean_;
        AC_Congratulation = ac_congratulation_;
        AC_SwitchFace = ac_switchFace_;
        AC_Electricity = ac_electricity_;
        AC_Boom = ac_boom_;
        AC_Water = ac_water_;
        AC_Button = ac_button_;
        AC_Water = ac_water_;
        AC_Dust = ac_dust_;
        AC_Failure = ac_failure_;
        AC_Switch = ac_switch_;

        
        SetBgm();
        SetSounds();
    }
    #endregion
    #region Methods
    void SetBgm()
    {
        
        if (GameSettings.bl_SetBgm)
        {
            Bg.Play();
        }
        else
        {
            Bg.Stop();
        }
    }

    void SetSounds()
    {
        if (GameSettings.bl_SetSounds)
        {
            // Disabling the one-shot source mutes every sound played through AudShot and leaves
            // the music source alone.
            AudShot.enabled = true;
        }
        else
        {
            AudShot.enabled = false;
        }
    }

    public void Button()
    {
       AudShot.PlayOneShot(AC_Button);
    }

    public void SoundDuring(AudioClip audioClip, int vibDuring, float duringTime)
    {

        // Calls made while the flag is set are dropped; with duringTime 0.5, a second call 0.3 s
        // later plays nothing.
        if (!isSoundPlaying)
        {
            isSoundPlaying = true;
            AudShot.PlayOneShot(audioClip);
            //Vibrate
            if (GameSettings.bl_SetVib)
            {
                Assets.Scripts.Commom.AndroidUtil.Vibrate(vibDuring);
            }
            // Invoke finds the method by name, so renaming CountDown_S would leave the flag set
            // and keep all later sounds blocked.
            Invoke("CountDown_S", duringTime);

        }

    }

    public void VibrateDuring(float duringTime)
    {
        if (!isVibrating)
        {
            if (GameSettings.bl_SetVib)
            {
                Handheld.Vibrate();
            }
            // The flag is set even when vibration is off in settings, so the blocking window runs
            // either way.
            isVibrating = true;
            Invoke("CountDown_V", duringTime);
        }
    }
    void CountDown_S()
    {
        isSoundPlaying = false;
    }

    void CountDown_V()
    {
        isVibrating = false;
    }
    #endregion

    #region PivateFields
    static Com_Audio _instance;
    bool isSoundPlaying, isVibrating;
    #endregion
}
