using UnityEngine;

public class DisableOnMobile : MonoBehaviour {
	public bool justDisableComponents;
	public bool notIOS;

	void Start()
	{
		// Only phones lose the object; with notIOS set, iOS keeps it as well.
		if (Application.platform != RuntimePlatform.Android && (notIOS || Application.platform != RuntimePlatform.IPhonePlayer))
		{
			return;
		}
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
