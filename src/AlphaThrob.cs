/*
 * Pulses an image's alpha down to about 0.6 and back up to about 1, stepping by value every speed
 * seconds while replenishUI is active; the colour channels are forced to white.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AlphaThrob : MonoBehaviour {
	public UnityEngine.UI.Image img;
	public GameObject replenishUI;
	public float speed, value;

	void Start () {
		
	}
	void OnEnable(){
        if(img == null) img = GetComponent<Image>();
		StartCoroutine(startThrob());
	}

	IEnumerator startThrob(){
		bool goingDown = true;
		// Checked before each step, so deactivating replenishUI ends the coroutine, and OnEnable
		// starts a new one.
		while(replenishUI.activeSelf){
			if(goingDown){
				img.color = new Color(1f,1f,1f, img.color.a - value);
				if(img.color.a <= .6f){
					goingDown = false;
				}
			}
			else{
				img.color = new Color(1f,1f,1f, img.color.a + value);
				if(img.color.a >= 1f){
					goingDown = true;
				}
			}
			yield return new WaitForSeconds(speed);
		}
	}
}
