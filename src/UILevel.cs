/*
 * Colours a level button's background according to its state and shows the level number.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevel : MonoBehaviour
{
    public enum State
    {
        inactive,     //没通关的关卡 
        active,      //可操作关卡
        completed    //已通关的关卡
    }

    [SerializeField] Image bgImage;//关卡背景图片

    [SerializeField] Text levelText;//关卡的编号

    [Space]
    [SerializeField] Color inactiveColor;//不可操作颜色
    [SerializeField] Color activeColor;//可操作颜色
    [SerializeField] Color completedColor;//已操作颜色

    State _state;//当前状态

    /// <summary>
    /// Setter only: it stores the state and picks the matching colour, and a value outside the
    /// three members leaves the colour unchanged. The state cannot be read back.
    /// </summary>
    public State state
    {
        set
        {
            _state = value;
            switch (_state)
            {
                case State.inactive:
                    bgImage.color = inactiveColor;
                    break;
                case State.active:
                    bgImage.color = activeColor;
                    break;
                case State.completed:
                    bgImage.color = completedColor;
                    break;
            }
        }
    }

    /// <summary>
    /// 设置编号
    /// </summary>
    /// <param name="level"></param>
    public void SetLevel(int level)
    {
        levelText.text = level.ToString();
    }
}
