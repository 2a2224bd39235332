/*
 * Holds the per-gate paint cost for each level, indexed by level minus one, and can be edited as
 * an asset.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MyCreate/Create ExpendColroPer")]
public class ExpendColroPer : ScriptableObject
{
    private const string PATH = "Assets/Prefabs/Mode2/ExpendColroPer.asset";

    public float[] expendColroPer;
}
