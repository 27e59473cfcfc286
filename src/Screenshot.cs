using UnityEngine;

public class Screenshot : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // The file name comes from the clock's ticks, so each capture gets its own file; 4 is the
            // supersize factor.
            Application.CaptureScreenshot( "" + System.DateTime.Now.Ticks+ ".png", 4);
        }
	}
}
