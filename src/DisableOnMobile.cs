using UnityEngine;

public class DisableOnMobile : MonoBehaviour {
	public bool justDisableComponents;
	public bool notIOS;

	void Start()
	{
		if (justDisableComponents)
		{
			// Includes this component itself, so the check runs once.
			MonoBehaviour[] mbs = GetComponents<MonoBehaviour>();
			foreach (MonoBehaviour mb in mbs)
			{
				mb.enabled = false;
			}
		}
		else
		{
			gameObject.SetActive (false);
		}
	}
}
