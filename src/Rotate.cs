/*
 * Spins the object about the world up axis through its own position at rotationSpeed degrees per
 * second, and stops while any finger touches the screen.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

    private float swipe_StartX, swipe_EndX, swipeSpeed;
    private float speedReqToGo = .1f;
    public float speedMod, snapSpeed;
    public float rotationSpeed = 1;
    private bool swiping;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
            swiping = Input.touchCount > 0;
            if (!swiping)
            {
                // Scaling by deltaTime keeps the turn rate independent of frame rate.
                transform.RotateAround(transform.position,new Vector3(0,1,0), rotationSpeed * Time.deltaTime);
            }
	}
}
