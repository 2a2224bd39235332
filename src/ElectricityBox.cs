using UnityEngine;

/// <summary>
/// The box on the house; Touch is the hits left before the accident.
/// </summary>
public class ElectricityBox : MonoBehaviour
{
    public int Touch = 3;
}
