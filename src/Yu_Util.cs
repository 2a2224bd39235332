/*
 * Static helpers for a UI hit test, a delayed action and a one-key shortcut.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Yu_Util
{
    public static bool IsPointerOverGameObject(Vector2 mousePosition)
    {
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = mousePosition;

        List<RaycastResult> raycastResults = new List<RaycastResult>();
        // Any UI hit counts, including raycast-target graphics that are not buttons;
        // EventSystem.current must exist.
        EventSystem.current.RaycastAll(pointerEventData, raycastResults);

        if (raycastResults.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Works only when passed to StartCoroutine, and then runs the action once after the delay.
    /// </summary>
    public static IEnumerator DelayToInvokeDo(Action action, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action();
    }
    /// <summary>
    /// 给某个按钮赋予快捷键
    /// </summary>
    /// <param name="action">按钮的方法</param>
    public static void FunctionDirectly(Action action)
    {
        // GetKeyDown is true only on the frame Q goes down, so a caller polling every frame runs
        // the action once per press.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            Debug.Log("FunctionDirectly");
            action();
        }
    }
}
