/*
 * Turns the object to face the main camera, keeping world up, on creation, on every enable and
 * every frame.
 */
using UnityEngine;


public class Billboard : MonoBehaviour
{
	void Awake()
	{
		transform.LookAt (Camera.main.transform.position, Vector3.up);
	}
	void OnEnable()
	{
		transform.LookAt (Camera.main.transform.position, Vector3.up);
	}
	void Update()
	{
		transform.LookAt (Camera.main.transform.position, Vector3.up);
	}
}
