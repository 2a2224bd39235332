/*
 * Turns mouse drags, arrow keys and swipe events into aiming and firing of a particle stream while
 * M3_GameManager.instance.gaming is true. A drag moves a target transform inside a clamped box,
 * and the object turns to face it each frame. The shared emit flag is passed to the static
 * WaterEmit, which starts or stops the particle system and the water sound together. Awake copies
 * the instance particle system into a static field, so WaterEmit works only after an instance has
 * woken. Swipes and arrow keys each set exactly one of four direction flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColorControl : MonoBehaviour
{
    void Awake() {
        // The handler subscribes to a static event, so OnDestroy must remove it or the event would
        // keep calling a destroyed component.
        SwipeDetector.OnSwipe += SwipeDetector_OnSwipe;
        Color = color;
    }

    void OnDestroy()
    {
        SwipeDetector.OnSwipe -= SwipeDetector_OnSwipe;
    }

    /// <summary>
    /// 滑动检测
    /// </summary>
    /// <param name="data"></param>
    private void SwipeDetector_OnSwipe(SwipeData data)
    {
        Debug.Log("Swipe in Direction: " + data.Direction);

        // Compares the direction's text form; any value other than the four names clears all
        // flags.
        if (data.Direction.ToString() == "Up")
        {
            up = true;
            down = false;
            right = false;
            left = false;
        }
        else if (data.Direction.ToString() == "Down")
        {
            up = false;
            down = true;
            right = false;
            left = false;
        }
        else if (data.Direction.ToString() == "Right")
        {
            up = false;
            down = false;
            right = true;
            left = false;
        }
        else if (data.Direction.ToString() == "Left")
        {
            up = false;
            down = false;
            right = false;
            left = true;
        }
        else
        {
            up = false;
            down = false;
            right = false;
            left = false;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (M3_GameManager.instance.gaming)
        {
            if (Input.GetMouseButtonDown(0))
            {
                //判断是否点在UI上
                if (Yu_Util.IsPointerOverGameObject(Input.mousePosition))
                {
                    // A press that lands on UI skips the whole frame, including the WaterEmit and
                    // LookAt calls below, and leaves activeInput off so no drag starts.
                    return;
                }
                activeInput = true;
                mousePos = Input.mousePosition;
                emit = true;
            }
            if (activeInput && Input.GetMouseButton(0))
            {
                // Per-frame mouse delta: x is divided by divisor (50) and y by 35. A 100-pixel
                // drag right moves the target 2 units and 100 pixels up moves it about 2.86 units,
                // before clamping to x in -7..7, y in 1..25 and z 0.
                direction = Input.mousePosition - mousePos;
                targetVec = target.position + new Vector3(direction.x / divisor, direction.y / 35,0);
                target.position = new Vector3(Mathf.Clamp(targetVec.x, -7, 7), Mathf.Clamp(targetVec.y, 1, 25), 0);
                // Resetting the anchor each frame makes the target follow the delta since the last
                // frame, not since the press.
                mousePos = Input.mousePosition;
            }

            if (Input.GetMouseButtonUp(0))
            {
                emit = false;
                activeInput = false;
            }
            WaterEmit(emit);

            transform.LookAt(target);
            // Keys set emit after WaterEmit has already run this frame, so a key press reaches the
            // stream on the next frame.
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
            else if (Input.GetKeyUp("up")|| Input.GetKeyUp("down")|| Input.GetKeyUp("right")|| Input.GetKeyUp("left"))
            {
                up = false;
                down = false;
                right = false;
                left = false;
                emit = false;
            }
        }
    }

    void JudgeDirection(Vector2 dir)
    {
       
    }

    static public void WaterEmit(bool isEmit)
    {

        // Both checks test the current state, so calling this every frame only starts or stops the
        // system when the request changes.
        if (isEmit && (Color.isStopped ))
        {
            Color.Play();
            Com_Audio.Water.Play();
        }
        if ( !isEmit && (Color.isPlaying))
        {
            Color.Stop();

            // Clearing the shared flag keeps a stopped stream from restarting on the next call.
            emit = false;
            Com_Audio.Water.Stop();
        }

    }

    IEnumerator InsWater()
    {
        // Ramps start speed from 0 upward by 1 every 0.02 s until it reaches 40, about 0.8 s in
        // all; writes through the main module apply directly to the particle system.
        var main = color.main;

        int startSpeed = 0;
        main.startSpeed = 0;
        while (main.startSpeed.constant < 40)
        {
            main.startSpeed = ++startSpeed;
            yield return new WaitForSeconds(0.02f);
        }
    }


    public bool up;
    public bool down;
    public bool right;
    public bool left;
    /// <summary>
    /// Shared by every instance and read and written by the static WaterEmit.
    /// </summary>
    public static bool emit;

    private RaycastHit hit;
    public ParticleSystem color;
    /// <summary>
    /// Static copy of color, set in Awake, so the static WaterEmit can reach the particle system.
    /// </summary>
    public static ParticleSystem Color;
    public Transform target;

    public float speed = 4;
    public Vector3 moveVec;
    public Vector3 mousePos;
    private Vector3 direction;
    private Vector3 targetVec;
    private float controlSpeed = 0.2F;
    private float divisor = 50;
    private bool activeInput;
}
