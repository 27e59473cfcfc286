/*
 * Picks the selectable object nearest a point on the ground and keeps the highlighter, UI, camera
 * and SingToPlant in step with that choice. Selectables are the Plant components under plantParent
 * followed by sTransforms, held in one combined index space with positions flattened to y = 0, so
 * an index below the plant count means a plant. LateUpdate turns taps and CameraViewSetter's drags
 * into selectByPosition calls. endDrag and the camera set wasDragging and wasRotating during the
 * frame, and LateUpdate clears them at its end, so they suppress tap handling only for that frame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class Selector : MonoBehaviour
{
    public bool grassKilled;
    public Transform selectionHighlighter;
    public Transform selectionCenter;
    public UIManager uiManager;
    public GameObject plantParent;
    public CameraViewSetter cameraViewSetter;
    public RenameKeyBoard renameKeyboard;
    public SingToPlant singtoplant;

    public Transform[] sTransforms;
    /// <summary>
    /// Names and stats for the sTransforms entries, matched by index.
    /// </summary>
    public string[] sNames;
    public string[] sStats;
    private Plant[] _plants;
    private Vector3[] _selectables;

    private int selectionIndex;
    private Vector3 targetPoint;
    public bool selected;
    public bool isDragging;
    public bool wasDragging;
    public bool wasRotating;
    private Vector2 dragStarted_fingerPosition;

    /// <summary>
    /// Ground plane at height 1, matching the one CameraViewSetter raycasts against.
    /// </summary>
    public Plane xzPlane { get; private set; }

    void Start()
    {
        grassKilled = false;
        xzPlane = new Plane(Vector3.up, new Vector3(0, 1, 0));
        selected = false;
        selectionHighlighter.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes the selectable list, then reselects whatever is nearest the highlighter's current
    /// spot.
    /// </summary>
    public void resetSelection()
    {
        collectSelectionOptions();
        selectByPosition(new Vector3(selectionHighlighter.position.x, 1, selectionHighlighter.position.z));
    }

    public bool isSelectionPlant()
    {
        // Builds the selectable list on first use so the index check has something to compare
        // against.
        if (_plants == null)
        {
            resetSelection();
        }
        return selectionIndex < _plants.Length;
    }

    /// <summary>
    /// sel is a combined index: 0 to plant count - 1 for plants, then sTransforms in order. Does
    /// nothing while the on-screen keyboard is open.
    /// </summary>
    public void select(int sel)
    {
        if (TouchScreenKeyboard.visible)
        {
            return;
        }
        selectionIndex = sel;

        Transform selection;
        if (isSelectionPlant())
        {
            selection = _plants[sel].transform;
        }
        else
        {
            selection = sTransforms[sel - _plants.Length];
        }
        Vector3 selected = _selectables[sel];
        selectionHighlighter.position = new Vector3(selected.x, selectionHighlighter.position.y, selected.z);

        selectionHighlighter.gameObject.SetActive(true);

        this.selected = true;
        currentSelection = selection;
      singtoplant.plantIsSelected(currentSelection);
        Plant p = selection.GetComponent<Plant>();
        if (p == null)
        {
            // off is sel minus the plant count, which is the index into sTransforms, sNames and
            // sStats; for example, with 3 plants and sel 4 it is 1.
            int off = sel - (_selectables.Length - sTransforms.Length);
            // Arrays shorter than sTransforms are replaced with new arrays of matching length
            // whose entries are null.
            if (sNames.Length < sTransforms.Length)
            {
                sNames = new string[sTransforms.Length];
            }
            if (sStats.Length < sTransforms.Length)
            {
                sStats = new string[sTransforms.Length];
            }
            uiManager.selected(sNames[off], sStats[off], sTransforms[off]);
        }
        else
        {
            uiManager.plantSelected(p);
        }
    }

    public void deselect()
    {
        Debug.Log("deselect");
        selectionHighlighter.gameObject.SetActive(false);
        selected = false;
        singtoplant.foucusedOnPlant = false;
        renameKeyboard.stopTyping();
        cameraViewSetter.resetViewPosition();
        uiManager.deselected();
    }

    /// <summary>
    /// Removes a destroyed non-plant's transform and stats entry, so later indices shift down by
    /// one, then clears the selection and rebuilds the list.
    /// </summary>
    public void destroyed()
    {
        if (!isSelectionPlant())
        {
            int off = selectionIndex - _plants.Length;
            List<Transform> transforms = new List<Transform>(sTransforms);
            List<string> stats = new List<string>(sStats);
            transforms.RemoveAt(off);
            stats.RemoveAt(off);
            sTransforms = transforms.ToArray();
            sStats = stats.ToArray();
        }
        deselect();
        collectSelectionOptions();
    }

    /// <summary>
    /// Order matters: plants come first and sTransforms after, which isSelectionPlant and the
    /// offset arithmetic rely on.
    /// </summary>
    public void collectSelectionOptions()
    {
        _plants = plantParent.GetComponentsInChildren<Plant>();
        _selectables = new Vector3[_plants.Length + sTransforms.Length];
        int i = 0;
        for (; i < _plants.Length; i++)
        {
            _selectables[i] = _plants[i].transform.position;
            _selectables[i].y = 0;
        }
        for (int j = 0; j < sTransforms.Length; j++)
        {
            _selectables[i + j] = sTransforms[j].position;
            _selectables[i + j].y = 0;
        }
    }

    public void beginDrag()
    {
        if (!isDragging)
        {
            if (TouchScreenKeyboard.visible)
            {
                return;
            }
            collectSelectionOptions();
            isDragging = true;
            // Only the first call per drag records the finger position; LateUpdate keeps selecting
            // at that spot while dragging.
            dragStarted_fingerPosition = Input.GetTouch(0).position;
        }
    }

    public void endDrag()
    {
        if (TouchScreenKeyboard.visible)
        {
            return;
        }
        if (isDragging)
        {
            if (uiManager.selectable() && !selected)
            {
                cameraViewSetter.resetViewPosition();
            }
            isDragging = false;
            wasDragging = true;
        }
    }

    /// <summary>
    /// Vector3.down is the "no hit" value and is ignored.
    /// </summary>
    public void selectByPosition(Vector3 targetPos)
    {
        Debug.Log("selecting by position" + targetPos);
        if (targetPos == Vector3.down)
        {
            return;
        }
        // During a drag, the list collected at beginDrag is reused.
        if (!isDragging)
        {
            collectSelectionOptions();
        }
        if (_selectables != null && _selectables.Length > 0)
        {
            int closest = 0;
            int size = _selectables.Length;
            float closestDist = float.MaxValue;
            {
                Vector3 dist;
                for (int i = 0; i < size; i++)
                {
                    dist = _selectables[i] - targetPos;
                    dist.y = 0;
                    if (dist.sqrMagnitude < closestDist)
                    {
                        closest = i;
                        closestDist = dist.sqrMagnitude;
                    }
                }
            }
            // Selects only within squared distance 3 (about 1.73 units) on the ground; otherwise
            // it deselects. For example, target (1, 1, 1) and item (0, 0, 0) differ by (1, 0, 1),
            // squared 2, so the item is selected.
            if (closestDist < 3)
            {
                select(closest);
            }
            else {
                deselect();
            }
        }
    }

    public void reSelectable()
    {
        grassKilled = false;
    }

    public Transform currentSelection;

    void LateUpdate()
    {
        // While dragging, projects the finger's start position onto the ground and selects there,
        // ignoring hits 4 or more units from the origin.
        if (isDragging && uiManager.selectable())
        {
            
            Ray ray = Camera.main.ScreenPointToRay(dragStarted_fingerPosition);
            targetPoint = Vector3.down;
            float distance;
            if (xzPlane.Raycast(ray, out distance))
            {
                targetPoint = ray.GetPoint(distance);
            }

            
            
            if (targetPoint.sqrMagnitude >= 16)
            {
                targetPoint = Vector3.down;
            }
            if (targetPoint != Vector3.down)
            {
                selectByPosition(targetPoint);
            }
            
        }
        
        // Non-plant selections may move, so the highlighter follows them every frame.
        if (selected && !isSelectionPlant())
        {
            Vector3 position = currentSelection.position;
            selectionHighlighter.position = new Vector3(position.x, selectionHighlighter.position.y, position.z);
        }
        // Tap handling runs only on touch begin and end. It is skipped over UI and on any frame
        // where a drag or rotation is active or just ended.
        if (uiManager.selectable() && Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                if (!isDragging && !wasDragging && !wasRotating)
                {
                    if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                        targetPoint = Vector3.down;
                        if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                        {
                            float distance;
                            if (xzPlane.Raycast(ray, out distance))
                            {
                                targetPoint = ray.GetPoint(distance);
                            }
                        }
                        // Hits at squared radius 18 or more, about 4.24 units, count as misses.
                        if (targetPoint.sqrMagnitude >= 18)
                        {
                            targetPoint = Vector3.down;
                        }
                        if (targetPoint != Vector3.down)
                        {
                            // A hit selects on touch begin.
                            if (Input.GetTouch(0).phase == TouchPhase.Began)
                            {
                                Debug.Log("selbypos from android select");
                                selectByPosition(targetPoint);
                            }
                        }
                        else
                        {
                            // A miss on release resets the view and deselects when the touch's
                            // deltaTime was 0.1 s or more, when spritz is enabled while no rename
                            // is in progress, or when the camera is still zooming.
                            if (Input.GetTouch(0).phase == TouchPhase.Ended)
                            {
                                if (!(Input.GetTouch(0).deltaTime < 0.1f) || (uiManager.spritz.enabled && !RenameKeyBoard.typing) || cameraViewSetter.isZooming())
                                {
                                    Debug.Log("reset view from android select");
                                    cameraViewSetter.resetView();
                                    if (selected)
                                    {
                                        deselect();
                                    }
                                }
                            }
                        }
                    }
                }
            }  
        }
        // While the UI allows selection, the camera keeps centring on the selected object.
        if (selected && uiManager.selectable())
        {
            cameraViewSetter.setViewPosition(currentSelection.position);
        }

        // The one-frame flags are cleared here because LateUpdate runs after every Update in the
        // frame, including the camera's.
        if (wasDragging)
        {
            wasDragging = false;
        }
        if (wasRotating)
        {
            wasRotating = false;
        }
    }
}
