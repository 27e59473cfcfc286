/*
 * Each frame, even in edit mode, sets the attached Text's colour to the _Tint of matchs, or else
 * matchm's main colour, with alpha forced to 1 so the text stays opaque.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MatchColor : MonoBehaviour {
	
	public Material matchm;
	public Material matchs;
	private Text text;
	private Color tempColor;

	void Update () {
		if (this.text == null) {
			this.text = this.GetComponent<Text> ();
		}
		if (this.text != null) {
			if (matchs != null) {
				tempColor = matchs.GetColor ("_Tint");
				tempColor.a = 1;
				this.text.color = tempColor;
			} else if (matchm != null) {
				tempColor = matchm.color;
				tempColor.a = 1;
				this.text.color = tempColor;
			}
		} else {
			this.text = this.GetComponent<Text> ();
			tempColor = Camera.main.backgroundColor;
			tempColor.a = 1;
			this.text.color = tempColor;
		}
	}
}
