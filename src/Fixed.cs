/*
 * Loads the Trail prefab from Resources and places one trail at each GameComplete gate. All trails
 * are grouped under a new TrailParent object parented to the House.
 */
using UnityEngine;

public class Fixed : MonoBehaviour
{
    public static GameObject Cube;
    // Start is called before the first frame update
    void Start()
    {
        // Logs null unless LoadExampleAsset has already run.
        Debug.Log(Cube);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public static void LoadExampleAsset()
    {
        Cube = Resources.Load<GameObject>("Trail");
        GameObject trailParent = new GameObject();
        // Needs a House in the scene; if none is found, this line throws.
        Transform parent = FindObjectOfType<House>().transform;
        trailParent.name = "TrailParent";
        trailParent.transform.SetParent(parent);
        var gameCompletes = FindObjectsOfType<GameComplete>();
        foreach (var gameComplete in gameCompletes)
        {
            // Each trail sits 0.45 below its gate and 0.05 lower on z, turned 90 degrees about x.
            // It is stored in the gate's Trail field, which the gate's trigger later shows.
            gameComplete.Trail = Instantiate(Cube, gameComplete.transform.position + new Vector3(0,-0.45f,-0.05f), gameComplete.transform.rotation * Quaternion.Euler(90,0,0),trailParent.transform);
            
        }
    }
}
