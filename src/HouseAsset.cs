/*
 * Holds the house prefabs as an editor-made asset, which M2_GameManager picks from by level.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MyCreate/Create HouseAsset")]
public class HouseAsset : ScriptableObject
{
    private const string PATH = "Assets/Prefabs/Mode2/HouseAsset.asset";

    public GameObject[] houseAsset;
}
