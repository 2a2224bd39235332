/*
 * Applies hits from water particles: each collision takes one point off a blot or off the
 * electricity box.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterParticle : MonoBehaviour
{
    private void OnParticleCollision(GameObject other)
    {
        if (other.tag.Contains("Blot"))
        {
            other.GetComponent<BlotTrigger>().Dirty -= 1;
            // A blot at 0 or below is destroyed and dropped from HouseScript's list; Destroy waits
            // until the frame ends, so Remove still finds the same object.
            if (other.GetComponent<BlotTrigger>().Dirty <= 0)
            {
                Destroy(other.gameObject);
                HouseScript.instance.currentFaceBlotsList.Remove(other.gameObject);
            }
        }
        if (other.tag.Equals("ElectricityBox"))
        {
            other.GetComponent<ElectricityBox>().Touch -= 1;
            // Emptying the box's count triggers the accident and disables this component.
            if (other.GetComponent<ElectricityBox>().Touch <= 0)
            {
                M2_GameManager.instance.Accident();
                this.enabled = false;
            }
        }
    }
}
