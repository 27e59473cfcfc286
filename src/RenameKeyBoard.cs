/*
 * Lets the player rename the selected plant or the first extra selectable using the on-screen
 * keyboard, showing a blinking cursor in a typing box until text is accepted.
 */
using UnityEngine;
using UnityEngine.UI;

public class RenameKeyBoard : MonoBehaviour
{
    public string personalName = string.Empty;
    /// <summary>
    /// Static so Selector can check whether a rename is in progress.
    /// </summary>
    public static bool typing { get; private set; }
    public Selector selector;
    public Plant selectedPlant;
    public Image typingBox;
    public Image cursor;
    public string temp;
    public TouchScreenKeyboard keyboard;

    void Start()
    {
        typing = false;
        typingBox.gameObject.SetActive(typing);
    }

    public void startTyping()
    {
        personalName = string.Empty;
        if (selector.selected)
        {
                typingBox.gameObject.SetActive(true);
                typing = true;
                GetComponent<Text>().text = string.Empty;
                keyboard = TouchScreenKeyboard.Open(string.Empty);
           
        }
    }

    public void stopTyping()
    {
        typingBox.gameObject.SetActive(false);
        typing = false;
    }

    void Update()
    {
        // Any primary mouse button press closes the typing box.
        if (Input.GetMouseButton(0))
        {
            stopTyping();
        }

        // While nothing has been entered, the cursor shows on even whole seconds, so it is on for
        // one second and off for the next.
        if (typing && personalName.Length == 0 && Mathf.Floor(Time.timeSinceLevelLoad) % 2 == 0)
        {
            cursor.gameObject.SetActive(true);
           
        }
        else
        {
            cursor.gameObject.SetActive(false);
        }

        // Accepts only finished input of 1 to 20 characters; empty or longer text is ignored and
        // typing stays open.
        if (typing && keyboard.text != string.Empty && keyboard.text.Length <= 20&&keyboard.done)
        {
            
            personalName = keyboard.text;
            stopTyping();
            selector.resetSelection();
            // resetSelection reselects whatever is nearest the highlighter, so the name goes to
            // the current item. A non-plant always writes into sNames[0].
            if (selector.isSelectionPlant())
            {
                selector.resetSelection();
                selector.currentSelection.GetComponent<Plant>().personalName = personalName;
            }
            else
            {
                selector.sNames[0] = personalName;
            }
            GetComponent<Text>().text = personalName;
        }
        
    }
}
