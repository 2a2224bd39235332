/*
 * Keeps one persistent settings object that loads the vibration, music and sound switches from
 * PlayerPrefs, applies the music switch and routes the Escape key by the current escapeType. Other
 * screens set escapeType as their panels open and close, and temp holds a state to return to. The
 * mode buttons set the state to SubMenu and open a mode's scene. Home clears the manager objects
 * and returns to the Home scene.
 */
using Assets.Scripts.Commom;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSettings : MonoBehaviour
{
    public static GameSettings instance;
    public static bool bl_SetVib = true;
    public static bool bl_SetBgm = true;
    public static bool bl_SetSounds = true;

    public EscapeType escapeType = EscapeType.Gaming;
    public EscapeType temp;

    private void Awake()
    {
        //instance
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // The duplicate's whole GameObject goes, before it keeps itself or restarts the music.
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        //initialize the saved player settings:
        bl_SetVib = PlayerPrefs.GetInt("bl_SetVib", 1) == 1 ? true : false;
        bl_SetBgm = PlayerPrefs.GetInt("bl_SetBgm", 1) == 1 ? true : false;
        bl_SetSounds = PlayerPrefs.GetInt("bl_SetSounds", 1) == 1 ? true : false;
        //control the bgm:
        if (bl_SetBgm)
        {

            // Com_Audio.Bg must already have been set by Com_Audio's Awake when this runs.
            Com_Audio.Bg.Play();
        }
        else
        {
            Com_Audio.Bg.Pause();

        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        //Listen to the escape button controlling the logic of the games
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EscapeButton();
        }
    }

    /// <summary>
    /// 根据各模式下的escape来控制返回逻辑
    /// </summary>
    void EscapeButton()
    {
        // Only the three listed states react; in any other state Escape does nothing.
        switch (escapeType)
        {
            case EscapeType.Home:
                AndroidUtil.callAndroid(AndroidUtil.ACTION_EXIT_BACK);
                break;
            case EscapeType.SubMenu:
                Home();
                break;
            case EscapeType.HomeSettings:
                // Needs a HomeSettings object in the scene.
                FindObjectOfType<HomeSettings>().BackPressed();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 按钮切换四个场景
    /// </summary>
    public void Mode1Btn()
    {
        instance.escapeType = EscapeType.SubMenu;
        M1_GameManager.SceneChoose();
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
    }

    public void Mode2Btn()
    {
        instance.escapeType = EscapeType.SubMenu;
        M2_GameManager.isShowMain = true;
        // Modes 2 and 3 set their manager's isShowMain and take initLevel from saved progress,
        // defaulting to 1, before loading the scene.
        M2_GameManager.initLevel = PlayerPrefs.GetInt("M2_Level", 1);
        SceneManager.LoadScene("M2_Level");
        // The click still plays because LoadScene completes after this frame's code and the audio
        // object persists across loads.
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
    }
    public void Mode3Btn()
    {
        instance.escapeType = EscapeType.SubMenu;
        M3_GameManager.isShowMain = true;
        M3_GameManager.initLevel = PlayerPrefs.GetInt("M3_Level", 1);
        SceneManager.LoadScene("M3_Level");
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
    }

    public void Home()
    {
        instance.escapeType = EscapeType.Home;
        M2_GameManager.isShowMain = true;
        EventCenter.isShowMain = true;
        // Every object tagged Manager is destroyed before loading Home, so none of them carries
        // into it.
        var managers = GameObject.FindGameObjectsWithTag("Manager");
        foreach (var manager in managers)
        {
            Destroy(manager);
        }
        SceneManager.LoadScene("Home");
    }
}
