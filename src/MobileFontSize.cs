/*
 * Sets the attached Text's font size to size when the object starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileFontSize : MonoBehaviour {
	public int size;

	void Start()
	{
		GetComponent<Text>().fontSize = size;
	}
}
