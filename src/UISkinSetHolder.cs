/*
 * Holds the inspector references for one skin entry: its icon, selector marker, and locked and
 * unlocked views.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class UISkinSetHolder : MonoBehaviour
{
    [SerializeField] Image iconImage;//皮肤图片

    [SerializeField] GameObject selector;//选择状态下的关卡id

    [SerializeField] GameObject locked;//未解锁
    [SerializeField] GameObject unlocked;//已解锁的
}
