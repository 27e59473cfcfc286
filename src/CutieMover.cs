/*
 * Lets the player drag a lifted creature around the world origin with one finger. setCutie raises
 * the real creature 5 units and leaves a clone, drawn with ghostmats, at its old spot. Each Update
 * swings that ghost around the origin toward the touch point on the y = 1 plane. When the touch
 * ends, the creature takes the ghost's local position and rotation, and the ghost is destroyed.
 * Camera drag and the UI are then restored, and the creature's Snail component is enabled again.
 */
using UnityEngine;
using System.Linq;

public class CutieMover : MonoBehaviour
{
	Transform source;
	Vector3 originalLocation;
	Transform ghost;
	public Material[] ghostmats;
	Color okColor=Color.white;
	Color notOkColor=Color.red;
	Plane xzPlane;
	Vector3 mouseHoverPos;
	float width;
	public CameraViewSetter cvs;
	public UIManager ui;

	void Start()
	{
		xzPlane = new Plane(Vector3.up, new Vector3(0, 1, 0));
	}
	public void setCutie(Transform src)
	{
		originalLocation=src.transform.localPosition;
		Vector3 pos = originalLocation;
		pos.y+=5;
		src.transform.localPosition=pos;
		source=src;
		ghost = Instantiate(source) ;
		ghost.parent=source.transform.parent;
		ghost.localPosition=originalLocation;
		width =0.5f;
		foreach(SkinnedMeshRenderer skm in ghost.GetComponentsInChildren<SkinnedMeshRenderer>())
		{
			if(skm.gameObject!=null)
			{
				// These are shared materials, so the colour set in Update changes every renderer
				// that uses ghostmats.
				skm.sharedMaterials=ghostmats;
			}
		}
		okColor = new Color(okColor.r,okColor.g,okColor.b,124f/255f);
		notOkColor = new Color(notOkColor.r,notOkColor.g,notOkColor.b,124f/255f);
	}

	void Update()
	{
		// A creature removed while lifted takes its ghost with it, and the pot turns back to normal as
		// after a drop.
		if(source==null)
		{
			Destroy(ghost.gameObject);
			cvs.activateDrag();
			ui.returnToNormal();
			enabled=false;
			return;
		}
		// Vector3.down marks "no hover point" for the rest of Update.
		mouseHoverPos=Vector3.down;
		if(Input.touchCount==1)
		{
			// The ray starts 50 pixels left of and above the finger, so the target point sits off
			// the touch itself.
			Ray cursorRay = Camera.main.ScreenPointToRay(Input.GetTouch(0).position+new Vector2(-50,50));
			if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0)&&xzPlane.Raycast(cursorRay, out d)) //test drag plane where the pot is at
			{
				mouseHoverPos = cursorRay.GetPoint(d);
			}
		}
		else
		{
			mouseHoverPos=Vector3.down;
		}
		Vector3 pos2D=new Vector3(mouseHoverPos.x,0,mouseHoverPos.z);
		
		Vector3 sourceFlat = new Vector3(ghost.position.x,0,ghost.position.z);
		// With no hover point the ghost is compared with its own position, giving an angle of 0 so
		// it stays put.
		if(mouseHoverPos==Vector3.down)
		{
			pos2D=sourceFlat;
		}
		// Vector3.Angle is unsigned, and the sign comes from the cross product's y. Example: ghost
		// at (1,0,0) and touch at (0,0,1) give a = 90 and cross.y = -1, so a stays 90. Rotating by
		// -90 about up then carries the ghost to (0,0,1).
		float a = Vector3.Angle(sourceFlat,pos2D);
		Vector3 cross=Vector3.Cross(sourceFlat,pos2D);
		if(cross.y>0)
		{
			a=-a;
		}


		// Rotating about the world origin keeps the ghost's distance from the centre, so only its
		// angle around the pot changes.
		ghost.RotateAround(Vector3.zero,Vector3.up,-a);

		bool place=true;

		if((ghostmats!=null)&&(ghostmats.Length>0))
		{
			foreach (Material plantMaterial in ghostmats)
			{
				plantMaterial.color = okColor;
			}
		}
		
		if (Input.touchCount ==1) {
			if (Input.GetTouch (0).phase == TouchPhase.Ended) {
				if (!place) {
					///move it back to where you came from
					ghost.localPosition=originalLocation;
				}
				source.localPosition=ghost.localPosition;
				source.localRotation=ghost.localRotation;
				Destroy (ghost.gameObject);
				if (cvs != null)
				{
					cvs.freeZoom ();
					cvs.activateDrag ();
				}

				enabled = false;

				if(ui!=null)
				{
					ui.returnToNormal();
					ui.lift.image.sprite=ui.liftSPR;
				}
				source.GetComponent<Snail>().enabled=true;
			}
		}
		
	}
	/// <summary>
	/// Receives the hit distance along the ray from Plane.Raycast.
	/// </summary>
	float d;
}
