using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A seed button of the replenish list: clicking it chooses its variety for planting.
/// </summary>
public class Choose : MonoBehaviour {

	public PlantType variety;

	public void choose()
	{
		ReplenishUI replenishUI = GetComponentInParent<ReplenishUI> ();
		if (replenishUI.selectedPlant != null) {
			replenishUI.selectedPlant.deSelect ();
		}
		replenishUI.setSelectedPlant (this);
		GetComponent<Image> ().color = Color.yellow;
	}

	public void deSelect()
	{
		GetComponent<Image> ().color = Color.white;
	}
}
