using UnityEngine;

public class Screenshot : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // The file name comes from the frame time, so two captures with equal deltaTime
            // overwrite each other; 4 is the supersize factor.
            Application.CaptureScreenshot( "" + Time.deltaTime+ ".png", 4);
        }
	}
}
