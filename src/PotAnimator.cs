using UnityEngine;

/// <summary>
/// Shows the pot model of the chosen pot type; there is one child model per type.
/// </summary>
public class PotAnimator : MonoBehaviour {

	public int potType;
	public GameObject[] pots;

	public void setPotType(int type)
	{
		potType = type;
		for (int i = 0; i < pots.Length; i++) {
			pots [i].SetActive (i == type);
		}
	}

	/// <summary>
	/// A new pot takes the pot chosen in PotSelection, whose index is one past the pot type.
	/// </summary>
	public void setup()
	{
		DataPasser dataPasser = FindObjectOfType<DataPasser> ();
		if (dataPasser != null && dataPasser.process == DataPasser.Process.START) {
			setPotType (dataPasser.PotSelection - 1);
		}
	}
}
