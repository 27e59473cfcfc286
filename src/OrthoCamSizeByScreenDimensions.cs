/*
 * Keeps the main camera's orthographic size matched to the window's width/height ratio:
 * tallestSize below tallestRatio, widestSize above widestRatio, and a linear blend in between. It
 * runs every frame, in the editor too, so resizing takes effect at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OrthoCamSizeByScreenDimensions : MonoBehaviour {

    [Tooltip("Width/Height ratio, expressed as a decimal value. These values should be in increasing order")]
    public float tallestRatio;
    [Tooltip("Width/Height ratio, expressed as a decimal value. These values should be in increasing order")]
    public float widestRatio;
    [Tooltip("Size value to set the scene's Main Camera to when the width/height ratio is at the correlated value in the Width To Height array. These values should be in decreasing order")]
    public float tallestSize;
    [Tooltip("Size value to set the scene's Main Camera to when the width/height ratio is at the correlated value in the Width To Height array. These values should be in decreasing order")]
    public float widestSize;

    private Camera cam;

	// Use this for initialization
	void Start () {
        cam = Camera.main;
        setSize();
	}
	
	// Update is called once per frame
	void Update () {
        setSize();
	}

    private void setSize()
    {
        // Casting to float keeps the fraction; integer division would turn 1920/1080 into 1.
        float currentRatio = (float)Screen.width / (float)Screen.height;

        if (currentRatio < tallestRatio)
        {
            cam.orthographicSize = tallestSize;
        }
        else if (currentRatio > widestRatio)
        {
            cam.orthographicSize = widestSize;
        }
        else
        {
            // Example: ratios 1.0 and 2.0 with sizes 10 and 6; a ratio of 1.5 gives t = 0.5 and
            // size 8.
            cam.orthographicSize = Mathf.Lerp(tallestSize, widestSize, ((currentRatio - tallestRatio) / (widestRatio - tallestRatio)));
        }
    }
}
