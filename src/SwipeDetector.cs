using System;
using UnityEngine;

/// <summary>
/// Raises OnSwipe when the mouse is released after a drag of at least minDistanceForSwipe pixels,
/// in the direction of the drag's longer axis.
/// </summary>
public class SwipeDetector : MonoBehaviour
{
    public static event Action<SwipeData> OnSwipe;

    public float minDistanceForSwipe = 20f;
    private Vector3 fingerDownPosition;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            fingerDownPosition = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            Vector3 delta = Input.mousePosition - fingerDownPosition;
            if (Math.Max(Math.Abs(delta.x), Math.Abs(delta.y)) < minDistanceForSwipe)
            {
                return;
            }
            SwipeData data = new SwipeData();
            if (Math.Abs(delta.y) > Math.Abs(delta.x))
            {
                data.Direction = delta.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;
            }
            else
            {
                data.Direction = delta.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
            }
            OnSwipe?.Invoke(data);
        }
    }
}
