/*
 * Bobs the object up and down around its starting position on a sine wave of level time, holding
 * still while timeScale is zero.
 */
using UnityEngine;

public class Hover : MonoBehaviour {

	public float intensity = 1.0f;
	public float speed = 1.0f;
	
	Vector3 startLoc;

	void Start () 
	{
		startLoc = transform.position;
	}
	
	void Update ()
	{
		if (Time.timeScale > 0) {
			Vector3 newPos = new Vector3 (startLoc.x, startLoc.y + (Mathf.Sin (Time.timeSinceLevelLoad * speed)) * intensity, startLoc.z);
			transform.position = newPos;
		}
	}

}
