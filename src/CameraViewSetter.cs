/*
 * Drives a camera that orbits and pans around its parent pivot from touch input. One finger either
 * rotates the pivot about the vertical axis or drags it across the ground, and two fingers
 * pinch-zoom. Update picks the gesture when a touch begins and feeds it each frame. It then eases
 * the pivot toward newTarget and the zoom toward zoomTarget, so other scripts steer the view by
 * setting those targets. It shares state with Selector in both directions: it raises
 * selector.wasRotating and calls beginDrag and endDrag, and it reads Selector's drag flags to keep
 * tracking touches that pass over UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraViewSetter : MonoBehaviour
{
    /// <summary>
    /// Orthographic size in orthographic mode, otherwise the camera's distance behind the pivot
    /// along its local z.
    /// </summary>
    public float zoomTarget = 6.5f;
    /// <summary>
    /// Per-second decay of rotation inertia after release. A value of 1 keeps the spin going with
    /// no decay; 0.5 slows it by 1% per frame at 0.02 s frames.
    /// </summary>
    public float friction = 1f;
    public GameObject target;

    public float speedMod = 0.01f;
    public float minSpeed = 0.01f;

    public float SCROLL_SPEED = 3f;
    public float MAX_ZOOM = 10f;
    public float MIN_ZOOM = 1f;
    public float PINCH_SPEED = 0.01f;
    public float TAP_TIME = 0.1f;
    public UIManager uiManager;
    public Selector selector;
    public bool zoomActive = true;
    private bool dragActive = true;
    public Vector3 defaultTargetPos;
    /// <summary>
    /// Point the pivot is eased toward; Update keeps it within 5 units of the world origin.
    /// </summary>
    public Vector3 newTarget{ get; private set; }

    public bool zoomRestricted;
    public GameObject plantParent;

    /// <summary>
    /// Gesture chosen when the current touch began; reset to NONE once no touch is active.
    /// </summary>
    public SwipeState swipeState { get; private set; }
    Vector3 dragPos;
    Vector3 newDragPos;
    Vector3 mouseHoverPos;
    Quaternion moveTo;
    float swipe_StartX;
    float swipe_EndX;
    float swipe_StartTime;
    float rotSpeed;
    Plane xzPlane;

    public float PERSP_MAX_ZOOM;
    public float PERSP_MIN_ZOOM;
    public float PERSP_START_ZOOM;
    public float PERSP_ZOOM_SPEED;

    /// <summary>
    /// Closest perspective zoom allowed while zoomRestricted; Start sets it one unit beyond the
    /// singing distance.
    /// </summary>
    public float ZOOM_RESTRICTION = 0;

    /// <summary>
    /// When set, the pivot is eased at double speed and snapped onto newTarget once close.
    /// </summary>
    bool quickly = false;
    // Use this for initialization
    void Start()
    {
        // Ground plane at height 1 that touch rays are projected onto.
        xzPlane = new Plane(Vector3.up, new Vector3(0, 1, 0));
        swipeState = SwipeState.NONE;
        if (!Camera.main.orthographic)
        {
            zoomTarget = PERSP_START_ZOOM;
        }
        defaultTargetPos = newTarget = target.transform.position;
        transform.LookAt(target.transform.position);
        ZOOM_RESTRICTION = FindObjectOfType<SingToPlant>().singingDistance + 1;

        DataPasser data = FindObjectOfType<DataPasser>();
        if (data != null)
        {
            // Environment 3 allows a farther perspective zoom-out.
            if (data.EnviromentNumber == 3)
            {
                PERSP_MAX_ZOOM = 35;
            }
        }
    }

    public void activateDrag()
    {
        dragActive = true;
    }

    public void deActiveDrag()
    {
        dragActive = false;
    }

    public void activateZoom()
    {
        zoomActive = true;
    }

    public void deactivateZoom()
    {
        zoomActive = false;
    }

    /// <summary>
    /// Pushes the current zoom out to at least ZOOM_RESTRICTION. Later pinches honour the limit
    /// only in perspective mode.
    /// </summary>
    public void restrictZoom()
    {
        if (zoomTarget < ZOOM_RESTRICTION)
        {
            zoomTarget = ZOOM_RESTRICTION;
        }
        zoomRestricted = true;
    }

    public void freeZoom()
    {
        zoomRestricted = false;
    }

    public void resetView(bool QUICKLY = false)
    {
        resetViewPosition(QUICKLY);
        resetZoom();
    }

    public void resetViewPosition(bool QUICKLY = false)
    {
        quickly = QUICKLY;
        newTarget = defaultTargetPos;
    }

    /// <summary>
    /// Uses the perspective start value whatever the projection.
    /// </summary>
    public void resetZoom()
    {
        zoomTarget = PERSP_START_ZOOM;
    }

    public void setViewPosition(Vector3 newP)
    {
        newTarget = newP;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing moves while time is paused or nearly so.
        if (Time.timeScale > 0.1f)
        {
            // Vector3.down marks "no ground hit" for this frame; both this method and Selector
            // compare against it.
            mouseHoverPos = Vector3.down;
            if (!TouchScreenKeyboard.visible && Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Ended)
            {
                if (Input.touchCount == 1)
                {
                    // Touches over UI are ignored unless Selector is in, or just finished, a drag
                    // or rotation, so a gesture that slides over UI keeps tracking.
                    if (!EventSystem.current.IsPointerOverGameObject(0) || selector.isDragging || selector.wasDragging || selector.wasRotating)
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

                        float distance;
                        if (xzPlane.Raycast(ray, out distance))
                        {
                            mouseHoverPos = ray.GetPoint(distance);
                        }
                    }
                }
                
                if (zoomActive && Input.touchCount == 2)
                {
                    Touch t1 = Input.GetTouch(0);
                    Touch t2 = Input.GetTouch(1);
                    Vector2 oldT1 = t1.position - t1.deltaPosition;
                    Vector2 oldT2 = t2.position - t2.deltaPosition;
                    float oldDistance = (oldT1 - oldT2).magnitude;
                    float distance = (t1.position - t2.position).magnitude;
                    // Positive when the fingers close in, which raises zoomTarget and moves the
                    // view out. For example, fingers going from 120 to 100 px apart give diff 20;
                    // with PINCH_SPEED 0.01 and 0.02 s frames, an orthographic size grows by
                    // 0.004.
                    float diff = oldDistance - distance;
                    if (Camera.main.orthographic)
                    {
                        zoomTarget += diff * PINCH_SPEED * Time.deltaTime;
                        if (zoomTarget < MIN_ZOOM)
                        {
                            zoomTarget = MIN_ZOOM;
                        }
                        if (zoomTarget > MAX_ZOOM)
                        {
                            zoomTarget = MAX_ZOOM;
                        }
                    }
                    else
                    {
                        // For the same pinch, perspective distance changes ten times faster than
                        // orthographic size.
                        zoomTarget += diff * PINCH_SPEED * 10 * Time.deltaTime;
                        if (zoomTarget < PERSP_MIN_ZOOM)
                        {
                            zoomTarget = PERSP_MIN_ZOOM;
                        }
                        if (zoomRestricted && zoomTarget < ZOOM_RESTRICTION)
                        {
                            zoomTarget = ZOOM_RESTRICTION;
                        }
                        if (zoomTarget > PERSP_MAX_ZOOM)
                        {
                            zoomTarget = PERSP_MAX_ZOOM;
                        }
                    }
                }
                // A ground hit within sqrt(10), about 3.16 units, of the origin starts a drag when
                // dragging is enabled. A hit farther out, or no hit, starts a rotation. A near hit
                // while dragging is disabled leaves swipeState unchanged.
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    if (mouseHoverPos != Vector3.down)
                    {
                        dragPos = mouseHoverPos;
                        if (dragPos.sqrMagnitude <= 10)
                        {
                            if (dragActive)
                            {
                                swipeState = SwipeState.DRAG;
                            }
                        }
                        else
                        {
                            swipeState = SwipeState.ROTATE;
                        }
                        
                    }
                    else
                    {
                        swipeState = SwipeState.ROTATE;
                    }

                    swipe_StartTime = Time.timeSinceLevelLoad;
                    switch (swipeState)
                    {
                        case SwipeState.ROTATE:
                            // Horizontal position is stored as a fraction of screen width, so
                            // rotation speed does not depend on resolution.
                            swipe_StartX = Input.GetTouch(0).position.x / Screen.width;
                            rotSpeed = 0;
                            break;
                        case SwipeState.DRAG:
                            rotSpeed = 0;
                            break;
                    }
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
                {
                    switch (swipeState)
                    {
                        case SwipeState.ROTATE:
                            swipe_EndX = Input.GetTouch(0).position.x / Screen.width;
                            // Averages the previous speed with this frame's speed to smooth
                            // jitter. Moving 0.1 of the screen width in 0.02 s with speedMod 0.01
                            // gives 0.05, averaged with 0 to 0.025, before clamping to ±400.
                            rotSpeed = (rotSpeed + (swipe_EndX - swipe_StartX) * speedMod / Time.deltaTime) / 2f;
                            swipe_StartX = swipe_EndX;
                            rotSpeed = Mathf.Clamp(rotSpeed, -400, 400);
                            // Rotates the parent about world up, converted to its local space
                            // because Rotate uses local axes by default.
                            transform.parent.Rotate(transform.parent.InverseTransformDirection(Vector3.up), rotSpeed * Time.deltaTime);
                            // Only a touch held longer than TAP_TIME counts as a rotation, which
                            // stops Selector treating its release as a tap.
                            if (Time.timeSinceLevelLoad - swipe_StartTime > TAP_TIME)
                            {
                                selector.wasRotating = true;
                            }
                            break;
                        case SwipeState.DRAG:
                            if (!uiManager.isReplenishing())
                            {
                                if (mouseHoverPos != Vector3.down)
                                {
                                    newDragPos = mouseHoverPos;
                                    newTarget = transform.parent.position;
                                    // Moves the pivot opposite the finger by 1.75 times the ground
                                    // distance the finger has travelled since the touch began, so
                                    // the ground appears to follow the finger.
                                    newTarget -= (newDragPos - dragPos) * 1.75f;
                                }

                            }
                            if (Time.timeSinceLevelLoad - swipe_StartTime > TAP_TIME)
                            {
                                // Longer holds hand the drag to Selector, whose guard records the
                                // start only once. During the first TAP_TIME the pivot is also
                                // eased here, on top of the common easing below, so it moves
                                // faster.
                                selector.beginDrag();
                            }
                            else
                            {
                                transform.parent.position = new Vector3(
                                    Mathf.Lerp(transform.parent.position.x, newTarget.x, Time.deltaTime * 1.5f),
                                    Mathf.Lerp(transform.parent.position.y, (defaultTargetPos.y + newTarget.y) / 2, Time.deltaTime * 0.5f),
                                    Mathf.Lerp(transform.parent.position.z, newTarget.z, Time.deltaTime * 1.5f));
                            }
                            break;
                    }
                }
            }
            else
            {
                // The touch has ended or is absent: finish any drag, and let the pivot drift back
                // to its default if nothing is selected.
                if (swipeState == SwipeState.DRAG)
                {
                    selector.endDrag();
                    if (uiManager.selectable() && !selector.selected)
                    {
                        resetViewPosition();
                    }

                }
                if (swipeState == SwipeState.ROTATE)
                {
                    if (Time.timeSinceLevelLoad - swipe_StartTime > TAP_TIME)
                    {
                        selector.wasRotating = true;
                    }
                }
                swipeState = SwipeState.NONE;
                // Inertia keeps the spin going after release, decaying only while the speed is
                // above minSpeed.
                if (Mathf.Abs(rotSpeed) > minSpeed)
                {
                    rotSpeed *= 1 - (1 - friction) * Time.deltaTime;
                }

                transform.parent.Rotate(transform.parent.InverseTransformDirection(Vector3.up), rotSpeed * Time.deltaTime);
            }
            // Clamps the target to a 5-unit radius around the origin; for example, (6, 0, 8) has
            // length 10 and becomes (3, 0, 4).
            if (newTarget.sqrMagnitude > 5 * 5)
            {
                newTarget = newTarget.normalized * 5;
            }
            // Eases x and z at 1.5 per second, and y more slowly toward the midpoint of the
            // default height and the target height, so the pivot only half follows vertical
            // changes.
            transform.parent.position = new Vector3(
                                        Mathf.Lerp(transform.parent.position.x, newTarget.x, Time.deltaTime * 1.5f), 
                                        Mathf.Lerp(transform.parent.position.y, (defaultTargetPos.y + newTarget.y) / 2, Time.deltaTime * 0.5f),
                                        Mathf.Lerp(transform.parent.position.z, newTarget.z, Time.deltaTime * 1.5f));

            if (quickly)
            {
                transform.parent.position = new Vector3(
                                             Mathf.Lerp(transform.parent.position.x, newTarget.x, Time.deltaTime * 3),
                                             Mathf.Lerp(transform.parent.position.y, (defaultTargetPos.y + newTarget.y) / 2, Time.deltaTime * 3),
                                             Mathf.Lerp(transform.parent.position.z, newTarget.z, Time.deltaTime * 3));

                // Snaps once within about 0.07 units (squared 0.005) and ends quick mode.
                if ((transform.parent.position - newTarget).sqrMagnitude < 0.005f)
                {
                    transform.parent.position = newTarget;
                    quickly = false;
                }
            }

            if (Camera.main.orthographic)
            {
                Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, zoomTarget, Time.deltaTime * 9);
            }
            else
            {
                // Perspective zoom moves the camera along its local z to -zoomTarget, which puts
                // it zoomTarget units behind the pivot.
                transform.localPosition = new Vector3(
                    transform.localPosition.x,
                    transform.localPosition.y,
                    Mathf.Lerp(transform.localPosition.z, -zoomTarget, Time.deltaTime * 9));
            }
           
        }
    }
    /// <summary>
    /// Returns true until the eased zoom is within float tolerance of zoomTarget. Because the zoom
    /// eases in gradually, it can stay true for several frames after the fingers stop.
    /// </summary>
    public bool isZooming()
    {
        if (Camera.main.orthographic)
        {
            if (!Mathf.Approximately(Camera.main.orthographicSize, zoomTarget))
            {
                return true;
            }
        }
        else
        {
            if (!Mathf.Approximately(transform.localPosition.z, - zoomTarget))
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Single-finger gesture currently being tracked.
    /// </summary>
    public enum SwipeState
    {
        DRAG,
        ROTATE,
        NONE
    }
}
