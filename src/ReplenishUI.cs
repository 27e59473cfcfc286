/*
 * Shows a vertically scrolling list of seed buttons inside a masked area, one for each plant type
 * the player has seeds for. On first open, activate measures the layout once and then calls
 * arrange, which shows and stacks the buttons for types with a nonzero count and reports when none
 * remain. Update scrolls the stack with arrow hovers or a finger dragged inside the mask. It then
 * pulls the stack back so the first button never sits below top and the last never sits above
 * bottom. Selecting a button shows its seed count, and the selection is cleared once its count
 * reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class ReplenishUI : MonoBehaviour
{
    public Button back;
    public Button buttonPrefab;
    public Image cullingMask;
    public Image downArrow;
    public Image upArrow;
    public Text seedCountTextBox;
    public Text noPlantNotice;
    public Text plantName;

    /// <summary>
    /// Seeds per plant type, shared with the SeedPasser object when one exists. It may stay null,
    /// which the checks below allow for.
    /// </summary>
    public Dictionary<PlantType, int> seedCount;
    /// <summary>
    /// Buttons currently shown, in the order of EnumPlantValues.allPlantTypes; index 0 is the top
    /// of the stack.
    /// </summary>
    private List<RectTransform> availablePlants = new List<RectTransform>();

    public Choose selectedPlant;

    public List<RectTransform> plants;

    public UIManager mainUI;
    public PlantManager plantManager;

    public float resetSpeed;
    public float scrollSpeed;

    /// <summary>
    /// top is the first button's starting y and bottom is the lowest y the last button may reach.
    /// buttonArrangementOffset is one button's height, and buttons are spaced that height plus 25.
    /// </summary>
    float top;
    float bottom;
    float buttonArrangementOffset;

    public bool scrollingUp;
    public bool scrollingDown;
    public bool firstOpen = true;

    CameraViewSetter cameraViewSetter;
    
    public void activate()
    {
        if (firstOpen)
        {
            cameraViewSetter = Camera.main.GetComponent<CameraViewSetter>();
            SeedPasser seedPasser = FindObjectOfType<SeedPasser>();
            if (seedPasser != null)
            {
                seedCount = seedPasser.seedCount;
            }

            for (int i = 0; i < EnumPlantValues.allPlantTypes.Length; i++)
            {
                // Hides the empty-list notice as soon as any type has a nonzero count.
                if (seedCount != null && seedCount.ContainsKey(EnumPlantValues.allPlantTypes[i]) && seedCount[EnumPlantValues.allPlantTypes[i]] != 0)
                {
                    noPlantNotice.gameObject.SetActive(false);
                    break;
                }
            }

            top = plants[0].anchoredPosition.y;
            buttonArrangementOffset = plants[0].sizeDelta.y;
            // Bottom sits the mask height below zero, raised by 50; for example, a 400-high mask
            // gives -350.
            bottom = -cullingMask.rectTransform.sizeDelta.y + 45 + 5;

            foreach (RectTransform rect in plants)
            {
                rect.gameObject.SetActive(false);
            }
            firstOpen = false;
        }
        // Camera dragging stays off while this panel is open.
        cameraViewSetter.deActiveDrag();
        gameObject.SetActive(true);
        arrange();
    }

    public void onExit()
    {
        GetComponent<Replenisher>().onExit();
    }


    /// <summary>
    /// Called again after seeds are used. With closeIfNoSeedlings set, the panel closes itself once
    /// the last seed is gone.
    /// </summary>
    public void arrange(bool closeIfNoSeedlings = false)
    {
        // Assumes seedCount holds the selected variety. A selection whose count has reached zero
        // is cleared and its button hidden.
        if (selectedPlant != null && seedCount[selectedPlant.variety] == 0)
        {
            selectedPlant.deSelect();
            selectedPlant.gameObject.SetActive(false);
            seedCountTextBox.text = string.Empty;
            selectedPlant = null;
        }
        for (int i = 0; i < EnumPlantValues.allPlantTypes.Length; i++)
        {
            RectTransform plant = plants.Find(x => x.GetComponent<Choose>().variety == EnumPlantValues.allPlantTypes[i]);
            if (seedCount != null && seedCount.ContainsKey(EnumPlantValues.allPlantTypes[i]) && seedCount[EnumPlantValues.allPlantTypes[i]] != 0)
            {
                plant.gameObject.SetActive(true);
                if (!availablePlants.Contains(plant))
                {
                    availablePlants.Add(plant);
                }
            }
            else
            {
                if (availablePlants.Contains(plant))
                {
                    availablePlants.Remove(plant);
                }
            }
        }
        for (int i = 0;i < availablePlants.Count; i++)
        {
            // Stacks buttons downward from top; for example, top 0 with 80-high buttons places
            // them at 0, -105 and -210.
            availablePlants[i].anchoredPosition = new Vector3(availablePlants[i].anchoredPosition.x, top - (buttonArrangementOffset + 25) * i);
        }

        if (availablePlants.Count == 0)
        {
            if (closeIfNoSeedlings)
            {
                goBack();
            }
            else
            {
                noPlantNotice.gameObject.SetActive(true);
            }
        }
    }

    public void goBack()
    {
        if (selectedPlant != null)
        {
            selectedPlant.deSelect();
            selectedPlant = null;
        }
        mainUI.goBack();
        seedCountTextBox.text = string.Empty;
    }

    public void setSelectedPlant(Choose plant)
    {
        selectedPlant = plant;
        int count = seedCount[selectedPlant.variety];
        seedCountTextBox.text = "你有" + count + "个种子";
        if (count != 1)
        {
            seedCountTextBox.text += " ";
        }
    }

    public void hoverUpScroll(bool pointerData)
    {
        scrollingUp = pointerData;
    }

    public void hoverDownScroll(bool pointerData)
    {
        scrollingDown = pointerData;
    }

    /// <summary>
    /// Arrow scrolling moves 0.05 × scrollSpeed per frame and is not scaled by frame time.
    /// </summary>
    public void buttonScrollUp()
    {
        moveButtonsByAmount(0.05f * -scrollSpeed);
    }

    public void buttonScrollDown()
    {
        moveButtonsByAmount(0.05f * scrollSpeed);
    }

    void moveButtonsByAmount(float amountToMove)
    {
        // Positive amounts move the stack up and are allowed only while the last button is still
        // below bottom; negative amounts are allowed only while the first is above top. Every
        // button moves by the same amount, so the spacing is preserved.
        if ((amountToMove > 0 && availablePlants.Count > 0 && availablePlants[availablePlants.Count - 1].anchoredPosition.y < bottom) ||
            (amountToMove < 0 && availablePlants.Count > 0 && availablePlants[0].anchoredPosition.y > top)) {
            for (int i = 0; i < availablePlants.Count; i++)
            {
                availablePlants[i].anchoredPosition = new Vector3(availablePlants[i].anchoredPosition.x, availablePlants[i].anchoredPosition.y + amountToMove);
            }
        }
    }

    void Update()
    {

        // Each arrow shows only when there is more content beyond that end.
        downArrow.enabled = availablePlants.Count > 0 && availablePlants[availablePlants.Count - 1].anchoredPosition.y < bottom;
        upArrow.enabled = availablePlants.Count > 0 && availablePlants[0].anchoredPosition.y > top;

        if (availablePlants.Count > 0)
        {
            if (Input.touchCount > 0)
            {
                // Hovering an arrow takes priority over dragging the list with a finger.
                if (scrollingUp)
                {
                    buttonScrollUp();
                }
                else if(scrollingDown)
                {
                    buttonScrollDown();
                }
                else
                {
                    Touch t = Input.GetTouch(0);
                    if (RectTransformUtility.RectangleContainsScreenPoint(cullingMask.rectTransform, t.position))
                    {
                        moveButtonsByAmount(t.deltaPosition.y);
                    }
                }
            }

            // Overscroll correction: if the first button has dropped below top, the stack is
            // re-laid from top as in arrange.
            if (availablePlants[0].anchoredPosition.y < top)
            {
                int i = 0;
                foreach (RectTransform rect in availablePlants)
                {
                    rect.anchoredPosition = new Vector3(rect.anchoredPosition.x, top - (buttonArrangementOffset + 25) * i);
                    i++;
                }
            }
            else if (availablePlants[availablePlants.Count - 1].anchoredPosition.y > bottom)
            {
                // If the last button has risen above bottom while the first is above top, the
                // stack is re-laid upward from bottom so the last button rests exactly on it.
                if (availablePlants[0].anchoredPosition.y > top)
                {
                    int i = availablePlants.Count - 1;
                    foreach (RectTransform rect in availablePlants)
                    {
                        rect.anchoredPosition = new Vector3(rect.anchoredPosition.x, bottom + (buttonArrangementOffset + 25) * i);
                        i--;
                    }
                }
            }
        }
    }
}
