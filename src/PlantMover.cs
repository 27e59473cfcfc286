/*
 * Moves a plant that is already in the pot. setPlant raises the real plant 5 units, disables its
 * sphere collider, and sets a ghost clone and the selection highlighter at its old spot. Each
 * Update moves the ghost to the touch point on the y = 1 plane, or returns it to the old spot
 * without a valid point. It also tints ghost and highlighter by whether the spot is clear and
 * close enough to the origin. On touch end the plant takes the ghost's position, scale and
 * rotation, the ghost is destroyed, and camera and UI are restored. Trailing plants stay on a
 * radius-3 circle facing outward, and others keep one random yaw.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class PlantMover : MonoBehaviour
{
	Plant sourcePlant;
	public Transform liftPrefab;
	public Transform selectionHighlighter;
	Transform swapGraphic;
	public PlantManager plantManager;
	public Transform plantParent;
	public CameraViewSetter cvs;
	public UIManager ui;

	public Material[] ghostMats;

	Plant ghostPlant;
	Material[] selectorMats; 

	Color okColor=Color.white;
	Color notOkColor=Color.red;

	Plane xzPlane;
	Vector3 mouseHoverPos;
	float plantWidth;
	Quaternion rot;

	Vector3 originalLocation;

	bool swap=false;

	void Start()
	{
		
		xzPlane = new Plane(Vector3.up, new Vector3(0, 1, 0));
		selectorMats = selectionHighlighter.GetComponentInChildren<Renderer>().materials;

		
	}
	public void setPlant(Plant src)
	{
		originalLocation=src.transform.localPosition;
		Vector3 pos = originalLocation;
		pos.y+=5;
		src.transform.localPosition=pos;
		sourcePlant=src;
		sourcePlant.GetComponent<SphereCollider>().enabled=false;
		ghostPlant=plantManager.makeGhostClone(sourcePlant);
		// Unparented, the ghost lives in world space, so the old local spot is converted with
		// TransformPoint.
		ghostPlant.transform.parent=null;
		ghostPlant.transform.position=plantParent.TransformPoint(originalLocation);
		SphereCollider trigger=ghostPlant.GetComponent<SphereCollider>();
		plantWidth=trigger.radius;
		trigger.enabled=false;
		okColor = new Color(okColor.r,okColor.g,okColor.b,65/255f);
		notOkColor = new Color(1f,65/255f,65/255f,65/255f);
		// The yaw is picked once per lift, so the ghost and the placed plant share it.
		rot= Quaternion.AngleAxis(UnityEngine.Random.Range(0f,360f),Vector3.up);
		selectionHighlighter.position=new Vector3(ghostPlant.transform.position.x,selectionHighlighter.position.y,ghostPlant.transform.position.z);
	}

	void Update()
	{
		// A plant deleted while lifted takes its ghost with it.
		if(sourcePlant==null)
		{
			Destroy(ghostPlant.gameObject);
			enabled=false;
			return;
		}
		mouseHoverPos=Vector3.down;
		if(Input.touchCount==1)
		{
			Ray cursorRay = Camera.main.ScreenPointToRay(Input.GetTouch(0).position+new Vector2(-50,50));
			if (!EventSystem.current.IsPointerOverGameObject(0)&&xzPlane.Raycast(cursorRay, out d)) //test drag plane where the pot is at
			{
				mouseHoverPos = cursorRay.GetPoint(d);
			}
		}
		else
		{
			mouseHoverPos=Vector3.down;
		}
		// A squared distance of 10 is about 3.16 units from the origin. Anything farther counts as
		// no hover point.
		if(mouseHoverPos.sqrMagnitude>=10)
		{
			mouseHoverPos=Vector3.down;
		}
		Vector3 hitPos=mouseHoverPos;
		Vector3 pos2D=new Vector3(mouseHoverPos.x,0,mouseHoverPos.z);
		// Projects the hover point onto a circle of radius 3, used by trailing plants. Example:
		// hover (1,1,1) gives pos2D (1,0,1) and lockedPos about (2.12,0,2.12).
		Vector3 lockedPos = pos2D.normalized*(3);

		if(mouseHoverPos==Vector3.down)
		{
			hitPos=plantParent.TransformPoint(originalLocation);
		}
		else if(ghostPlant.trailing)
		{
			hitPos=new Vector3(lockedPos.x,plantParent.position.y,lockedPos.z);
		}
		// The capsule spans 1 unit above and below the target point, with the ghost's scaled
		// radius. The sphere colliders of the lifted plant and its ghost were disabled in
		// setPlant, so they add no hits.
		Vector3 capsule1Pos = hitPos + Vector3.up;
		Vector3 capsule2Pos = hitPos - Vector3.up;
	
		RaycastHit[] hits = Physics.CapsuleCastAll (capsule1Pos,capsule2Pos,ghostPlant.transform.localScale.x*plantWidth,Vector3.down);
		bool place=false;

		// The spot is rejected when a valid point has hits and swap is off, or when the point is
		// at least 3.5 minus the ghost's radius from the origin. Example: scale 1 and plantWidth
		// 0.5 give a limit of 3.0.
		if(((mouseHoverPos!=Vector3.down)&&(hits.Length > 0) &&(!swap))||((mouseHoverPos.magnitude>=(3.5-(ghostPlant.transform.localScale.x*plantWidth)))))
		{
			place=false;
			foreach (Material plantMaterial in ghostMats)
			{
				plantMaterial.color = notOkColor;
			}
			// The highlighter keeps its colour on the frame the primary mouse button is released.
			if(!Input.GetMouseButtonUp(0))
			{
				foreach(Material selectorMat in selectorMats)
				{
					selectorMat.color=Color.red;
					selectorMat.SetColor("_EmissionColor", notOkColor);
				}
			}
			

		}
		else
		{
			place=true;
			foreach (Material plantMaterial in ghostMats)
			{
				plantMaterial.color = okColor;
			}
			if(!Input.GetMouseButtonUp(0))
			{
				foreach(Material selectorMat in selectorMats)
				{
					selectorMat.color=okColor;
					selectorMat.SetColor("_EmissionColor", okColor);
				}
			}
		}
		if(mouseHoverPos==Vector3.down)
		{
			ghostPlant.transform.position=plantParent.TransformPoint(originalLocation);
			if(ghostPlant.trailing)
			{
				// FromToRotation from forward to the outward direction turns a trailing plant to
				// face away from the centre.
				Vector3 p =new Vector3(ghostPlant.transform.position.x,0,ghostPlant.transform.position.z);
				ghostPlant.transform.rotation = Quaternion.FromToRotation(Vector3.forward,p);
			}
			else
			{
				ghostPlant.transform.localRotation=rot;
			}
		}
		else if(ghostPlant.trailing)
		{
			ghostPlant.transform.position=new Vector3(lockedPos.x,plantParent.position.y,lockedPos.z);
			ghostPlant.transform.rotation=Quaternion.FromToRotation(Vector3.forward,pos2D);
		}
		else
		{
			ghostPlant.transform.position=mouseHoverPos;
			ghostPlant.transform.localRotation=rot;
		}
		if (Input.touchCount ==1) {
			if (Input.GetTouch (0).phase == TouchPhase.Ended) {
				if (!place) //don't place if it's in the wrong area
				{
					///move it back to where you came from
					ghostPlant.transform.position=plantParent.TransformPoint(originalLocation);
				}
				// Only x and z come from the ghost, and the height is taken from plantParent.
				sourcePlant.transform.position=new Vector3(ghostPlant.transform.position.x,plantParent.position.y,ghostPlant.transform.position.z);
				sourcePlant.transform.localScale=ghostPlant.transform.localScale;
				if(ghostPlant.trailing)
				{
					Vector3 p =new Vector3(sourcePlant.transform.position.x,0,sourcePlant.transform.position.z);
					sourcePlant.transform.rotation = Quaternion.FromToRotation(Vector3.forward,p);
				}
				else
				{
					sourcePlant.transform.localRotation=rot;
				}

				Destroy (ghostPlant.gameObject);
				sourcePlant.GetComponent<SphereCollider>().enabled=true;



				if (cvs != null)
				{
					cvs.activateZoom ();
					cvs.freeZoom ();
					cvs.activateDrag ();
				}
				if(ui!=null)
				{
					ui.returnToNormal ();
					ui.lift.image.sprite=ui.liftSPR;
				}
				enabled = false;

				if(swap)
				{
					ui.liftPlant(hits[0].collider.GetComponent<Plant>());
				}
				
				
				foreach(Material selectorMat in selectorMats)
				{
					selectorMat.color=okColor;
					selectorMat.SetColor("_EmissionColor", okColor);
				}

				selectionHighlighter.position=new Vector3(sourcePlant.transform.position.x,selectionHighlighter.position.y,sourcePlant.transform.position.z);

				return;
			}
		}
		// The highlighter follows the ghost across the pot but keeps its own height.
		selectionHighlighter.position=new Vector3(ghostPlant.transform.position.x,selectionHighlighter.position.y,ghostPlant.transform.position.z);
	}
	float d; //holder for raycast plane
}
