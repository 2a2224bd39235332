using UnityEngine;

/// <summary>
/// Places the house's blots over its four faces at Start, in rows two units apart, each tagged
/// with its face (Blot_Face1..4). Face 1 looks toward -z; the others follow it a quarter turn
/// apart, as the house turns to bring them in front.
/// </summary>
public class BlotSpawn : MonoBehaviour
{
    /// <summary>
    /// When above 0, how many blots every house gets instead of its own blotNum.
    /// </summary>
    public static int blotNumFixedOfLevel;

    public GameObject blotPrefab;
    public int blotNum = 8;
    /// <summary>
    /// The distance from the house's centre to each face.
    /// </summary>
    public float halfWidth = 4f;
    /// <summary>
    /// The height of the lowest row of blots.
    /// </summary>
    public float bottom = 3f;

    void Start()
    {
        int num = blotNumFixedOfLevel > 0 ? blotNumFixedOfLevel : blotNum;
        int columns = (int)halfWidth;
        for (int i = 0; i < num; i++)
        {
            int face = i % 4;
            int k = i / 4;
            Vector3 onFace = new Vector3(1 - halfWidth + 2 * (k % columns), bottom + 2 * (k / columns), -halfWidth);
            GameObject blot = Instantiate(blotPrefab, transform);
            blot.transform.localPosition = Quaternion.Euler(0, -90 * face, 0) * onFace;
            blot.tag = "Blot_Face" + (face + 1);
        }
    }
}
