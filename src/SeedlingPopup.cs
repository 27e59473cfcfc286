/*
 * Fills the popup shown after buying a random seedling bundle. For each slot in x1plants and
 * x2plants, it stores the plant type at the same index of PT1s or PT2s. It then finds the carousel
 * item with that PlantEncyclopedia type, skipping the "Random" entry, and copies its sprite and
 * scientific name. PT1s and PT2s need at least as many entries as their slot arrays, and every
 * type needs a matching item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SeedlingPopup : MonoBehaviour
{
    /// <summary>
    /// Serializable, so the slot fields can be assigned in the Inspector.
    /// </summary>
    [Serializable]
    public class PostPurchasePlantDisplay
    {
        public Image plantImage;
        public Text plantName;

        public PlantType plantType;
    }

    public PostPurchasePlantDisplay[] x1plants;
    public PostPurchasePlantDisplay[] x2plants;

    public void setup(PlantType[] PT1s, PlantType[] PT2s, RectTransform[] _plants)
    {
        for (int i = 0; i < x1plants.Length; i++)
        {
            x1plants[i].plantType = PT1s[i];

            // Array.Find returns the first matching item, or null when none matches.
            RectTransform _matchingPlant = Array.Find(_plants, r => r.GetComponent<PlantEncyclopedia>() != null && x1plants[i].plantType == r.GetComponent<PlantEncyclopedia>().planttype && r.GetComponent<PlantEncyclopedia>().scientificName != "Random");

            x1plants[i].plantImage.sprite = _matchingPlant.GetComponent<Image>().sprite;
            x1plants[i].plantName.text = _matchingPlant.GetComponent<PlantEncyclopedia>().scientificName;
        }
        for (int i = 0; i < x2plants.Length; i++)
        {
            x2plants[i].plantType = PT2s[i];

            RectTransform _matchingPlant = Array.Find(_plants, r => r.GetComponent<PlantEncyclopedia>() != null && x2plants[i].plantType == r.GetComponent<PlantEncyclopedia>().planttype && r.GetComponent<PlantEncyclopedia>().scientificName != "Random");

            x2plants[i].plantImage.sprite = _matchingPlant.GetComponent<Image>().sprite;
            x2plants[i].plantName.text = _matchingPlant.GetComponent<PlantEncyclopedia>().scientificName;
        }
    }
}
