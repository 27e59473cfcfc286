/*
 * On startup waits one frame, then opens the Pot scene if planterInfo.dat exists in persistent
 * data, otherwise the Title scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class DecideWhichSceneToGoTo : MonoBehaviour 
{
	void Awake() 
	{
		StartCoroutine(waitLoad());
	}

	IEnumerator waitLoad()
	{
		// wait a tick to let dll load
		yield return null;

		if (File.Exists (Application.persistentDataPath + "/planterInfo.dat"))
			SceneManager.LoadScene ("Pot");
        else
			SceneManager.LoadScene ("Title");
	}
}
