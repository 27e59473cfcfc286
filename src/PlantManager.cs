using UnityEngine;
using System;

/// <summary>
/// Makes plants from their prefabs: the starter set of a new pot, plants loaded from a save, and
/// the ghost previews used while replenishing and moving.
/// </summary>
public class PlantManager : MonoBehaviour {

	/// <summary>
	/// The plant types of one starter set offered in the PlantSelection scene.
	/// </summary>
	[Serializable]
	public class StarterSet {
		public PlantType[] plants;
	}

	public Plant[] plantPrefabs;
	public StarterSet[] starterSets;
	public Transform plantParent;
	public Material ghostMaterial;

	public Plant instantiate(PlantType plantType)
	{
		for (int i = 0; i < plantPrefabs.Length; i++) {
			if (plantPrefabs [i].variety == plantType) {
				return Instantiate (plantPrefabs [i]);
			}
		}
		return null;
	}

	/// <summary>
	/// Plants the chosen starter set; a plant that finds no room destroys itself and leaves the plant
	/// parent at once, so nothing in this frame sets it up or saves it. No set is chosen
	/// when DataManager starts a pot without a selection (after a failed load), and nothing is planted.
	/// </summary>
	public void RandomizePlantLayout()
	{
		int selection = FindObjectOfType<DataManager> ().plantSelection;
		if (selection < 0 || selection >= starterSets.Length) {
			return;
		}
		foreach (PlantType plantType in starterSets [selection].plants) {
			Plant plant = instantiate (plantType);
			if (plant != null) {
				plant.transform.parent = plantParent;
				if (plant.findAGoodPlaceToGrow ()) {
					plant.setup (true);
				} else {
					plant.transform.parent = null;
				}
			}
		}
	}

	/// <summary>
	/// Plants loaded from a save are set up here; then saving starts.
	/// </summary>
	public void PlantLayoutAccepted()
	{
		foreach (Plant plant in plantParent.GetComponentsInChildren<Plant>()) {
			if (!plant.firstStart) {
				plant.setup (false);
			}
		}
		FindObjectOfType<DataManager> ().PlantLayoutAccepted ();
	}

	public Plant makeGhost(PlantType plantType)
	{
		Plant plant = instantiate (plantType);
		plant.transform.parent = plantParent;
		plant.Ghost (ghostMaterial);
		return plant;
	}

	public Plant makeGhostClone(Plant source)
	{
		Plant plant = Instantiate (source);
		plant.Ghost (ghostMaterial);
		return plant;
	}
}
