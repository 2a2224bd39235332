using UnityEngine;

public class GameComplete : MonoBehaviour
{
    GameObject Cube;
    Transform Parent;
    public GameObject Trail;
    bool through;
    float expend;
    private ExpendColroPer expendColroPer;

    // Start is called before the first frame update
    void Start()
    {
        // Copies the cost once at Start. EventCenter.instance must already exist.
        expend = EventCenter.instance.expend;
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Needs Trail to be assigned first by Fixed.LoadExampleAsset. Every Player entry
            // spends expend again.
            Trail.GetComponent<MeshRenderer>().enabled = true;
            Trail.tag = "Trail";
            tag = "Through";
            EventCenter.instance.UpdateSlider(expend);
        }
    }
}
