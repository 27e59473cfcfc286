/*
 * Turns the camera's grandparent one full circle and advances the day clock 24 hours every
 * loopTime seconds, keeping the two in step. The clock wraps below 24.
 */
using UnityEngine;

public class SeamlessLoop : MonoBehaviour {


    public DayManager dayMan;
    public CameraViewSetter cam;

    public float loopTime = 6f;

    // Update is called once per frame
	void Update () {
        cam.transform.parent.parent.Rotate(Vector3.up, Time.deltaTime / loopTime * 360f);
        dayMan.timeOfDay = dayMan.timeOfDay + Time.deltaTime / loopTime * 24f;
        if (dayMan.timeOfDay >= 24f)
        {
            dayMan.timeOfDay = dayMan.timeOfDay - 24f;
        }
	}
}
