/*
 * Scrolls this transform along z between slot objects so that one slot is in focus, and tracks
 * that slot's index. Start restores the index saved in DataPasser for the PotSelection or
 * PlantSelection scene. Update turns a one-finger swipe into motion and, on release, a new index;
 * otherwise it eases toward the chosen slot. Each frame the index is saved back and drives the
 * name label and the accept button. The button is hidden on the first and last slots, where the
 * view wraps.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SwipeToFocus : MonoBehaviour
{
    /// <summary>
    /// Slot objects in index order; their z positions are the stops the view settles on.
    /// </summary>
    public GameObject[] _selections;
    /// <summary>
    /// Labels read with the same index as _selections, so this array needs at least as many
    /// entries.
    /// </summary>
    public string[] _selectionNames;
    public RectTransform[] buttons;
    public Text selectInstructionBox1, selectInstructionBox2;
    /// <summary>
    /// Index of the focused slot into _selections and _selectionNames.
    /// </summary>
    private int selection;
    public float speedMod, snapSpeed;
    private float swipe_StartX, swipe_EndX, swipeSpeed;
    private DataPasser dataPasser;
    public Text selectionName;
    public Button acceptButton;
    private bool swiping;
    /// <summary>
    /// Minimum smoothed speed at release for a swipe to step one slot rather than snap to the
    /// nearest.
    /// </summary>
    private float speedReqToGo = .1f;

    void Start()
    {
        dataPasser = FindObjectOfType<DataPasser>();

        if (SceneManager.GetActiveScene().name == "PotSelection")
        {
            selection = dataPasser.PotSelection;
        }
        if (SceneManager.GetActiveScene().name == "PlantSelection")
        {
            selection = dataPasser.PlantSelection;
        }

        // Jumps straight to a restored slot so the view doesn't glide there; index 0 keeps the
        // placed position.
        if (selection != 0)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, _selections[selection].transform.position.z);
        }
    }

    public void next()
    {
        selection += 1;
        // Past the last index, shifts the view back (N+1)*10 units and wraps to index 1; with 5
        // slots that is 60 units. The easing in Update then carries the view to the new slot.
        if (selection >= _selections.Length)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - (_selections.Length + 1) * 10);
            selection = 1;
        }
    }

    public void prev()
    {
        selection -= 1;
        // Below 0, shifts the view forward by the same (N+1)*10 units and wraps to index N-2.
        if (selection < 0)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + (_selections.Length + 1) * 10);
            selection = _selections.Length - 2;
        }
    }

    public void SelectPressed()
    {
        //LOAD NEXT SCENE
        enabled = false;
        // Disabling first stops Update from moving the view or rewriting DataPasser while the
        // scene loads. A repot goes to build index 4, and any other process to the next scene in
        // build order.
        if (dataPasser.process == DataPasser.Process.REPOT)
        {
            SceneManager.LoadScene(4);
        }
        else
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                swiping = true;
                if (swiping)
                {
                    // Storing x as a fraction of screen width makes swipe speed the same across
                    // resolutions.
                    swipe_StartX = Input.GetTouch(0).position.x / Screen.width;
                }
                else
                {
                    transform.Translate(new Vector3(0, 0, Time.deltaTime * (_selections[selection].transform.position.z - transform.position.z) * snapSpeed));
                }
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                if (swiping)
                {
                    swipe_EndX = Input.GetTouch(0).position.x / Screen.width;
                    // Averages the last speed with this frame's sample to smooth jitter. Example:
                    // with speedMod 10, a finger moving 0.02 of the width in a 0.02 s frame gives
                    // a sample of 10; with a previous speed of 4 the result is 7.
                    swipeSpeed = (swipeSpeed + (swipe_EndX - swipe_StartX) * speedMod / Time.deltaTime) / 2;
                    // Resetting the start point makes the next sample measure only the next
                    // frame's movement.
                    swipe_StartX = swipe_EndX;
                    // A positive speed, from a rightward drag, moves the view toward lower z.
                    transform.Translate(new Vector3(0, 0, -swipeSpeed * Time.deltaTime));
                }
                else
                {
                    transform.Translate(new Vector3(0, 0, Time.deltaTime * (_selections[selection].transform.position.z - transform.position.z) * snapSpeed));
                }
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                if (swiping)
                {
                    // A fast enough release steps one slot against the swipe's sign, so a
                    // rightward flick lowers the index, clamped to the array's range. A slow
                    // release picks the nearest slot instead.
                    if (Mathf.Abs(swipeSpeed) >= speedReqToGo)
                    {
                        selection -= (int)Mathf.Sign(swipeSpeed);
                        if (selection >= _selections.Length)
                        {
                            selection = _selections.Length - 1;
                        }
                        if (selection < 0)
                        {
                            selection = 0;
                        }
                    }
                    else
                    {
                        selection = 0;
                        // Strict less-than keeps the lower index when two slots are equally close.
                        for (int i = 0; i < _selections.Length; i++)
                        {
                            if (Mathf.Abs(transform.position.z - _selections[i].transform.position.z) < Mathf.Abs(transform.position.z - _selections[selection].transform.position.z))
                            {
                                selection = i;
                            }
                        }
                    }
                    swiping = false;
                }
                else
                {
                    transform.Translate(new Vector3(0, 0, Time.deltaTime * (_selections[selection].transform.position.z - transform.position.z) * snapSpeed));
                }
            }
        }
        else
        {
            // With no touch, the view moves a fraction of the remaining gap each frame, which
            // eases it out. Example: snapSpeed 5, a gap of 10 and a 0.02 s frame move 1 unit,
            // leaving 9.
            transform.Translate(new Vector3(0, 0, Time.deltaTime * (_selections[selection].transform.position.z - transform.position.z) * snapSpeed));
        }

        // Saves the index every frame under the scene's own field, which Start reads back when the
        // scene loads again.
        if (SceneManager.GetActiveScene().name == "PotSelection")
        {
            dataPasser.PotSelection = selection;
        }
        else if (SceneManager.GetActiveScene().name == "PlantSelection")
        {
            dataPasser.PlantSelection = selection;
        }

        selectionName.text = _selectionNames[selection];

        // The first and last slots are the wrap points, so the accept button is hidden there;
        // checking activeSelf avoids calling SetActive every frame.
        if (selection == 0 || selection == _selectionNames.Length - 1)
        {
            if (acceptButton.gameObject.activeSelf == true)
            {
                acceptButton.gameObject.SetActive(false);
            }

            if (transform.position.z < _selections[0].transform.position.z)
            {
                // Once past the first slot, moves one loop forward, to just before the last slot,
                // and takes the last index, so scrolling appears endless.
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + (_selections.Length - 1) * 10);
                selection = _selections.Length - 1;
            }
            // Past the last slot, moves back (N-1)*10 units and takes index 0, mirroring the check
            // above; with 5 slots that is 40 units.
            if (transform.position.z > _selections[_selections.Length - 1].transform.position.z)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - (_selections.Length - 1) * 10);
                selection = 0;
            }
        }
        else
        {
            if (acceptButton.gameObject.activeSelf == false)
            {
                acceptButton.gameObject.SetActive(true);
            }
        }
    }
}
