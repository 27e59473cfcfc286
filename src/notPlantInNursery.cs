/*
 * Describes a non-plant nursery product and drives its text and environment. loadInfo turns the
 * environment on the first time it is shown; for the grove it sets an exponential fog and clears
 * the skybox, saving the old one. deActivateEnvironment reverses those settings. Text switches to
 * the after-purchase versions once the key is owned, and the price shows only while it is locked
 * and nonzero.
 */
using UnityEngine;
using UnityEngine.UI;

public class notPlantInNursery : MonoBehaviour 
{
	/// <summary>
	/// Nursery builds its repot label by indexing this enum at EnviromentNumber + 1, so the member
	/// order matters.
	/// </summary>
	public enum Product
	{
		REPOT,
		ORIGINAL,
		GROVE,
		CATHOUSE,
		APARTMENT
	}
	
	public string productName;
	public string afterPurchaseName;
	public float costf;
	public Text descriptionBox;
	public Text productNameBox;
	public Text costBox;
	public TextAsset productDescription;
	public TextAsset afterPurchaseDescription;
	public Transform key;
	public Transform environment;
	public bool hasKey;
	public Product product;
	
	public Material savedSkybox;
	public Material enviroSkybox;
	
	private DayManager dayManager;
	
	void Start () 
	{
	}
	
	public void hasTheKey()
	{
		hasKey = true;
		if (key != null)
		{
			key.gameObject.SetActive(false);
		}
	}

	public void loadInfo()
	{
		if (environment != null)
		{
			if (!environment.gameObject.activeSelf)
			{
				environment.gameObject.SetActive(true);

                switch (product)
                {
                    case Product.GROVE:
                        RenderSettings.fog = true;
                        RenderSettings.fogColor = new Color(0.30980393f, 0.8745098f, 0.78039217f);
                        RenderSettings.fogMode = FogMode.Exponential;
                        RenderSettings.fogDensity = 0.02f;
                        // The previous skybox is saved here so deActivateEnvironment can put it
                        // back.
                        savedSkybox = RenderSettings.skybox;
                        RenderSettings.skybox = null;
                        break;
                    default:
                        break;
                }
            }
		}
		
		if (hasKey)
		{
			descriptionBox.text = "" + afterPurchaseDescription.text;
			// An empty afterPurchaseName leaves the name box text unchanged.
			if (afterPurchaseName != string.Empty)
			{
				productNameBox.text = "" + afterPurchaseName;
			}
		}
		else
		{
			descriptionBox.text = "" + productDescription.text;
			productNameBox.text = "" + productName;
		}
		
		// Example: a costf of 2.99 without the key shows "$2.99"; owning the key or a cost of 0
		// clears the box.
		if (!hasKey && costf != 0f)
		{
			costBox.text = "$" + costf;
		}
		else
		{
			costBox.text = "";
		}
	}
	
	public void deActivateEnvironment()
	{
		environment.gameObject.SetActive(false);
        switch (product)
        {
            case Product.GROVE:
                RenderSettings.fog = false;
                RenderSettings.skybox = savedSkybox;
                break;
            default:
                break;
        }
    }
}
