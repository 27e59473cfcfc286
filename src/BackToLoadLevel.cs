/*
 * Switches to the scene named Pot whenever loadPotScene is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class BackToLoadLevel : MonoBehaviour
{
	public void loadPotScene()
	{
		SceneManager.LoadScene("Pot");
	}

}
