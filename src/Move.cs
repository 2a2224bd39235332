using UnityEngine;

/// <summary>
/// Moves the Player one tile the way of each swipe, while enabled and the round is on. It only
/// moves onto a tile.
/// </summary>
public class Move : MonoBehaviour
{
    private void OnEnable()
    {
        SwipeDetector.OnSwipe += SwipeDetector_OnSwipe;
    }

    private void OnDisable()
    {
        SwipeDetector.OnSwipe -= SwipeDetector_OnSwipe;
    }

    private void SwipeDetector_OnSwipe(SwipeData data)
    {
        if (!M1_GameManager.instance.gameStarted)
        {
            return;
        }
        Vector3 step = Vector3.zero;
        switch (data.Direction)
        {
            case SwipeDirection.Up:
                step = Vector3.up;
                break;
            case SwipeDirection.Down:
                step = Vector3.down;
                break;
            case SwipeDirection.Right:
                step = Vector3.right;
                break;
            case SwipeDirection.Left:
                step = Vector3.left;
                break;
        }
        Vector3 next = transform.position + step;
        foreach (GameComplete tile in FindObjectsOfType<GameComplete>())
        {
            if (tile.transform.position == next)
            {
                transform.position = next;
                return;
            }
        }
    }
}
