/*
 * Deactivates its GameObject as soon as it awakes, on every platform.
 */
using UnityEngine;

public class IOSonly : MonoBehaviour {

	void Awake()
	{
		gameObject.SetActive (false);
	}
}
