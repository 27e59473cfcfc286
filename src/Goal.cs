/*
 * Holds one goal: the UI text showing its sentence, the plant types it unlocks, and requirements
 * that each pair a group of plant types with a count. isAccomplished is true when, for every
 * requirement, the group's summed counts in the record reach its count; canBeAttempted only checks
 * each group's first type and reveals the text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Goal{

	public Text uiGoal;

	private List<requirement> require;
	public List<PlantType> locked;

	public Goal(Text uiObject, List<PlantType> toUnLock, string goalSentence){
		this.uiGoal = uiObject;
		this.uiGoal.text = goalSentence;

		this.locked = toUnLock;

		this.require = new List<requirement> ();
	}

	public void addRequirement(List<PlantType> type, int multipler){
		requirement a = new requirement ();
		a.type = type;
		a.totalNumberRequired = multipler;
		this.require.Add (a);
	}
		
	public bool isAccomplished(Dictionary<PlantType,int> plantRecord){
		int quantity = 0;
		foreach (requirement q in this.require) {
			quantity = 0;

			foreach (PlantType type_a in q.type) {
				quantity += plantRecord[type_a];
			}

			if (quantity < q.totalNumberRequired) {
				return false;
			}
		}
		return true;
	}

	// can this be attempted?
	public bool canBeAttempted(List<PlantType> unlockedPlants){
		foreach (requirement q in this.require) {
			if (!unlockedPlants.Contains (q.type [0])) {
				return false;
			}

		}
		this.uiGoal.gameObject.SetActive (true);
		return true;
	}


	void Update () {
		
	}
}
