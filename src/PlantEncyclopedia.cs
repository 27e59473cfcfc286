/*
 * Holds one plant's shop entry and writes it into the UI. Awake caches the text of
 * plantInfoSource, and loadInfo fills the description, name and cost boxes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlantEncyclopedia : MonoBehaviour{

	public string scientificName;
	public string cost;
	public float mobileCost;
	public float zoomInHeight;
	public int mobileQuantity;
	public TextAsset plantInfoSource;
	public Text descriptionBox;
	public Text scientificNameBox;
	public Text costBox;
	public float costf = 0.09f;
	public int quantity = 1;
	public PlantType planttype;
	string plantDescription;

	void Awake()
	{
		plantDescription = plantInfoSource.text;
	}
	public void loadInfo(){
		descriptionBox.text = plantDescription;
		scientificNameBox.text = scientificName;
		// A positive costf shows mobileQuantity and mobileCost formatted as currency with two
		// decimals. Zero or less shows the free message.
		if (costf > 0) {
			costBox.text = string.Format ("买{0}个花费{1:C2}",mobileQuantity,mobileCost);
		}else {
			costBox.text = "Free once per week!";
		}
	}
}
