using UnityEngine;

/// <summary>
/// The mode-1 house; Fixed.LoadExampleAsset lays the trails under it.
/// </summary>
public class House : MonoBehaviour
{
}
