/*
 * Keeps one LevelManager per scene with per-level data that M2_GameManager reads by level number.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;

    public LevelData[] levelList;

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else if(instance != this)
        {
            Destroy(this);
        }
    }
}

[System.Serializable]
public class LevelData
{
    /// <summary>
    /// Picks a house, counted from 1, for levels 19 and above.
    /// </summary>
    public int HouseID;
}
