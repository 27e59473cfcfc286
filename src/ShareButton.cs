/*
 * On start, sets this object's UI Image to the share sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareButton : MonoBehaviour {
    public Sprite shareImage;
    public Sprite folderImage;

	// Use this for initialization
	void Start () {
        Image thisImage = GetComponent<Image>();

        thisImage.sprite = shareImage;
	}
}
