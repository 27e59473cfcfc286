using UnityEngine;

/// <summary>
/// A selected plant with the camera within singingDistance is sung to every frame, which makes it
/// grow faster; singing stops when it is deselected, another is selected or the camera moves away.
/// </summary>
public class SingToPlant : MonoBehaviour {

	public float singingDistance = 7f;
	public bool foucusedOnPlant;

	private Plant plant;
	private bool singing;

	public void plantIsSelected(Transform selection)
	{
		Plant selected = selection.GetComponent<Plant> ();
		if (singing && plant != selected) {
			stopSinging ();
		}
		plant = selected;
		foucusedOnPlant = selected != null;
	}

	void stopSinging()
	{
		if (plant != null) {
			plant.singingHasStopped ();
		}
		singing = false;
	}

	void Update()
	{
		if (foucusedOnPlant && plant != null && Vector3.Distance (Camera.main.transform.position, plant.transform.position) <= singingDistance) {
			plant.isBeingSungTo ();
			singing = true;
		} else if (singing) {
			stopSinging ();
		}
	}
}
