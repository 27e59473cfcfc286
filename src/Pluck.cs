using UnityEngine;

/// <summary>
/// Has no behaviour yet; both handlers are empty.
/// </summary>
public class Pluck : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseDown()
    {
    }
}
