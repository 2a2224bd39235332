/*
 * Aims and switches the hose's water stream from player input. A left-button drag moves the target
 * by the pointer's movement within a fixed box, and the hose turns to face the target each frame.
 * Pressing starts emission and releasing stops it through the static WaterEmit, which
 * M2_GameManager also calls. Swipes and held arrow keys set at most one of four direction flags,
 * and arrow keys also turn emission on. Update does nothing while the game manager reports no game
 * in progress.
 */
using System.Collections;
using UnityEngine;

public class HoseControl : MonoBehaviour
{
    public bool up;     // top of the score board
    public bool down;   // bottom of the score board
    public bool right;  // right of the score board
    public bool left;   // left of the score board
    /// <summary>
    /// Static, so it is shared with M2_GameManager, which clears it; Update passes it to WaterEmit
    /// each frame.
    /// </summary>
    public static bool emit; // will water be emitted?

    private RaycastHit hit;

    public ParticleSystem water;     // the deblotting water particle
    /// <summary>
    /// Static copy of water, made in Awake, so that the static WaterEmit can reach the particle
    /// system.
    /// </summary>
    public static ParticleSystem Water;
    public Transform target;
    private float rangeHorizontal = 20; // horisontal axis restriction for target
    private float rangeVertical = 20; // vertical axis restriction for target
    public float speed = 4.0f;  // movement speed for target

    private float controlSpeed = 0.2f; // control speed for target

    public Vector3 moveVec;
    public Vector3 mousePos;
    Vector3 direction;
    Vector3 targetVec;
    private bool activeInput = false;
    float divisor = 50f;

    private void Awake()
    {
        SwipeDetector.OnSwipe += SwipeDetector_OnSwipe;
        Water = water;
    }

    private void OnDestroy()
    {
        SwipeDetector.OnSwipe -= SwipeDetector_OnSwipe;
    }

    private void SwipeDetector_OnSwipe(SwipeData data)
    {
        Debug.Log("Swipe in Direction: " + data.Direction);
        // Matches on the direction's name as a string; any other name clears all four flags.
        if (data.Direction.ToString() == "Up")
        {
            up = true;
            down = false;
            right = false;
            left = false;
        }
        else if (data.Direction.ToString() == "Down")
        {
            down = true;
            up = false;
            right = false;
            left = false;
        }
        else if (data.Direction.ToString() == "Right")
        {
            right = true;
            up = false;
            down = false;
            left = false;
        }
        else if (data.Direction.ToString() == "Left")
        {
            left = true;
            up = false;
            down = false;
            right = false;
        }
        else
        {
            up = false;
            down = false;
            right = false;
            left = false;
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
        if (Input.GetMouseButtonDown(0))
        {
            // A press on a UI element returns before the rest of the frame, so it neither starts a
            // drag nor turns the water on.
            if (Yu_Util.IsPointerOverGameObject(Input.mousePosition))
            {
                return;
            }

            this.activeInput = true;
            this.mousePos = Input.mousePosition;

            emit = true;
        }
        if (this.activeInput && Input.GetMouseButton(0))
        {
            // mousePos is reset at the end of this block, so direction is only this frame's
            // pointer movement.
            this.direction = Input.mousePosition - this.mousePos;


            // x is divided by 50 and y by 35: a drag of 100 px right and 70 px up moves the target
            // 2 units each way before clamping.
            this.targetVec = this.target.position + new Vector3(direction.x / divisor, direction.y / 35, 0);

            // Keeps the target within x -7..7 and y 1..25 and pins it to z 0.
            this.target.position = new Vector3(Mathf.Clamp(this.targetVec.x, -7f, 7f), Mathf.Clamp(targetVec.y, 1, 25), 0f);

            this.mousePos = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            emit = false;
            this.activeInput = false;
        }

        // Runs before the arrow-key checks below, so emission they set takes effect on the next
        // frame.
        WaterEmit(emit);
        this.transform.LookAt(this.target);

        // select with arrow keys

        if (Input.GetKey("up"))
        {
            up = true;
            down = false;
            right = false;
            left = false;
            emit = true;
        }
        else if (Input.GetKey("down"))
        {
            up = false;
            down = true;
            right = false;
            left = false;
            emit = true;
        }
        else if (Input.GetKey("right"))
        {
            up = false;
            down = false;
            right = true;
            left = false;
            emit = true;
        }
        else if (Input.GetKey("left"))
        {
            up = false;
            down = false;
            right = false;
            left = true;
            emit = true;
        }
        else if (Input.GetKeyUp("up") || Input.GetKeyUp("down") || Input.GetKeyUp("right") || Input.GetKeyUp("left"))
        {
            up = false;
            down = false;
            right = false;
            left = false;
            emit = false;
        }
    }

    void JudgeDirection(Vector2 dir)
    {

    }


    public static void WaterEmit(bool isEmit)
    {

        // Plays only when stopped and stops only when playing, so repeated calls with the same
        // value change nothing; the water sound follows the particles.
        if (isEmit == true && Water.isStopped)
        {
            Water.Play();
            Com_Audio.Water.Play();
        }
        else if (isEmit == false && Water.isPlaying)
        {
            Water.Stop();
            HoseControl.emit = false;
            Com_Audio.Water.Stop();
        }
    }

    IEnumerator InsWater()
    {
        // Raises the start speed by one every 0.02 s until it reaches 40, about 0.8 s from zero.
        var main = water.main;
        int startSpeed = 0;
        main.startSpeed = 0;
        while (main.startSpeed.constant < 40)
        {
            main.startSpeed = ++startSpeed;
            yield return new WaitForSeconds(0.02f);
        }
        yield break;
    }

}
