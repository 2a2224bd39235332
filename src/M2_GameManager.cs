/*
 * Runs one level. It builds the house for the static initLevel and drains a water reserve while
 * the water particle emits. The level fails when the reserve runs out or the electricity box is
 * hit, and succeeds when HouseScript starts GameCompleted, which rates stars from the remaining
 * water and stores progress in PlayerPrefs. GameSettings.escapeType, kept current by every button
 * handler, decides what Escape does. Because initLevel and isShowMain are static, they survive the
 * scene reloads that the buttons trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Scripts.Commom;

public class M2_GameManager : MonoBehaviour
{

    public GameObject completedPanel;
    public GameObject mainMenu;
    public GameObject failurePanel;
    public GameObject settingsMenu;
    [Header("Particle")]
    [Space(10)]
    public GameObject gameOverConfetti;
    public GameObject dustParticle;
    [Space(10)]
    public GameObject menu;
    [Space(10)]
    public Transform plane;
    private Transform houseTra;
    private Transform mainCamera;
    private Transform hose;
    [Space(10)]
    public Text levelText;
    public Text completeText;
    public Sprite starSprite;
    public Slider waterSlider;
    [HideInInspector]
    public bool gaming;
    [HideInInspector]
    public bool camerPos;
    public ParticleSystem waterParticle;
    public ParticleSystem electricityParticle;
    public ParticleSystem explosionParticle;
    public Image[] stars = new Image[3];

    private Color color1;
    private Color color2;
    private Color color3;
    private Color color4;
    private Color color5;

    private Color trailColor1;
    private Color trailColor2;
    private Color trailColor3;
    private Color trailColor4;
    private Color trailColor5;
    public HouseAsset houseAsset;
    /// <summary>
    /// Static so that a reload keeps it; when false, Start skips the menu and begins play at once.
    /// </summary>
    public static bool isShowMain = true;
    public static int initLevel = 1;
    private float loseSpeed = 0.1f;
    public static M2_GameManager instance;
    /// <summary>
    /// Remaining water from 0 to 100; the slider shows it divided by 100.
    /// </summary>
    private float waterAsset = 100f;
    Vector3 deltaPos = Vector3.zero;

    // Set Holder Test.
    [SerializeField] private GameObject setHolderPrefab;
    [SerializeField] private Transform setPanel_1, setPanel_2;
    public GameObject levelPanel;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this);
        }
        // Without a GameSettings object in the scene, loads the Home scene instead.
        if (!FindObjectOfType<GameSettings>())
        {
            SceneManager.LoadScene("Home");
        }
    }

    void Start()
    {
        completedPanel.SetActive(false);
        failurePanel.SetActive(false);
        settingsMenu.SetActive(false);
        HoseControl.WaterEmit(false);
        gameOverConfetti.SetActive(false);
        levelText.text = "关卡 " + initLevel;
        // The house is built before the menu check below, so it is in place whether or not the
        // menu is shown.
        InitScene(initLevel);

        if (!isShowMain)
        {
            GameSettings.instance.escapeType = EscapeType.Gaming;
            isShowMain = false;
            gaming = true;
            menu.SetActive(false);
            waterSlider.gameObject.SetActive(true);
            StartCoroutine("CameraMovePause");
        }
        // mainCamera and hose are set only here, at the end of Start, and Update, Shake and
        // ADComplete rely on them.
        mainCamera = Camera.main.transform;
        hose = FindObjectOfType<HoseControl>().transform;
    }
    private void Update()
    {
        if (camerPos)
        {
            CameraMoveFront(mainCamera, hose);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EscapeButton();
        }
        // Q, W and R call Accident, ADComplete and InsWater directly, and they work even when no
        // game is in progress.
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

        if (gaming == false)
        {
            return;
        }
        // The later check wins, so the bar turns yellow at 35% and red at 18%, the same limits
        // RateStar uses.
        if (waterSlider.value <= 0.35f)
        {
            waterSlider.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 0, 0.5f);
        }
        if (waterSlider.value <= 0.18f)
        {
            waterSlider.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 0, 0, 0.5f);
        }

        if (waterSlider.value <= 0.0f)
        {
            // gaming is cleared first, so an empty reserve shows the failure panel only once.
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
        // InitScene sets loseSpeed to 0.02, so at Unity's default 50 fixed steps per second a full
        // 100 lasts 100 s of spraying.
        if (waterParticle.isEmitting)
        {
            waterAsset -= loseSpeed;
            waterSlider.value = waterAsset / 100.0f;
        }
    }
    /// <summary>
    /// Turns the water on and ramps its start speed from 0 to 40, one step every 0.02 s.
    /// </summary>
    IEnumerator InsWater()
    {
        HoseControl.WaterEmit(true);
        var main = waterParticle.main;
        int startSpeed = 0;
        main.startSpeed = 0;
        while (main.startSpeed.constant < 40)
        {
            main.startSpeed = ++startSpeed;
            yield return new WaitForSeconds(0.02f);
        }
        yield break;
    }
    /// <summary>
    /// The common end of both failure paths: the empty reserve and the accident after Shake.
    /// </summary>
    void ShowFailure()
    {
        GameSettings.instance.escapeType = EscapeType.FailurePanel;
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Failure);
        HoseControl.emit = false;
        HoseControl.WaterEmit(false);
        failurePanel.SetActive(true);

        if (!AndroidUtil._isAudit)
        {
            AndroidUtil.showPauseAd();
        }
    }

    /// <summary>
    /// Puts a failed level back into play: refills the water, resets the aim target and the box's
    /// Touch to 3, and snaps the house to its face.
    /// </summary>
    void ADComplete()
    {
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
        // The gaming check keeps a second hit from restarting the shake and sparks; Shake ends in
        // ShowFailure.
        if (gaming)
        {
            gaming = false;
            HoseControl.WaterEmit(false);
            StartCoroutine(Shake());
            StartCoroutine(Electricity());
        }
    }
    void shake()
    {
        float s = 2f;
        while (s > 0)
        {
            s -= Time.deltaTime;
            mainCamera.localPosition -= deltaPos;
            deltaPos = Random.insideUnitSphere / 3f;
            mainCamera.localPosition += deltaPos;
        }
    }

    /// <summary>
    /// Each frame removes the last offset before adding a new one within 1/3 unit, so the camera is
    /// back where it began once the final offset is removed; failure shows 1.5 s later.
    /// </summary>
    IEnumerator Shake()
    {
        float time = 1.5f;
        while (time > 0)
        {
            time -= Time.deltaTime;
            mainCamera.localPosition -= deltaPos;
            deltaPos = Random.insideUnitSphere / 3f;
            mainCamera.localPosition += deltaPos;
            yield return null;
        }
        mainCamera.localPosition -= deltaPos;
        deltaPos = Vector3.zero;
        yield return new WaitForSeconds(1.5f);
        ShowFailure();
    }

    /// <summary>
    /// Runs alongside Shake: sparks at once on the object tagged ElectricityBox, then an explosion
    /// 1.5 s later.
    /// </summary>
    IEnumerator Electricity()
    {
        var electricityBox = GameObject.FindGameObjectWithTag("ElectricityBox").transform;
        Instantiate(electricityParticle, electricityBox);
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Electricity);
        yield return new WaitForSeconds(1.5f);
        Instantiate(explosionParticle, electricityBox);
        if (GameSettings.bl_SetVib)
        {
            Handheld.Vibrate();
        }
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Boom);
    }

    /// <summary>
    /// Started by name from HouseScript. After 1.5 s it goes on only if the game is still running,
    /// so a failure within that time takes precedence.
    /// </summary>
    IEnumerator GameCompleted()
    {
        yield return new WaitForSeconds(1.5f);
        if (gaming)
        {
            Instantiate(dustParticle, houseTra.position, Quaternion.identity, houseTra);
            Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Congratulation);
            gaming = false;
            GameSettings.instance.escapeType = EscapeType.SucceedPanel;
            gameOverConfetti.SetActive(true);
            HoseControl.emit = false;
            HoseControl.WaterEmit(false);
            StartCoroutine(CompletedCameraMove());

            yield return new WaitForSeconds(1.5f);
            // For example, 40 water gives 3 stars, 20 gives 2 and 10 gives 1, and that many star
            // images switch to starSprite.
            int star = RateStar(waterAsset);
            Debug.Log("OO:" + star);
            SaveStarNum(star);
            for (int i = 0; i < star; i++)
            {
                stars[i].sprite = starSprite;
            }

            completeText.text = Mathf.Round(waterSlider.value * 100) + "%";
            completedPanel.SetActive(true);
            // Unlocks the next level only if stored progress is not already past this one;
            // replaying level 2 with progress at 5 changes nothing.
            if (PlayerPrefs.GetInt("M2_Level", 1) <= initLevel)
            {
                PlayerPrefs.SetInt("M2_Level", PlayerPrefs.GetInt("M2_Level", 1) + 1);
            }
            if (!AndroidUtil._isAudit)
            {
                AndroidUtil.showPauseAd();
            }
        }
    }
    IEnumerator CompletedCameraMove()
    {
        // Never ends on its own; the camera eases toward a fixed high view while the plane spins.
        int angle = 675;
        while (true)
        {
            yield return null;
            var mainCameraTra = Camera.main.transform;
            mainCameraTra.position = Vector3.Lerp(mainCameraTra.position, new Vector3(0, 22, -27), Time.deltaTime);
            mainCameraTra.rotation = Quaternion.Lerp(mainCameraTra.rotation, Quaternion.Euler(25, 0, 0), Time.deltaTime);
            // Starting from 0, the plane eases toward 675°. Once a step passes 360, the target
            // becomes 315 and the angle wraps back near 0, so the plane makes one full turn and
            // then settles at 315.
            float eulerAngleY = Mathf.Lerp(plane.eulerAngles.y, angle, 0.02f);
            if (eulerAngleY > 360)
            {
                angle = 315;
            }
            plane.transform.rotation = Quaternion.Euler(0, eulerAngleY, 0);
        }
    }

    void SaveStarNum(int star)
    {
        // Keeps the best rating: for level 3, the key M2_Level3_Star is written only when the new
        // count is higher.
        if (star > PlayerPrefs.GetInt("M2_Level" + initLevel + "_Star", 0))
        {
            PlayerPrefs.SetInt("M2_Level" + initLevel + "_Star", star);
        }
    }

    int RateStar(float surplus)
    {
        Debug.Log(surplus);
        // surplus is the 0..100 reserve: 35 and up rates 3 stars, 18 to under 35 rates 2, and
        // anything lower rates 1.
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


    void InitScene(int level)
    {
        GameObject house;
        // levelList is indexed by level itself but houseAsset by level - 1, so level 5 reads
        // levelList[5] and houseAsset[4].
        LevelData lvldata = LevelManager.instance.levelList[level];
        // From level 19 on, the house comes from the level data's HouseID and BlotSpawn's blot
        // count is set to 20.
        if (level < 19)
        {
            house = houseAsset.houseAsset[level - 1];
        }
        else
        {
            //女牛版本：当关的房子固定（通过HouseID这个参数改变关卡房子）
            house = houseAsset.houseAsset[lvldata.HouseID - 1];
            BlotSpawn.blotNumFixedOfLevel = 20;
        }
        // Replaces the field's starting 0.1 before any water is drained.
        loseSpeed = 0.02f;
        houseTra = Instantiate(house, plane).transform;
        waterAsset = 100;
        waterSlider.value = 1;
    }

    /// <summary>
    /// Called each frame while camerPos is true; each call moves the camera and hose 4 * deltaTime
    /// of the remaining way to fixed front positions.
    /// </summary>
    public void CameraMoveFront(Transform mainCameraTra, Transform hoseTra)
    {
        Vector3 posVecFront = new Vector3(0, 7.2f, -25);
        Vector3 posVecHose = new Vector3(0, 4, -18);
        mainCameraTra.position = Vector3.Lerp(mainCameraTra.position, posVecFront, 4 * Time.deltaTime);
        hoseTra.position = Vector3.Lerp(hoseTra.position, posVecHose, 4 * Time.deltaTime);
    }
    /// <summary>
    /// Keeps that easing on for 1 s.
    /// </summary>
    IEnumerator CameraMovePause()
    {
        camerPos = true;
        yield return new WaitForSeconds(1);
        camerPos = false;
    }


    #region 按键相关

    void EscapeButton()
    {
        // Each state maps to the handler its panel's own button calls; states without a case, such
        // as SubMenu, ignore Escape.
        switch (GameSettings.instance.escapeType)
        {
            case EscapeType.Gaming:
                GameSettings.instance.escapeType = EscapeType.SubMenu;
                // isShowMain makes the reload show the menu; ReGame from the failure panel leaves
                // it false, so that reload starts play at once.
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
        }
        Debug.Log("Then"+GameSettings.instance.escapeType);
    }

    public void Home()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // Calls GameSettings' Home by name after 0.2 s.
        GameSettings.instance.Invoke("Home", 0.2f);
    }

    //游戏失败按钮
    public void ReGame()
    {
        GameSettings.instance.escapeType = EscapeType.SubMenu;
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // Reloading the scene makes InitScene rebuild the same level.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void SettingsPressed()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // Saves the current state in temp so DelaySettingsPanelClose can put it back.
        GameSettings.instance.temp = GameSettings.instance.escapeType;
        GameSettings.instance.escapeType = EscapeType.Setup;
        settingsMenu.SetActive(true);

    }

    public void BackPressed()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        Invoke("DelaySettingsPanelClose", 0.2f);

    }

    void DelaySettingsPanelClose()
    {
        GameSettings.instance.escapeType = GameSettings.instance.temp;
        settingsMenu.SetActive(false);
    }

    #endregion


    #region 关卡相关
    public void LevelSelectBtn()
    {
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // The state is saved and changed before the null check below, so an early return still
        // leaves escapeType at LevelSelect.
        GameSettings.instance.temp = GameSettings.instance.escapeType;
        GameSettings.instance.escapeType = EscapeType.LevelSelect;

        int currentLevel = PlayerPrefs.GetInt("M2_Level", 1);

        if (setPanel_1 == null || setPanel_2 == null || setHolderPrefab == null)
            return;

        // Holders are built only the first time: levels 1 to 25 go to setPanel_1 and 26 to 50 to
        // setPanel_2, each compared with the unlocked level.
        if (setPanel_1.childCount == 0)
        {
            for (int i = 1; i < 51; i++)
            {
                if (i < 26)
                {
                    GameObject setHolder = Instantiate(setHolderPrefab, setPanel_1);
                    setHolder.GetComponent<UILevelHolder_M2>().SetData(i, currentLevel);
                }
                else
                {
                    GameObject setHolder = Instantiate(setHolderPrefab, setPanel_2);
                    setHolder.GetComponent<UILevelHolder_M2>().SetData(i, currentLevel);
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
        Invoke("DelayLevelPanelClose", 0.2f);
    }
    void DelayLevelPanelClose()
    {
        GameSettings.instance.escapeType = GameSettings.instance.temp;
        levelPanel.SetActive(false);
        Debug.Log(!failurePanel);
        // The in-game menu returns only when neither result panel is showing.
        if (!failurePanel.activeInHierarchy && !completedPanel.activeInHierarchy)
        {
            menu.SetActive(true);
        }
        mainMenu.SetActive(true);
    }

    #endregion

    /// <summary>
    /// Does the same as the start-at-once branch of Start, for when the menu was shown.
    /// </summary>
    public void GameStart()
    {
        GameSettings.instance.escapeType = EscapeType.Gaming;
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        isShowMain = false;
        gaming = true;
        menu.SetActive(false);
        waterSlider.gameObject.SetActive(true);
        StartCoroutine("CameraMovePause");
    }

    public void Next()
    {
        GameSettings.instance.escapeType = EscapeType.SubMenu;
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        completedPanel.SetActive(false);
        gameOverConfetti.SetActive(false);
        Com_Audio.Water.Stop();
        int level = PlayerPrefs.GetInt("M2_Level", 1);
        // GameCompleted has already raised progress past initLevel, so the else branch loads the
        // highest unlocked level: finishing level 3 at progress 3 loads 4, and finishing a
        // replayed level 2 at progress 6 loads 6.
        if (level <= initLevel)
        {
            level++;
            initLevel = level;
        }
        else
        {
            initLevel = PlayerPrefs.GetInt("M2_Level", 1);
        }
        SceneManager.LoadScene("M2_Level");
    }

    public void Revive()
    {
        //广告播放
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
        // Outside audit mode, disables the Com_Audio object and starts an ad watch; the first
        // callback returns to the failure panel, and the second revives through ADComplete.
        if (!AndroidUtil._isAudit)
        {
            Com_Audio audio = FindObjectOfType<Com_Audio>();
            AndroidUtil.callPay(AndroidUtil.ACTION_AD_WATCH, new WatchingVedio(() =>
            {
                GameSettings.instance.escapeType = EscapeType.FailurePanel;
                audio.gameObject.SetActive(true);
            },
            () =>
            {
                ADComplete();
                audio.gameObject.SetActive(true);
                GameSettings.instance.escapeType = EscapeType.Gaming;
            }));
            audio.gameObject.SetActive(false);
            GameSettings.instance.escapeType = EscapeType.AD;
        }
    }
}
