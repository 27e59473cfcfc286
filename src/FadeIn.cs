/*
 * Hides the attached Text at Start; once level time passes startTime it fades to endOpacity over
 * fadeTime and stops updating.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeIn : MonoBehaviour 
{
	public float startTime;
	public float endOpacity;
	public float fadeTime;

	private Text text;

	void Start()
	{
		text = GetComponent<Text>();
		text.CrossFadeAlpha (0, 0, false);
	}

	void Update () 
	{
	    if (Time.timeSinceLevelLoad > startTime)
	    {
			text.CrossFadeAlpha (endOpacity, fadeTime, false);
			this.enabled = false;
		}
	}
}
