/*
 * Makes the child transforms follow the parent's rotation: each frame the angle the parent turned
 * since the previous frame is applied to every child about its own forward axis. Quaternion.Angle
 * is unsigned, so children turn the same way whichever way the parent turned.
 */
using UnityEngine;
using System.Collections.Generic;

public class Background : MonoBehaviour
{
	List<Transform> bgElements;
	Quaternion lastRot;
	float deltaRot;
	void OnEnable()
	{
		bgElements = new List<Transform> ();

		foreach (Transform t in GetComponentsInChildren<Transform>())
		{
			if (t != transform)
			{
				bgElements.Add (t);
			}
		}
	}
	void Update()
	{
		deltaRot = Quaternion.Angle (transform.localRotation, lastRot);
		foreach (Transform t in bgElements)
		{
			t.rotation *= Quaternion.AngleAxis (deltaRot, Vector3.forward);
		}
		lastRot = transform.localRotation;
	}
}
