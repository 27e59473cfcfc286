/*
 * Every half second, shows the restart button only when no plant under plantParent is alive,
 * including when there are none. Confirming marks the persistent DataPasser as RESTART and loads
 * the pot selection scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RestartPotConfirmation : MonoBehaviour {

	public Image background;
	public GameObject rest;
	public GameObject plantParent;
	public GameObject button;

	void Start()
	{
		StartCoroutine (plantCheck ());
	}

	IEnumerator plantCheck()
	{
		// Polls for as long as the coroutine runs. Unity stops it when this object is disabled or
		// destroyed.
		while (true) {
			yield return new WaitForSeconds (0.5f);
			Plant[] plants = plantParent.GetComponentsInChildren<Plant> ();
			bool anyPlantAlive = false;
			for (int i = 0; i < plants.Length; i++) {
				if (!plants [i].isDead) {
					anyPlantAlive = true;
				}
			}
			button.SetActive (!anyPlantAlive);
		}
	}

	public void openConfirmation()
	{
		rest.SetActive (true);
		background.enabled = true;
	}

	public void beginRestartProcess()
	{
		FindObjectOfType<DataPasser> ().process = DataPasser.Process.RESTART;
		SceneManager.LoadScene ("PotSelection");
	}
}
