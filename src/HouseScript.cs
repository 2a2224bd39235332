/*
 * Tracks the blots left on the house's current face and moves to the next face once none remain.
 * Update sees the list empty, advances CurrentFace and refills the list with objects tagged for
 * that face, while WaterParticle removes blots as they are washed off. The CurrentFace setter
 * starts RotateFace, which turns the parent toward stored angles for faces 2 to 4. Once the count
 * reaches 5, the setter asks M2_GameManager to run GameCompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HouseScript : MonoBehaviour
{
    public static HouseScript instance;

    public Vector3 face2Position;
    public Vector3 face3Position;
    public Vector3 face4Position;

    /// <summary>
    /// Shared with WaterParticle, which removes each blot it destroys; an empty list is what
    /// advances the face.
    /// </summary>
    public List<GameObject> currentFaceBlotsList = new List<GameObject>();

    public int currentFace;
    public int CurrentFace
    {
        get { return currentFace; }
        set
        {
            // Faces 1 to 4 start a rotation; face 1 has no stored angles, so its RotateFace ends
            // without turning.
            if (value < 5 && value > 0)
            {
                // Started before currentFace is assigned. This works because RotateFace waits 1 s
                // before it reads currentFace.
                StartCoroutine(RotateFace());
            }
            else if (value >= 5)
            {
                Debug.Log("PPP");
                M2_GameManager.instance.StartCoroutine("GameCompleted");
            }
            currentFace = value;
        }
    }
    public float speed;
    private Quaternion targetRotation;
    private bool nextFace;


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // On a duplicate only this component is destroyed, not its GameObject.
            Destroy(this);
        }
    }
    void Start()
    {
    }

    void Update()
    {
        if (M2_GameManager.instance.gaming == false)
        {
            return;
        }
        // With currentFace at 0, the first Update moves to face 1 without the clean sound and
        // loads its blots; a face with no tagged blots is passed over on the next frame.
        if (currentFaceBlotsList.Count <= 0)
        {
            if (CurrentFace > 0 && CurrentFace < 5)
            {
                Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_Clean);
            }
            CurrentFace++;
            AddToBlotsList(CurrentFace);
        }
    }

    void AddToBlotsList(int currentFace)
    {
        if (currentFace >= 5)
        {
            return;
        }
        // Tags are built from the face number, for example Blot_Face2 for face 2.
        GameObject[] temp = GameObject.FindGameObjectsWithTag("Blot_Face" + currentFace);
        foreach (GameObject item in temp)
        {
            currentFaceBlotsList.Add(item);
        }
    }

    /// <summary>
    /// After a 1 s wait, eases the parent rotation for about 2 s of frame time, each frame covering
    /// speed * deltaTime of the remaining gap; it stops early if the game ends or the face is not
    /// 2, 3 or 4.
    /// </summary>
    IEnumerator RotateFace()
    {
        yield return new WaitForSeconds(1);
        float time = 0.0f;
        while (M2_GameManager.instance.gaming)
        {
            yield return null;
            if (time > 2)
            {
                break;
            }
            if (currentFace == 2)
            {
                targetRotation = Quaternion.Euler(face2Position);
                this.transform.parent.rotation = Quaternion.Lerp(this.transform.parent.rotation, targetRotation, speed * Time.deltaTime);
            }
            else if (currentFace == 3)
            {
                targetRotation = Quaternion.Euler(face3Position);
                this.transform.parent.rotation = Quaternion.Lerp(this.transform.parent.rotation, targetRotation, speed * Time.deltaTime);
            }
            else if (currentFace == 4)
            {
                targetRotation = Quaternion.Euler(face4Position);
                this.transform.parent.rotation = Quaternion.Lerp(this.transform.parent.rotation, targetRotation, speed * Time.deltaTime);
            }
            else
            {
                break;
            }
            // time is still 0 only on the first turning frame, so the switch sound plays once per
            // rotation.
            if (time == 0)
            {
                Com_Audio.AudShot.PlayOneShot(Com_Audio.AC_SwitchFace);
            }
            time += Time.deltaTime;
        }
    }

    //广告复活调用
    public void ReviveTurnFace()
    {
        // Snaps straight to the face's angles without easing, and restarts completion if the last
        // face is already clean.
        if (currentFace == 2)
        {
            transform.parent.eulerAngles = face2Position;
        }
        else if (currentFace == 3)
        {
            transform.parent.eulerAngles = face3Position;
        }
        else if (currentFace == 4)
        {

            transform.parent.eulerAngles = face4Position;
            if (currentFaceBlotsList.Count == 0)
            {
                M2_GameManager.instance.StartCoroutine("GameCompleted");
            }
        }
        else if (currentFace >= 5)
        {
            M2_GameManager.instance.StartCoroutine("GameCompleted");
        }
    }
}
