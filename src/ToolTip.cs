/*
 * Handles pointer events on a UI element: release and exit clear the toolTipBox text, while press
 * and enter go to showTip. Start copies the sprite of an attached Image, if any, into img.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToolTip : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler, IPointerExitHandler 
{
	public string tip;
	public string changedTip;
	public Text toolTipBox;
	public Sprite img;

	void Start()
	{
		if (GetComponent<Image>() != null)
		{
			img = GetComponent<Image>().sprite;
		}
	}

	private void showTip ()
	{
	}	

	private void hideTip ()
	{
		toolTipBox.text = string.Empty;
	}

	public void OnPointerDown(PointerEventData p)
	{
		showTip ();
	}

	public void OnPointerEnter(PointerEventData p)
	{
		showTip ();
	}
			
	public void OnPointerUp(PointerEventData p)
	{
		hideTip ();
	}

	public void OnPointerExit(PointerEventData p)
	{
		hideTip ();
	}
}
