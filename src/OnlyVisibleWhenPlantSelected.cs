/*
 * Each frame, after Update, shows this object's renderer only while the Selector has a selection
 * and that selection is a plant.
 */
using UnityEngine;

public class OnlyVisibleWhenPlantSelected : MonoBehaviour {
    private Renderer r;
    private Selector s;
	// Use this for initialization
	void Start () {
        r = GetComponent<Renderer>();
        s = FindObjectOfType<Selector>();
	}

	void LateUpdate () {
        r.enabled = s.selected && s.isSelectionPlant();
	}
}
