/*
 * Loads the scene at the given build index, replacing the current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GotoScene : MonoBehaviour {

	public void goToScene (int sceneNumber) 
	{
		SceneManager.LoadScene (sceneNumber);
	}
}
