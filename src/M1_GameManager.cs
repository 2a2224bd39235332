using System.Collections;
using Assets.Scripts.Commom;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs one mode-1 level: the start after the camera pause, the win once every tile is painted,
/// the failure, and the level choice.
/// </summary>
public class M1_GameManager : MonoBehaviour
{
    public static M1_GameManager instance;
    public static int initLevel = 1;

    /// <summary>
    /// The Escape state that EventCenter's settings panel restores.
    /// </summary>
    public EscapeType temp;
    public GameObject gameOverConfetti;
    /// <summary>
    /// True while the round is on.
    /// </summary>
    public bool gameStarted;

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
    }

    void Update()
    {
        if (!gameStarted)
        {
            return;
        }
        foreach (GameComplete tile in FindObjectsOfType<GameComplete>())
        {
            if (tile.tag != "Through")
            {
                return;
            }
        }
        GameCompleted();
    }

    /// <summary>
    /// Loads the furthest level unlocked, or level 1 when none is saved.
    /// </summary>
    public static void SceneChoose()
    {
        initLevel = PlayerPrefs.GetInt("M1_Level", 1);
        SceneManager.LoadScene("Scene " + initLevel);
    }

    public void SelectLevel(int level)
    {
        initLevel = level;
        SceneManager.LoadScene("Scene " + initLevel);
    }

    IEnumerator CameraMovePause()
    {
        yield return new WaitForSeconds(1);
        gameStarted = true;
    }

    IEnumerator Failure()
    {
        gameStarted = false;
        StopPlayer();
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Failure);
        if (GameSettings.bl_SetVib)
        {
            Handheld.Vibrate();
        }
        EventCenter.instance.gameFailure.SetActive(true);
        if (!AndroidUtil._isAudit)
        {
            AndroidUtil.showPauseAd();
        }
        yield break;
    }

    void GameCompleted()
    {
        gameStarted = false;
        StopPlayer();
        GameSettings.instance.escapeType = EscapeType.SucceedPanel;
        Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Congratulation);
        gameOverConfetti.SetActive(true);
        EventCenter.instance.ShowWinPanel();
        // Unlocks only from the furthest level unlocked, as M2_GameManager does.
        if (PlayerPrefs.GetInt("M1_Level", 1) <= initLevel)
        {
            PlayerPrefs.SetInt("M1_Level", PlayerPrefs.GetInt("M1_Level", 1) + 1);
        }
        if (!AndroidUtil._isAudit)
        {
            AndroidUtil.showPauseAd();
        }
    }

    /// <summary>
    /// Turns the Player's Move and SwipeLogger off; EventCenter.ADComplete turns them back on.
    /// </summary>
    void StopPlayer()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        player.GetComponent<Move>().enabled = false;
        player.GetComponent<SwipeLogger>().enabled = false;
    }
}
