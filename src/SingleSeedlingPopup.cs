/*
 * Fills the single-seedling popup for one plant type. It finds the first carousel item with that
 * type, skipping "Random", and copies its sprite and scientific name. When quantity is above 1 it
 * appends a count, so quantity 3 gives "Name x 3".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SingleSeedlingPopup : MonoBehaviour
{
    public Image plantImage;
    public Text plantName;

    public PlantType plantType;

    public void setup(PlantType PT, RectTransform[] _plants, int quantity = 1)
    {
        plantType = PT;

        RectTransform _matchingPlant = Array.Find(_plants, r => r.GetComponent<PlantEncyclopedia>() != null && r.GetComponent<PlantEncyclopedia>().planttype == plantType && r.GetComponent<PlantEncyclopedia>().scientificName != "Random");

        plantImage.sprite = _matchingPlant.GetComponent<Image>().sprite;
        plantName.text = _matchingPlant.GetComponent<PlantEncyclopedia>().scientificName;

        if (quantity > 1)
        {
            plantName.text += " x " + quantity;
        }
    }
}
