/*
 * Runs the nursery screen: a sideways-scrolling carousel of shop items built from the
 * RectTransform children under plantName, with one 3D sample per item. The items are plants, a
 * random-plant entry and non-plant products. Start lays the items out 1.5 button widths apart
 * around the current selection, freezes the samples, loads locks, runs the weekly free-plant grant
 * and unlocks owned products. Update turns one-finger swipes into carousel movement and snaps back
 * to the nearest item when not swiping. When the selection changes or markDirty was called, it
 * refreshes buttons, sizes, the camera target and the description. purchaseBabies then acts on
 * whichever item is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic; //Using lists
using UnityEngine.SceneManagement;
using System.IO;
using System;

public class Nursery : MonoBehaviour {
	/// <summary>
	/// Swipe positions are stored as fractions of screen width (0 to 1), so swipe speed does not
	/// depend on screen resolution.
	/// </summary>
	private float swipe_StartX;
	private float swipe_EndX;
	/// <summary>
	/// Smoothed swipe velocity; it keeps its value across frames and blends each new frame's
	/// movement into the old value.
	/// </summary>
	private float swipeSpeed;
	public float speedMod;
	public float snapSpeed;
	private float speedReqToGo = 0.1f;
	/// <summary>
	/// Width of the first item; the slot spacing everywhere is 1.5 times this value.
	/// </summary>
	private float plantButtonWidth;
	
	/// <summary>
	/// Index into _plants. Index 0 is hidden, and the selection code redirects 0 to 1.
	/// previousSelection holds the last value Update handled, so it can detect changes.
	/// </summary>
	private int currentSelection;
	private int previousSelection;

	private DataPasser dataPasser;
	private CameraNurseryScroll nurseryCamera;

	private RectTransform[] _plants;
	private Animator[] _plantAnimators;
	private List<Transform> purchaseableObjects;
	
	public Transform purchaseSamples;
	public int buyCount = 1;
	public RectTransform randomPlantSample;

	public Text descriptionBox;
	public Text storedSeeds;
	public Text plantName;
	public Image infoBackground;
	public Button openInfo;
	public Button accept;
	public Button addButton;
	public Button subButton;
	public Button vacation;

	public SingleSeedlingPopup freeSeedlingPopup;
	public SingleSeedlingPopup boughtSeedlingPopup;
    public SeedlingPopup boughtRandomSeedlingPopup;
    public GameObject groveGetPopup;
	
	private bool needsUpdate = false;

    public Text freeForBeta;

    bool swiping = false;

	/// <summary>
	/// Requests a display refresh on the next Update, for example after WeeklyPlant.grant changes a
	/// seed count.
	/// </summary>
	public void markDirty()
	{
		needsUpdate = true;
	}

    float checkFreePlantCount = 0;
	
	void Start () 
	{
		dataPasser = FindObjectOfType<DataPasser>();
		
		// GetComponentsInChildren returns plantName's own RectTransform first, then its
		// descendants, so the copy below drops that first entry.
		_plants = plantName.GetComponentsInChildren<RectTransform>();
		RectTransform[] _hold = _plants;
		
		_plants = new RectTransform[_hold.Length - 1];
		Array.Copy(_hold,1,_plants, 0,_hold.Length-1);
		
		plantButtonWidth = _plants[0].sizeDelta.x;
		// The carousel starts on the random-plant entry.
		currentSelection = Array.IndexOf(_plants, randomPlantSample);
		previousSelection = currentSelection;
		
		for (int i = 0; i < _plants.Length; i++)
		{
			// Example: with a width of 80 and currentSelection 3, item 1 sits at -240, item 3 at 0
			// and item 5 at 240.
			_plants[i].anchoredPosition = new Vector2((i-currentSelection) * (plantButtonWidth * 1.5f),_plants[i].anchoredPosition.y);
		}


        
		
		// GetComponentsInChildren includes the root and deeper descendants, so the reverse loop
		// keeps only direct children. Going in reverse means a removal never shifts entries that
		// have not been checked yet.
		purchaseableObjects = new List<Transform>(purchaseSamples.GetComponentsInChildren<Transform>());
		for (int i = purchaseableObjects.Count - 1; i >= 0; i--) 
		{
			if (purchaseableObjects[i].parent != purchaseSamples)
			{
				purchaseableObjects.Remove(purchaseableObjects[i]);
			}
		}
		
		nurseryCamera = Camera.main.GetComponent<CameraNurseryScroll>();
		// The camera target z is index × 30, which matches the z of the purchase samples set
		// below. Carousel item k therefore faces purchase sample k, so both child orders must line
		// up.
		nurseryCamera.changeSelection(currentSelection * 30, _plants[currentSelection].GetComponent<PlantEncyclopedia>());
		
		for (int i = 0; i < purchaseableObjects.Count; i++) 
		{
			purchaseableObjects[i].position = new Vector3(purchaseableObjects[i].position.x,purchaseableObjects[i].position.y,i * 30);
		}
		
		// Each sample's Grow animation starts at 75% of its length and is then frozen by setting
		// its speed to 0.
		_plantAnimators = purchaseSamples.GetComponentsInChildren<Animator>();
		for (int i = 0; i < _plantAnimators.Length; i++) 
		{
			_plantAnimators[i].Play("Grow",0,0.75f);
			_plantAnimators[i].speed = 0;
		}

		infoBackground.gameObject.SetActive(false);
        vacation.gameObject.SetActive(false);
        _plants[0].gameObject.SetActive(false);

        accept.gameObject.SetActive(true);
		// The initial selection is sized 120; Update later uses 100 for the selected item and 70
		// for the previous one.
		_plants[currentSelection].sizeDelta = new Vector2(120,120);
		addButton.gameObject.SetActive(false);
		subButton.gameObject.SetActive(false);
		_plants[currentSelection].GetComponent<PlantEncyclopedia>().loadInfo();

        // Locks are loaded before grant, which compares dataPasser.lastFreeSeedling with the
        // latest free day and saves locks again if it grants a seedling.
        DataManager.LoadLocks(dataPasser);
        WeeklyPlant.grant(this, SeedPasser.instance, dataPasser);

        // An owned key marks the matching product entry as unlocked and hides its key icon.
        if (dataPasser.hasCatKey)
        {
            notPlantInNursery[] tempArray = FindObjectsOfType<notPlantInNursery>();
            notPlantInNursery _tempNotPlantInNursery = Array.Find(tempArray, e => e.product == notPlantInNursery.Product.CATHOUSE);
            if (_tempNotPlantInNursery != null)
            {
                _tempNotPlantInNursery.hasTheKey();
            }
        }

        
        if (dataPasser.hasAptKey)
        {
            notPlantInNursery[] tempArray = FindObjectsOfType<notPlantInNursery>();
            notPlantInNursery _tempNotPlantInNursery = Array.Find(tempArray, e => e.product == notPlantInNursery.Product.APARTMENT);
            if (_tempNotPlantInNursery != null)
            {
                _tempNotPlantInNursery.hasTheKey();
            }
        }
    }
	
	public void switchDescriptionBox()
	{
		if (infoBackground.gameObject.activeSelf) 
		{
			infoBackground.gameObject.SetActive(false);	
		}
		else
		{
			infoBackground.gameObject.SetActive(true);
		}
	}

    /// <summary>
    /// Moves items straight into their slots without smoothing; a request for index 0 becomes 1.
    /// </summary>
    public void setSelection(int newSel)
    {
        currentSelection = newSel;
        if (currentSelection == 0)
        {
            currentSelection = 1;
        }

        for (int i = 0; i < _plants.Length; i++)
        {
            _plants[i].anchoredPosition = new Vector3(plantButtonWidth * 1.5f * (i - currentSelection), _plants[i].anchoredPosition.y);
        }
    }

    /// <summary>
    /// Stops at 1 because index 0 is hidden.
    /// </summary>
    public void goLeft()
    {
        if (currentSelection != 1)
        {
            currentSelection--;

            for (int i = 0; i < _plants.Length; i++)
            {
                _plants[i].anchoredPosition = new Vector3(plantButtonWidth * 1.5f * (i - currentSelection), _plants[i].anchoredPosition.y);
            }
        }
    }

    public void goRight()
    {
        if (currentSelection < _plants.Length - 1)
        {
            currentSelection++;

            for (int i = 0; i < _plants.Length; i++)
            {
                _plants[i].anchoredPosition = new Vector3(plantButtonWidth * 1.5f * (i - currentSelection), _plants[i].anchoredPosition.y);
            }
        }
    }

	/// <summary>
	/// Items that have a PlantEncyclopedia are plants; a scientificName of "Random" buys a random
	/// bundle. If no Purchaser is in the scene, nothing happens. Other items are expected to carry
	/// notPlantInNursery.
	/// </summary>
	public void purchaseBabies()
	{
		//Seedlings
		PlantEncyclopedia PE = _plants[currentSelection].GetComponent<PlantEncyclopedia>();
		
		if (PE != null)
		{
			Purchaser purchaser = FindObjectOfType<Purchaser>();
			if (PE.scientificName == "Random")
			{
				if (purchaser != null)
				{
					purchaser.BuyRandomPlants();
				}
			}
			else 
			{
				PlantType PT = PE.planttype;
				
				if (purchaser != null)
				{
					purchaser.BuyPlant(PT);
				}
			}
		}
		else
		{
			//Not Plant
			notPlantInNursery NPIN = _plants[currentSelection].GetComponent<notPlantInNursery>();
			
			switch (NPIN.product)
			{
			case notPlantInNursery.Product.CATHOUSE:
				// With the key, the current environment number is remembered and 2 is selected. An
				// existing planterInfo2.dat loads the Pot scene; otherwise environment setup
				// starts with plant and pot selections reset, and build index 2 loads.
				if (NPIN.hasKey)
				{
					dataPasser.originalEnviromentNumber = dataPasser.EnviromentNumber;
					dataPasser.EnviromentNumber = 2;
						
					if (File.Exists(Application.persistentDataPath + "/planterInfo2.dat"))
					{
						SceneManager.LoadScene("Pot");
					}
					else 
					{
						dataPasser.beginEnviromentProcess();
						dataPasser.PlantSelection = 0;
						dataPasser.PotSelection = 0;
						SceneManager.LoadScene(2);
					}
				}
				else
				{
					Purchaser purchaser = FindObjectOfType<Purchaser>();
					if (purchaser != null)
					{
						purchaser.BuyCatHouse();
					}
				}
				
				break;
			// Same flow as the cat house, using environment 3 and planterInfo3.dat.
			case notPlantInNursery.Product.APARTMENT:
				if (NPIN.hasKey)
				{
					dataPasser.originalEnviromentNumber = dataPasser.EnviromentNumber;
					dataPasser.EnviromentNumber = 3;
						
					if (File.Exists(Application.persistentDataPath + "/planterInfo3.dat"))
					{
						SceneManager.LoadScene("Pot");
					}
					else 
					{
						dataPasser.beginEnviromentProcess();
						dataPasser.PlantSelection = 0;
						dataPasser.PotSelection = 0;
						SceneManager.LoadScene(2);
					}
				}
				else
				{
					Purchaser purchaser = FindObjectOfType<Purchaser>();
					if (purchaser != null)
					{
						purchaser.BuyApartment();
					}
				}
				
				break;
			// The original environment (0) goes straight to the Pot scene without checking for a
			// save file.
			case notPlantInNursery.Product.ORIGINAL:
				dataPasser.originalEnviromentNumber = dataPasser.EnviromentNumber;
				dataPasser.EnviromentNumber = 0;
				
				SceneManager.LoadScene("Pot");
				break;
			// Repotting keeps the current environment number and resets only the pot selection.
			case notPlantInNursery.Product.REPOT:
				dataPasser.beginRepotProcess();
				dataPasser.PotSelection = 0;
				SceneManager.LoadScene(2);
				break;
			default:
				
				break;
			}
		}
	}
	
	void Update () 
	{
		if (Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                swiping = true;
                if (swiping)
                {
                    // Dividing by screen width keeps the start and end values in the same 0 to 1
                    // range.
                    swipe_StartX = touch.position.x / Screen.width;
                }
            }
            else
            {
                if (swiping && (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved))
                {
                    swipe_EndX = touch.position.x / Screen.width;

                    // Example: swipeSpeed 0, a move of 0.02 of the screen, speedMod 100 and
                    // deltaTime 0.02 give a frame speed of 100; the blend is (0 + 100) / 1.5 ≈
                    // 66.7, so display ≈ 1.33 units.
                    swipeSpeed = (swipeSpeed + ((swipe_EndX - swipe_StartX) * speedMod) / Time.deltaTime)/1.5f;
                    swipe_StartX = swipe_EndX;

                    float display = swipeSpeed * Time.deltaTime;
                    // Above 6 units per frame the move is boosted by (|d| − 6)², at most 10, and
                    // then capped at 35. Examples: 8 becomes 12, 12 becomes 22, and 40 becomes 50,
                    // then 35.
                    if (Mathf.Abs(display) > 6)
                    {
                        display += Mathf.Sign(display) * Mathf.Min(Mathf.Pow((Mathf.Abs(display) - 6f), 2f), 10);
                        display = Mathf.Sign(display) * Mathf.Min(Mathf.Abs(display), 35);
                    }

                    for (int i = 0; i < _plants.Length; i++) 
                    {
                        _plants[i].anchoredPosition = new Vector3(_plants[i].anchoredPosition.x + display, _plants[i].anchoredPosition.y);
		            }

                    // The selection follows whichever item is closest to x = 0; index 0 is
                    // redirected to 1.
                    for (int i = 0; i < _plants.Length; i++)
                    {
                        if (Mathf.Abs(_plants[i].anchoredPosition.x) < Mathf.Abs(_plants[currentSelection].anchoredPosition.x))
                        {
                            if (i == 0)
                            {
                                currentSelection = 1;
                            }
                            else
                            {
                                currentSelection = i;
                            }
                        }
                    }
                }
                else if (swiping && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
                {
                    // Releasing the finger ends the swipe, so the snap below can start in the same
                    // frame.
                    swiping = false;
                }
            }
            

			// Each item moves toward its slot by a fraction of deltaTime × snapSpeed per frame.
			// This approach slows as it nears the slot and stops once the selected item is exactly
			// at 0.
			if (!swiping)
            {
                if (_plants[currentSelection].anchoredPosition.x != 0)
                {
                    for (int i = 0; i < _plants.Length; i++)
                    {
                        _plants[i].anchoredPosition = new Vector3(Mathf.Lerp(_plants[i].anchoredPosition.x, plantButtonWidth * 1.5f * (i - currentSelection), Time.deltaTime * snapSpeed), _plants[i].anchoredPosition.y);
                    }
                }
            }		

		}
		else if (Input.touchCount <= 1)
		{
            // Runs the same snap when there is no touch; two or more touches leave positions
            // unchanged.
            if (_plants[currentSelection].anchoredPosition.x != 0)
            {
                for (int i = 0; i < _plants.Length; i++)
                {
                    _plants[i].anchoredPosition = new Vector3(Mathf.Lerp(_plants[i].anchoredPosition.x, plantButtonWidth * 1.5f * (i - currentSelection), Time.deltaTime * snapSpeed), _plants[i].anchoredPosition.y);
                }
            }
		}

        // The nearest item is checked every frame, so the selection also follows the items while
        // they snap.
        for (int i = 0; i < _plants.Length; i++)
        {
            if (Mathf.Abs(_plants[i].anchoredPosition.x) < Mathf.Abs(_plants[currentSelection].anchoredPosition.x))
            {
                if (i == 0)
                {
                    currentSelection = 1;
                }
                else
                {
                    currentSelection = i;
                }
            }
        }
		

		if (needsUpdate || currentSelection != previousSelection)
		{
			{
				// All three branches show accept and hide freeForBeta. Entries before the random
				// entry also hide the quantity buttons; the others leave them as they are.
				int randomSelection = Array.IndexOf(_plants, randomPlantSample);
				if (currentSelection < randomSelection - 1)
				{
                    addButton.gameObject.SetActive(false);
                    subButton.gameObject.SetActive(false);
                    accept.gameObject.SetActive(true);
                    freeForBeta.gameObject.SetActive(false);
                }
				else if (currentSelection < randomSelection)
				{
                    addButton.gameObject.SetActive(false);
                    subButton.gameObject.SetActive(false);
                    accept.gameObject.SetActive(true);
                    freeForBeta.gameObject.SetActive(false);
                }
				else
				{
                    accept.gameObject.SetActive(true);
                    freeForBeta.gameObject.SetActive(false);
                }
				
				if (previousSelection != currentSelection)
				{
					// Leaving a product with an environment turns that environment off, which
					// restores fog and skybox for the grove.
					notPlantInNursery _previousNPIN = _plants[previousSelection].GetComponent<notPlantInNursery>();
					if (_previousNPIN != null)
					{
						if (_previousNPIN.environment != null)
						{
							_previousNPIN.deActivateEnvironment();
						}
					}
				}
				
				
				// On a refresh with an unchanged selection, both lines touch the same item, which
				// ends at 100.
				_plants[previousSelection].sizeDelta = new Vector2(70,70);
				_plants[currentSelection].sizeDelta = new Vector2(100,100);
				nurseryCamera.changeSelection(currentSelection * 30,_plants[currentSelection].GetComponent<PlantEncyclopedia>());
				
				//Change Description
				
				PlantEncyclopedia PE = _plants[currentSelection].GetComponent<PlantEncyclopedia>();
				if (PE != null)
				{
					// The current buyCount is pushed into each plant before its info reloads.
					PE.quantity = buyCount;
					PE.loadInfo();

					// Non-random plants show the stored seed count for their type, using
					// SeedPasser's seedCount keyed by planttype.
					if (PE.scientificName != randomPlantSample.GetComponent<PlantEncyclopedia>().scientificName)
					{
                        storedSeeds.text = "你有" + SeedPasser.instance.seedCount[PE.planttype] + "个种子";

                        if (SeedPasser.instance.seedCount[PE.planttype] != 1)
                        {
                            storedSeeds.text += " ";
                        }
                    }
					else
					{
						// Free Plant of the Week
						storedSeeds.text = string.Empty;
						// Arriving on the random entry retries the grant; grant returns early if a
						// seedling was already given since the last free day.
						if (previousSelection != currentSelection) 
						{
							WeeklyPlant.grant(this, SeedPasser.instance, dataPasser);
						}
					}
				}
				else
				{
					storedSeeds.text = string.Empty;
					
					notPlantInNursery NPIN = _plants[currentSelection].GetComponent<notPlantInNursery>();
					if (NPIN != null)
					{
						NPIN.loadInfo();
						
						if (NPIN.product == notPlantInNursery.Product.REPOT)
						{
							
							notPlantInNursery.Product[] products = (notPlantInNursery.Product[])Enum.GetValues(typeof(notPlantInNursery.Product));
							
							// The label is taken from the Product enum at EnviromentNumber + 1.
							// With order REPOT, ORIGINAL, GROVE, CATHOUSE, APARTMENT, environment
							// 0 gives "Repot original" and environment 3 gives "Repot apartment".
							plantName.text = "Repot " + ("" + products[dataPasser.EnviromentNumber + 1]).ToLower();
						}
					}
				}
				
				// Recording the handled selection is what stops the refresh from repeating on
				// later frames for selection changes.
				previousSelection = currentSelection;
			}
		}
	}

    /// <summary>
    /// Each popup method shows its popup, fills it from the carousel items and hides the info
    /// panel.
    /// </summary>
    public void popupRandomSeedlings(PlantType[] PT1s, PlantType[] PT2s)
    {
        boughtRandomSeedlingPopup.gameObject.SetActive(true);
        boughtRandomSeedlingPopup.setup(PT1s, PT2s, _plants);
        infoBackground.gameObject.SetActive(false);
    }

    public void popupBoughtSeedling(PlantType plantType, int quantity)
    {
        boughtSeedlingPopup.gameObject.SetActive(true);
        boughtSeedlingPopup.setup(plantType, _plants, quantity);
        infoBackground.gameObject.SetActive(false);
    }

    public void popupFreeSeedling(PlantType plantType)
    {
        freeSeedlingPopup.gameObject.SetActive(true);
        freeSeedlingPopup.setup(plantType, _plants);
        infoBackground.gameObject.SetActive(false);
    }

    public void popupGrovePromo()
    {
        groveGetPopup.SetActive(true);
        infoBackground.gameObject.SetActive(false);
        
    }

	/// <summary>
	/// add has no upper limit; sub below keeps the count at 1 or more. Both push the count into the
	/// selected plant and reload its info.
	/// </summary>
	public void add()
	{
		buyCount++;

		PlantEncyclopedia PE = _plants[currentSelection].GetComponent<PlantEncyclopedia>();
		if (PE != null)
		{
			PE.quantity = buyCount;
			PE.loadInfo();
		}
	}

	public void sub()
	{
		buyCount--;

        if (buyCount < 1)
        {
            buyCount = 1;
        }

		PlantEncyclopedia PE = _plants[currentSelection].GetComponent<PlantEncyclopedia>();
		if (PE != null)
		{
			PE.quantity = buyCount;
			PE.loadInfo();
		}
	}
}
