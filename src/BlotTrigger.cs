using UnityEngine;

/// <summary>
/// A blot on the mode-2 house; each water hit takes one from Dirty and it is washed off at 0.
/// </summary>
public class BlotTrigger : MonoBehaviour
{
    public int Dirty = 5;
}
