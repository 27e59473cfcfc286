/*
 * Opens a web page through the platform's URL handler, including a fixed store page for rating.
 */
using UnityEngine;

public class GoToURL : MonoBehaviour {

	public void goToURL(string url)
	{
		Application.OpenURL (url);
	}

	public void rateThisApp()
	{
		goToURL ("https://play.google.com/store/apps/details?id=com.GalriRen.Viridi");
	}
}
