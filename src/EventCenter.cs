/*
 * Runs a mode-1 level: it tracks the remaining paint on a slider, starts failure when the paint
 * runs out, rates and saves stars on a win, and drives the menu, settings, level-select and revive
 * buttons. Awake keeps a single static instance and reads this level's paint cost per gate from
 * the ScriptableObject table. Each GameComplete trigger then passes that cost to UpdateSlider.
 * Panel changes keep GameSettings.escapeType in step, and Update reads it so that failure starts
 * once. The static isShowMain decides whether Start shows the main menu or begins play at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EventCenter : MonoBehaviour
{
    #region UnityMethods
    void Awake()
    {
        //instance
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
        SetExpend();
    }

    // Start is called before the first frame update
    void Start()
    {
        levelText.text = "关卡 " + M1_GameManager.initLevel;
        gameCompleted.SetActive(false);
        // Paint starts full on every load of the level.
        colorAsset = fullAsset;
        // Performs the same steps as GameStart, without a click, when the level is entered from
        // level select or Next.
        if (!isShowMain)
        {
            menu.SetActive(false);
            isShowMain = false;
            slider.gameObject.SetActive(true);
            M1_GameManager.instance.StartCoroutine("CameraMovePause");
            GameSettings.instance.escapeType = EscapeType.Gaming;
        }
    }

    void SetExpend()
    {
        // The level number is the second space-separated word of the scene name: "Level 3" gives 3
        // and table index 2. A name without a space or a number there throws.
        int currentLevel = int.Parse(SceneManager.GetActiveScene().name.Split(' ')[1]);

        // From initLevel 18 upward, each gate costs 0.1 more than its table entry; an entry of 1.2
        // becomes 1.3.
        if (M1_GameManager.initLevel<18)
        {
            expend = expendColroPer.expendColroPer[currentLevel - 1];
            return;
        }
        expend = expendColroPer.expendColroPer[currentLevel - 1] + 0.1f;
    }

    // Update is called once per frame
    void Update()
    {
        //Failure Control
        if (slider.value <= 0)
        {
            // Failure starts only once: the shown failure panel blocks later frames, also while the
            // ad, the settings or the level picker is open from it, and SubMenu blocks it while
            // leaving the level.
            if (GameSettings.instance.escapeType != EscapeType.FailurePanel && GameSettings.instance.escapeType != EscapeType.SubMenu && !gameFailure.activeSelf)
            {
                // The coroutine is started by name on the game manager, so it runs on that object
                // rather than on this one.
                M1_GameManager.instance.StartCoroutine("Failure");
                GameSettings.instance.escapeType = EscapeType.FailurePanel;
            }
        }
        //给快捷键
        Yu_Util.FunctionDirectly(ADComplete);
    }

    private void OnDisable()
    {
        // Clearing the static lets the next scene's EventCenter take the instance in its Awake.
        instance = null;
    }
    #endregion

    #region Methods

    public void ShowWinPanel()
    {
        // Stars come from the absolute paint left out of 100, which equals the percentage because
        // fullAsset is 100.
        int star = RateStar(colorAsset);
        SaveStarNum(star);
        // Fills the first star images in order; stars needs at least three elements because
        // RateStar can return 3.
        for (int i = 0; i < star; i++)
        {
            stars[i].sprite = starSprite;
        }
        // A slider value of 0.347 shows as 35%.
        remainAsset.text = Mathf.Round(slider.value * 100) + "%";
        gameCompleted.SetActive(true);
    }
    /// <summary>
    /// 保存星星数量
    /// </summary>
    /// <param name="star">星星数量</param>
    void SaveStarNum(int star)
    {
        int level = M1_GameManager.initLevel;
        // The best result per level is kept under a key such as M1_Level7_Star, defaulting to 0,
        // and is only ever raised: a saved 2 stays when a later win earns 1.
        int saveStar = PlayerPrefs.GetInt("M1_Level" + level + "_Star", 0);

        if (star > saveStar)
        {
            PlayerPrefs.SetInt("M1_Level" + level + "_Star", star);
        }
    }

    /// <summary>
    /// 星星等级，根据完成时保留的颜料控制星星数量
    /// </summary>
    /// <param name="surplus"></param>
    /// <returns></returns>
    int RateStar(float surplus)
    {
        // A result of 35 or more gives 3 stars, 18 up to just under 35 gives 2, and anything lower
        // gives 1, so a win never scores 0.
        if (surplus >= 35)
        {
            return 3;
        }
        else if (surplus >= 18)
        {
            return 2;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// 更新颜料量
    /// </summary>
    /// <param name="expend"></param>
    public void UpdateSlider(float expend)
    {
        // colorAsset can drop below zero; the failure check in Update fires once the slider
        // reaches 0.
        colorAsset -= expend;
        slider.value = colorAsset / fullAsset;
        if (slider.value <= 0.35f)
        {
            slider.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 0, 0.5f);
        }
        // Both checks run, so at 0.18 or less the red tint replaces the yellow one; only
        // ADComplete sets the tint back to white.
        if (slider.value <= 0.18f)
        {
            slider.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 0, 0, 0.5f);
        }
    }
    #endregion

    #region Buttons   

    public void Home()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // Invoked on the persistent GameSettings after 0.2 s, so the click sound starts before the
        // scene changes.
        GameSettings.instance.Invoke("Home", 0.2f);
    }

    public void GameStart()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);

        menu.SetActive(false);
        isShowMain = false;
        slider.gameObject.SetActive(true);
        M1_GameManager.instance.StartCoroutine("CameraMovePause");
        GameSettings.instance.escapeType = EscapeType.Gaming;
    }

    public void ReGame()
    {
        // SubMenu is set before reloading so the failure check in Update stays off while the level
        // is being left.
        GameSettings.instance.escapeType = EscapeType.SubMenu;
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // isShowMain is static and survives the reload, so a level entered without the menu is
        // replayed without it.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void SettingsPressed()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // The state before settings is kept in M1_GameManager.temp, apart from GameSettings.temp
        // used by the level panel, so opening settings from the level panel does not overwrite the
        // level panel's saved state.
        M1_GameManager.instance.temp = GameSettings.instance.escapeType;
        GameSettings.instance.escapeType = EscapeType.Setup;
        settingsMenu.SetActive(true);
    }

    public void SettingsPanelBack()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // The panel closes and the saved state is restored 0.2 s after the click.
        Invoke("DelaySettingsPanelClose", 0.2f);
    }

    void DelaySettingsPanelClose()
    {
        GameSettings.instance.escapeType = M1_GameManager.instance.temp;
        settingsMenu.SetActive(false);
    }

    public void Next()
    {
        GameSettings.instance.escapeType = EscapeType.SubMenu;
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        gameCompleted.SetActive(false);
        M1_GameManager.instance.gameOverConfetti.SetActive(false);
        HoseControl.emit = false;
        M1_GameManager.SceneChoose();
    }

    /// <summary>
    /// 关卡选择按钮
    /// </summary>
    public void LevelSelectBtn()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        GameSettings.instance.temp = GameSettings.instance.escapeType;
        GameSettings.instance.escapeType = EscapeType.LevelSelect;
        // Highest unlocked level, defaulting to 1.
        int currentLevel = PlayerPrefs.GetInt("M1_Level", 1);
        if (setPanel_1 == null || setHolderPrefab == null)
        {
            return;
        }
        // Holders are built only while the first panel is empty, so later opens in the same scene
        // reuse them with their first unlock state. Levels 1 to 25 go to the first panel and 26 to
        // 50 to the second.
        if(setPanel_1.childCount == 0)
        {
            for (int i = 1; i < 51; i++)
            {
                if(i < 26)
                {
                    var go_1 = Instantiate(setHolderPrefab, setPanel_1);
                    go_1.GetComponent<UILevelHolder_M1>().SetData(i, currentLevel);
                }
                else
                {
                    var go_2 = Instantiate(setHolderPrefab, setPanel_2);
                    go_2.GetComponent<UILevelHolder_M1>().SetData(i, currentLevel);
                }
            }
        }

        menu.SetActive(false);
        mainPanel.SetActive(false);
        levelPanel.SetActive(true);
        
    }

    public void LevelPanelBack()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        Invoke("DelayClose", 0.2f);
    }
    void DelayClose()
    {
        GameSettings.instance.escapeType = GameSettings.instance.temp;
        mainPanel.SetActive(true);
        levelPanel.SetActive(false);
        // The main menu comes back only when no result panel is showing, so the failure or win
        // panel is not covered.
        if (!gameFailure.activeInHierarchy && !gameCompleted.activeInHierarchy)
        {
            menu.SetActive(true);
        }

    }
    /*Buy a little time now*/
    public void Revive()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // No ad is offered while the audit flag is set.
        if (!Assets.Scripts.Commom.AndroidUtil._isAudit)
        {
            var audio = FindObjectOfType<Com_Audio>();
            // Of the two callbacks, the first returns to the failure panel state and the second
            // revives through ADComplete; both turn the audio object back on.
            Assets.Scripts.Commom.AndroidUtil.callPay(Assets.Scripts.Commom.AndroidUtil.ACTION_AD_WATCH, new WatchingVedio(() =>
            {
                GameSettings.instance.escapeType = EscapeType.FailurePanel;
                audio.gameObject.SetActive(true);

            }, () =>
            {
                audio.gameObject.SetActive(true);
                ADComplete();
            }));

            // While the ad request runs, the audio object is switched off and the state is set to
            // AD.
            audio.gameObject.SetActive(false);
            GameSettings.instance.escapeType = EscapeType.AD;
        }
    }

    void ADComplete()
    {

        M1_GameManager.instance.gameStarted = true;
        // Also reachable with the Q key through Update. It needs an object tagged Player that has
        // Move and SwipeLogger components.
        instance.colorAsset = fullAsset;
        instance.slider.value = 1;
        GameSettings.instance.escapeType = EscapeType.Gaming;
        GameObject.FindGameObjectWithTag("Player").GetComponent<Move>().enabled = true;
        GameObject.FindGameObjectWithTag("Player").GetComponent<SwipeLogger>().enabled = true;
        slider.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        instance.gameFailure.SetActive(false);
    }
    #endregion

    #region Fields
    public static EventCenter instance;

    public GameObject gameCompleted;
    public GameObject gameFailure;

    public GameObject menu;

    public GameObject mainPanel;
    public GameObject settingsMenu;
    public GameObject levelPanel;
    public Text levelText;
    public Text remainAsset;
    public Slider slider;
    public Image[] stars;
    public Sprite starSprite;

    public ExpendColroPer expendColroPer;
    public float expend;

    //Set Panel
    public Transform setPanel_1;
    public Transform setPanel_2;
    public GameObject setHolderPrefab;

    /// <summary>
    /// Paint level in the same units as the per-gate cost; fullAsset is the amount a full slider
    /// stands for.
    /// </summary>
    float colorAsset = 100;
    float fullAsset = 100;

    /// <summary>
    /// Static, so it survives scene loads: true makes Start show the main menu, and false starts
    /// play at once.
    /// </summary>
    static public bool isShowMain = true;
    #endregion
}
