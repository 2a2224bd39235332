/*
 * One cell of the mode-2 level grid, working like the mode-1 holder but with M2 keys and manager.
 * SetData unlocks levels at or below saved progress and shows the number and stars stored under
 * M2_Level{n}_Star. LoadLevel stores the level in M2_GameManager.initLevel, sets
 * M2_GameManager.isShowMain to false and loads the M2_Level scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UILevelHolder_M2 : MonoBehaviour
{
    [SerializeField] Text levelIDText;//正常状态下的关卡id
    [SerializeField] GameObject unlocked;//可操作是的状态
    [SerializeField] GameObject locked;//不可操作的

    public Image[] star;
    public bool isUnLock;
    public int level;
    public Image border;
    public Sprite currentLevel;
    public Sprite otherLevel;

    private void OnEnable()
    {
        Debug.Log(M2_GameManager.initLevel+">>>>>");
        // Locked cells keep level at 0, because SetData assigns it only for unlocked levels.
        if(level == M2_GameManager.initLevel)
        {
            border.sprite = currentLevel;
        }
        else
        {
            border.sprite = otherLevel;
        }
    }

    /// <summary>
    /// 反序列化数据
    /// </summary>
    /// <param name="level"></param>
    /// <param name="currentLevelNum"></param>
    public void SetData(int level,int currentLevelNum)
    {
        // With progress 3, levels 1 to 3 unlock and level 4 stays locked.
        if (level<=currentLevelNum)
        {
            isUnLock = true;
        }
        
        if (isUnLock)
        {
            levelIDText.text = "" + level;
            this.level = level;
            int star = PlayerPrefs.GetInt("M2_Level" + level+"_Star", 0);
            if (star > 0)
            {
                for (int i = 0; i < star; i++)
                {
                    // Filled stars are tinted orange; the array needs as many entries as the saved
                    // count.
                    this.star[i].color = new Color(1,0.7f,0);
                }

            }
            unlocked.SetActive(true);
            locked.SetActive(false);

        }
        else
        {
            unlocked.SetActive(false);
            locked.SetActive(true);
        }

    }

    public void LoadLevel()
    {
        if (isUnLock)
        {
            Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Button);
            M2_GameManager.initLevel = level;
            Debug.Log("ChangeIncLevel_" + M2_GameManager.initLevel);
            // Both statics are set before the load so that they hold when the new scene starts.
            M2_GameManager.isShowMain = false;
            SceneManager.LoadScene("M2_Level");
        }
    }
}
