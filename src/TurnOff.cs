/*
 * Deactivates the GameObject passed to turnOff.
 */
using UnityEngine;

public class TurnOff : MonoBehaviour {


    public void turnOff(GameObject GO)
    {
        GO.SetActive(false);
    }
}
