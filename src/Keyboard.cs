/*
 * Lets the player name a pot with the on-screen keyboard: startTyping opens it, and Update copies
 * its text into potName when non-empty and at most 20 characters, showing the accept button only
 * once a name exists. saveName hands the name to the DataPasser and loads the next scene in build
 * order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Keyboard : MonoBehaviour {

	private string potName;
	private bool typing;

	public Text displayedName;
	public Button accept;
	public Button back;
	public Image accepted;

	public DataPasser passer;

	public Image cursor;

	TouchScreenKeyboard keyboard;

	// Use this for initialization
	void Start () {
		passer = FindObjectOfType<DataPasser> ();
		potName = string.Empty;
		typing = false;
		displayedName = GetComponentInChildren<Text>();

		cursor.gameObject.SetActive (false);
		accept.gameObject.SetActive (false);
	}
	
	public void startTyping()
	{
		typing = true;

		keyboard = TouchScreenKeyboard.Open ("", TouchScreenKeyboardType.Default);
	}

	public void saveName()
	{
		passer.PotName = potName;
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex + 1);
	}

	void Update()
	{
		if (potName.Length == 0) {
			accept.gameObject.SetActive (false);
		} else {
			accept.gameObject.SetActive (true);
		}

		// While the name is empty the cursor shows in even whole seconds of level time, such as 0
		// to 1 and 2 to 3, and hides in odd ones.
		if (typing && potName.Length == 0 && Mathf.Floor(Time.timeSinceLevelLoad) % 2 == 0) {

			cursor.gameObject.SetActive (true);
		} else {
			cursor.gameObject.SetActive (false);
			displayedName.text = potName;
		}
		if (typing && keyboard.text != "" && keyboard.text.Length <= 20) {
			potName = keyboard.text;
		}
	}
}
