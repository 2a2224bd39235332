/*
 * Drives one level. It shows the menu or starts play directly, drains a water meter while the
 * water particle system emits, and ends the round either in failure, when the meter empties or
 * Accident fires, or in success through GameCompleted, which rates stars by remaining water and
 * saves progress to PlayerPrefs. Only the first instance is kept as the static instance, and the
 * static isShowMain and initLevel outlive scene reloads, which is how a restart skips the menu and
 * Next picks the level. Escape, settings and level-select buttons route through
 * GameSettings.instance.escapeType, with temp holding the state to return to when a panel closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class M3_GameManager : MonoBehaviour
{
    public GameObject completedPanel;
    public GameObject mainMenu;
    public GameObject failurePanel;
    public GameObject settingsMenu;
    public Image[] stars = new Image[3];

    /// <summary>
    /// Static, so it survives ReGame's scene reload. GameStart sets it false so a failure restart
    /// goes straight into play, while Escape during play sets it true to bring the menu back.
    /// </summary>
    public static bool isShowMain = true;
    /// <summary>
    /// Level number shown in levelText and used in the PlayerPrefs progress and star keys. Next
    /// changes it before loading the level scene.
    /// </summary>
    public static int initLevel = 1;

    [Header("Particle")] [Space(10)] public GameObject gameOverConfetti;

    public GameObject dustParticle;
    /// <summary>
    /// Water units removed per FixedUpdate while spraying. At Unity's default 0.02 s fixed step
    /// that is 5 units per second, so a full tank of 100 lasts 20 seconds.
    /// </summary>
    private float loseSpeed = 0.1f;
    [Space(10)] public GameObject menu;
    [Space(10)] public Transform plane;

    private Transform houseTra;
    private Transform mainCamera;
    private Transform hose;
    /// <summary>
    /// Offset currently added to the camera by Shake, kept so the next frame can subtract it before
    /// adding a new one.
    /// </summary>
    Vector3 deltaPos = Vector3.zero; // 晃动幅度，PS：该值结果应为一个可量化的值	


    [Space(10)] public Text levelText;

    public Text completeText;
    public Sprite starSprite;
    /// <summary>
    /// Remaining water from 0 to 100, which waterSlider mirrors as 0 to 1.
    /// </summary>
    private float waterAsset = 100f;
    public Slider waterSlider;
    [HideInInspector] public bool gaming;
    /// <summary>
    /// While true, Update eases the camera and hose toward their play positions. CameraMovePause
    /// holds it on for one second.
    /// </summary>
    [HideInInspector] public bool camerPos;

    public ParticleSystem waterParticle;
    public ParticleSystem electricityParticle;
    public ParticleSystem explosionParticle;

    private Color color1, color2, color3, color4, color5;
    private Color trailColor1, trailColor2, trailColor3, trailColor4, trailColor5;

    public HouseAsset houseAsset;

    public static M3_GameManager instance;

    private void Awake()
    {
        // Keeps the first instance. A later duplicate removes only this component, not its
        // GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this);
        }

        if (FindObjectOfType<GameSettings>()) { }
    }

    [SerializeField]
    private GameObject setHolderPrefab;

    [SerializeField]
    private Transform setPanel_1, setPanel_2;

    public GameObject levelPanel;

    void Start()
    {
        completedPanel.SetActive(false);
        failurePanel.SetActive(false);
        settingsMenu.SetActive(false);
        ColorControl.WaterEmit(false);
        gameOverConfetti.SetActive(false);
        levelText.text = "关卡 " + initLevel;
        // The same start-of-play setup as GameStart, taken when the scene is reloaded with
        // isShowMain already false.
        if (!isShowMain)
        {
            GameSettings.instance.escapeType = EscapeType.Gaming;
            isShowMain = false;
            gaming = true;
            menu.SetActive(false);
            waterSlider.gameObject.SetActive(true);
            // The coroutine sets camerPos at once, but Update first runs after Start returns, so
            // mainCamera and hose below are assigned before CameraMoveFront uses them.
            StartCoroutine(nameof(CameraMovePause));
        }

        mainCamera = Camera.main.transform;
        hose = FindObjectOfType<HoseControl>().transform;
        houseTra = HouseScript.instance.transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (camerPos)
        {
            CameraMoveFront(mainCamera, hose);
        }


        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EscapeButton();
        }

        // Q, W and R call Accident, ADComplete and InsWater directly, whatever the gaming flag
        // says.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            Accident();
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            ADComplete();
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            StartCoroutine(InsWater());
        }


        //如果游戏未开始就返回
        if (gaming == false) return;
        //黄色警报
        if (waterSlider.value <= 0.35f)
        {
            // The thresholds 0.35 and 0.18 are the same fractions as RateStar's 35 and 18 water
            // units. Red is tested after yellow, so it wins at 0.18 or less, and the color goes
            // back to white only in ADComplete.
            waterSlider.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 0, 0.5f);
        }

        //红色警报
        if (waterSlider.value <= 0.18f)
        {
            waterSlider.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 0, 0, 0.5f);
        }

        // Clearing gaming makes this branch run once, since Update returns early from then on.
        if (waterSlider.value <= 0f)
        {
            // 游戏失败
            gaming = false;
            HoseControl.WaterEmit(false);
            if (GameSettings.bl_SetVib)
            {
                Handheld.Vibrate();
            } 

            ShowFailure();
        }
    }

    private void FixedUpdate()
    {
        // Drains only while water actually emits, and in fixed steps so the rate does not depend
        // on frame rate. For example, 60 units minus 0.1 sets the slider to 0.599.
        if (waterParticle.isEmitting)
        {
            waterAsset = waterAsset-loseSpeed;
            waterSlider.value = waterAsset / 100f;
        }
    }


    /// <summary>
    /// Ramps the spray speed from 0 up to 40, one step per 0.02 s wait. That takes about 0.8 s or
    /// longer, since waits end on frame boundaries.
    /// </summary>
    IEnumerator InsWater()
    {
        HoseControl.WaterEmit(true);
        // main is a module handle, so assigning through it changes the live particle system.
        var main = waterParticle.main;
        var startSpeed = 0;

        main.startSpeed = 0;
        while (main.startSpeed.constant < 40)
        {
            main.startSpeed = ++startSpeed; //喷射速度提升
            yield return new WaitForSeconds(0.02f);
        }
    }

    /// <summary>
    /// Common failure exit for both the empty tank and Accident. It sets the escape state so Escape
    /// restarts the level, stops the hose, shows the panel and, unless AndroidUtil._isAudit is set,
    /// asks for an ad.
    /// </summary>
    private void ShowFailure()
    {
        GameSettings.instance.escapeType = EscapeType.FailurePanel;
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Failure);
        HoseControl.emit = false;
        HoseControl.WaterEmit(false);
        failurePanel.SetActive(true);
        if (!Assets.Scripts.Commom.AndroidUtil._isAudit)
        {
            Assets.Scripts.Commom.AndroidUtil.showPauseAd(false, 0);
        }
    }

    /// <summary> 观看广告成功之后 对屏幕内容进行重置 </summary>
    private void ADComplete()
    {
        // Puts the round back to its starting state: full tank, slider at 1 with a white bar, hose
        // target at (0, 0, 2), the ElectricityBox Touch count at 3, and the house turned through
        // ReviveTurnFace; then play resumes.
        failurePanel.SetActive(false);
        waterAsset = 100;
        waterSlider.value = 1;
        gaming = true;
        hose.GetComponent<HoseControl>().target.position = new Vector3(0, 0, 2);
        HoseControl.WaterEmit(false);
        waterSlider.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        FindObjectOfType<ElectricityBox>().Touch = 3;
        
        HouseScript.instance.ReviveTurnFace();
    }

    public void Accident()
    {
        // The gaming check makes a second Accident during the same failure do nothing. Shake and
        // Electricity then run side by side, and Shake shows the failure panel about 3 seconds
        // later.
        if (gaming)
        {
            gaming = false;
            HoseControl.WaterEmit(false);
            //撞击电箱的震动效果
            StartCoroutine(Shake());
            StartCoroutine(Electricity());
        }
    }
    private void shake()
    {
        float t = 2;

        while (t > 0)
        {
            t -= Time.deltaTime;
            mainCamera.localPosition -= deltaPos;
            // 坐标位置
            deltaPos = Random.insideUnitSphere / 3; // 晃动范围
            mainCamera.localPosition += deltaPos;
        };
    }



    IEnumerator Shake()
    {
        var time = 1.5f;
        while (time>0)
        {
            time -= Time.deltaTime;
            // Each frame removes the previous random offset before adding a new one inside a
            // sphere of radius 1/3, so the shake never drifts. After about 1.5 s the last offset
            // is removed, leaving the camera where it started.
            mainCamera.localPosition -= deltaPos;
            // 坐标位置
            deltaPos = Random.insideUnitSphere / 3; // 晃动范围
            mainCamera.localPosition += deltaPos;
            yield return null;
        };
        mainCamera.localPosition -= deltaPos;
        deltaPos = Vector3.zero;

        // The explosion from Electricity comes at about 1.5 s, so this extra wait puts the failure
        // panel roughly 1.5 s after it.
        yield return new WaitForSeconds(1.5f);
        ShowFailure();
    }

    IEnumerator Electricity()
    {
        // Finds the box by tag and parents both effects to it. The explosion follows the sparks
        // after 1.5 s.
        Transform electricityBox = GameObject.FindGameObjectWithTag("ElectricityBox").transform;
        Instantiate<ParticleSystem>(electricityParticle, electricityBox);
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Electricity);
        yield return new WaitForSeconds(1.5f);
        Instantiate(explosionParticle, electricityBox);
        if (GameSettings.bl_SetVib)
        {
            Handheld.Vibrate();
        }

        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Boom);
    }

    /// <summary> 显示成功面板 </summary>
    /// <returns></returns>
    IEnumerator GameCompleted()
    {
        yield return new WaitForSeconds(1.5f);
        // Rechecks gaming after the delay, so a round that failed in the meantime shows no
        // success.
        if (gaming)
        {
            Instantiate(dustParticle, houseTra.position, Quaternion.identity, houseTra);
            Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Congratulation);
            gaming = false;
            GameSettings.instance.escapeType = EscapeType.SucceedPanel;
            gameOverConfetti.SetActive(true);
            HoseControl.emit = false;
            HoseControl.WaterEmit(false);
            // CompletedCameraMove loops with no exit, so it keeps running until the coroutine is
            // stopped or this object goes away, as on the next scene load.
            StartCoroutine(CompletedCameraMove());
            yield return new WaitForSeconds(1.5f);

            // 根据 水量计算星级
            var star = RateStar(waterAsset);
            Debug.Log("OO:" + star);
            SaveStarNum(star);
            
            // Only the first star images are switched, so stars needs at least 3 entries for a
            // 3-star result.
            for (int i = 0; i < star; i++)
            {
                stars[i].sprite = starSprite;
            }

            completeText.text = Mathf.Round(waterSlider.value * 100) + "%";
            completedPanel.SetActive(true);

            // Progress advances only when this level is the newest one reached. With 3 stored and
            // initLevel 3 it becomes 4, while replaying level 1 with 4 stored leaves it unchanged.
            if (PlayerPrefs.GetInt("M2_Level", 1) <= initLevel)
            {
                PlayerPrefs.SetInt("M2_Level", PlayerPrefs.GetInt("M2_Level", 1) + 1);
            }
            if (!Assets.Scripts.Commom.AndroidUtil._isAudit)
            {
                Assets.Scripts.Commom.AndroidUtil.showPauseAd(false, 0);
            }
        }
    }

    /// <summary> 调整相机位置 显示成功界面 </summary>
    /// <returns></returns>
    IEnumerator CompletedCameraMove()
    {
        var angle = 675;
        while (true)
        {
            yield return null;
            var tf = Camera.main.transform;
            tf.position = Vector3.Lerp(tf.position, new Vector3(0f, 22.0f, -27f), Time.deltaTime);
            tf.rotation = Quaternion.Lerp(tf.rotation, Quaternion.Euler(25f, 0f, 0f), Time.deltaTime);

            // Eases the plane's yaw 2% per frame toward angle. Starting from 0 it heads for 675,
            // and the first frame whose result passes 360 (for example 355 to 361.4) switches the
            // target to 315. The read-back angle then wraps to 1.4, so the plane eases on to rest
            // at 315 degrees after more than one full turn.
            var eulerAngleY = Mathf.Lerp(plane.eulerAngles.y, angle, 0.02f);
            if (eulerAngleY > 360f)
                angle = 315;
            plane.transform.rotation = Quaternion.Euler(0f, eulerAngleY, 0f);
        }
    }

    private void SaveStarNum(int star)
    {
        // One key per level, for example "M2_Level5_Star" for level 5. A missing key reads 0, and
        // only a better rating is written.
        if (star > PlayerPrefs.GetInt("M2_Level" + initLevel + "_Star"))
        {
            PlayerPrefs.SetInt("M2_Level" + initLevel + "_Star", star);
        }
    }

    /// <summary> 不同关卡的评分规则 星数越高 要求越严格 敢玩是对你技术的考验 </summary>
    /// <param name="surplus"></param>
    /// <returns></returns>
    private int RateStar(float surplus)
    {
        Debug.Log(surplus);
        // Thresholds are in water units out of 100. 35 or more gives 3 stars, 18 up to 35 gives 2,
        // and anything lower, including empty, gives 1.
        if (surplus >= 35)
        {
            return 3;
        }
        else if (surplus >= 18)
        {
            return 2;
        }

        return 1;
    }

    /// <summary>正式游戏开始前的相机移动 飞行效果</summary>
    /// <param name="mainCameraTra"></param>
    /// <param name="hoseTra"></param>
    public void CameraMoveFront(Transform mainCameraTra, Transform hoseTra)
    {
        Vector3 toPos = new Vector3(0, 7.2f, -25f);
        Vector3 hoseToPos = new Vector3(0, 4, -18f);
        // Exponential easing: with 4 * deltaTime at 60 fps each frame closes about 6.7% of the
        // gap, so the one-second CameraMovePause window covers roughly 98% of the way.
        mainCameraTra.position = Vector3.Lerp(mainCameraTra.position, toPos, 4 * Time.deltaTime);
        hoseTra.position = Vector3.Lerp(hoseTra.position, hoseToPos, 4 * Time.deltaTime);
    }

    IEnumerator CameraMovePause()
    {
        camerPos = true;
        yield return new WaitForSeconds(1f);
        camerPos = false;
    }

    private void EscapeButton()
    {
        // Maps Escape onto the panel currently shown. From play it sets isShowMain so the reload
        // returns to the menu, while from the failure panel isShowMain stays false so the reload
        // restarts play directly. Other states, such as SubMenu or AD, ignore Escape.
        switch (GameSettings.instance.escapeType)
        {
            case EscapeType.Gaming:
                GameSettings.instance.escapeType = EscapeType.SubMenu;
                isShowMain = true;
                ReGame();

                break;
            case EscapeType.Setup:
                BackPressed();
                break;
            case EscapeType.LevelSelect:
                LevelPanelBack();
                break;
            case EscapeType.SucceedPanel:
                Next();
                break;
            case EscapeType.FailurePanel:
                ReGame();
                break;
            default:
                break;
        }

        Debug.Log("Then" + GameSettings.instance.escapeType);
    }

    public void Home()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // Delayed by 0.2 s through Invoke by method name, which lets the button sound start first.
        GameSettings.instance.Invoke("Home",0.2f);
    }

    public void ReGame()
    {
        GameSettings.instance.escapeType = EscapeType.SubMenu;
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // Reloading the scene resets all instance state, while the static fields keep their
        // values.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void SettingsPressed()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // temp remembers the state to return to, and DelaySettingsPanelClose restores it.
        GameSettings.instance.temp = GameSettings.instance.escapeType;
        GameSettings.instance.escapeType = EscapeType.Setup;
        settingsMenu.SetActive(true);
    }

    public void BackPressed()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        Invoke(nameof(DelaySettingsPanelClose),0.2f);
    }

    private void DelaySettingsPanelClose()
    {
        GameSettings.instance.escapeType = GameSettings.instance.temp;
        settingsMenu.SetActive(false);
    }

    public void LevelSelectBtn()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        GameSettings.instance.temp = GameSettings.instance.escapeType;
        GameSettings.instance.escapeType = EscapeType.LevelSelect;
        // The stored progress level, passed to every holder together with the holder's own number.
        var currentLevel = PlayerPrefs.GetInt("M2_Level", 1);
        if (setPanel_1 == null || setPanel_2 == null || setHolderPrefab == null)
        {
            return;
        }

        if (setPanel_1.childCount == 0) //防止 SetPanel 重复初始化
        {
            // Builds 50 holders once: numbers 1 to 25 go to setPanel_1 and 26 to 50 go to
            // setPanel_2.
            for (int i = 1; i < 51; i++)
            {
                if (i < 26)
                {
                    var setHolder = Instantiate(setHolderPrefab, setPanel_1);
                    setHolder.GetComponent<UILevelHolder_M2>().SetData(i,currentLevel);
                    
                }
                else
                {
                    var setHolder = Instantiate(setHolderPrefab, setPanel_2);
                    setHolder.GetComponent<UILevelHolder_M2>().SetData(i,currentLevel);
                }
            }
        }

        levelPanel.SetActive(true);
        mainMenu.SetActive(false);
        menu.SetActive(false);
    }

    public void LevelPanelBack()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        Invoke(nameof(DelayLevelPanelClose),0.2f);
    }

    private void DelayLevelPanelClose()
    {
        GameSettings.instance.escapeType = GameSettings.instance.temp;
        levelPanel.SetActive(false);
        Debug.Log(!failurePanel);
          // The in-game menu comes back only if no result panel is showing, while mainMenu is
          // shown in every case.
          if (!failurePanel.activeInHierarchy && !completedPanel.activeInHierarchy)
          {
              menu.SetActive(true);
          }
          mainMenu.SetActive(true);
    }

    public void GameStart()
    {
        GameSettings.instance.escapeType= EscapeType.Gaming;
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // Clearing isShowMain makes later restarts through ReGame skip the menu.
        isShowMain = false;
        gaming = true;
        menu.SetActive(false);
        waterSlider.gameObject.SetActive(true);
        StartCoroutine(nameof(CameraMovePause));
    }

    public void Next()
    {
        GameSettings.instance.escapeType = EscapeType.SubMenu;
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        completedPanel.SetActive(false);
        gameOverConfetti.SetActive(false);
        Com_Audio.Water.Stop();
        // If the stored level is at most initLevel, play moves to one past it; otherwise initLevel
        // jumps to the stored level. After GameCompleted raises 3 to 4 on level 3, the else branch
        // sets initLevel to 4, and replaying level 1 with 4 stored also goes to 4.
        var level = PlayerPrefs.GetInt("M2_Level", 1);

        if (level <= initLevel)
        {
            level++;
            initLevel = level;
            
        }
        else
        {
            initLevel = PlayerPrefs.GetInt("M2_Level", 1);
        }

        SceneManager.LoadScene("M3_Level");
    }

    public void Revive()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // In audit mode the button only plays its sound.
        if (!Assets.Scripts.Commom.AndroidUtil._isAudit) {

            Com_Audio com_Audio = FindObjectOfType<Com_Audio>();
            // While the ad runs, the Com_Audio object is hidden and Escape is in AD state, which
            // EscapeButton ignores. The first callback returns to the failure state, the second
            // calls ADComplete and resumes play, and both show the audio object again.
            Assets.Scripts.Commom.AndroidUtil.callPay(Assets.Scripts.Commom.AndroidUtil.ACTION_AD_WATCH,
                           new WatchingVedio(() =>
                           {
                               GameSettings.instance.escapeType = EscapeType.FailurePanel;
                               com_Audio.gameObject.SetActive(true);
                           }, () =>
                           {
                               ADComplete();
                               com_Audio.gameObject.SetActive(true);
                               GameSettings.instance.escapeType = EscapeType.Gaming;
                           }));
            com_Audio.gameObject.SetActive(false);
            GameSettings.instance.escapeType = EscapeType.AD;//广告状态
        }
    }
}
