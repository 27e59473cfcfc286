/*
 * Plants new seeds from the replenish panel. Each Update reads the plant selected in the sibling
 * ReplenishUI and keeps a ghost of that variety, rebuilding it when the variety changes and
 * removing it when nothing is selected. The ghost follows the touch on the y = 1 plane and is
 * tinted by whether the spot is clear and inside the pot. When a touch ends on a valid spot, a new
 * plant of the variety is made at the ghost's position and scale and set up, and one seed is
 * spent. onExit removes any ghost left over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Replenisher : MonoBehaviour
{
	public PlantType plantType;
	public UIManager mainUI;
	public PlantManager plantManager;

	public Transform plantParent;
	Plant ghostPlant;
	Material[] ghostPlantMats;
	Plane xzPlane;
	Vector3 mouseHoverPos;
	float plantWidth;

	public Color okColor=Color.white;
	public Color notOkColor=Color.red;
	void Start()
	{
		xzPlane = new Plane(Vector3.up, new Vector3(0, 1, 0));
		// Update reads selectedPlant and the seed counts through this component from the first
		// frame on.
		ui =GetComponent<ReplenishUI>();
	}
	public void onExit()
	{
		
		if(ghostPlant!=null)
		{
			Destroy(ghostPlant.gameObject);
		}
	}
	ReplenishUI ui;

	void Update()
	{
		if(ui.selectedPlant==null)
		{
			if(ghostPlant!=null)
			{
				Destroy(ghostPlant.gameObject);
				ghostPlant=null;
			}
			return;
		}
		plantType = ui.selectedPlant.variety;
		if(ghostPlant!=null)
		{
			// A ghost of a different variety is dropped here and rebuilt just below, so it always
			// matches the current selection.
			if(ghostPlant.variety!=plantType)
			{
				Destroy(ghostPlant.gameObject);
				ghostPlant=null;
			}
		}
		if(ghostPlant==null)
		{
			ghostPlant=plantManager.makeGhost(plantType);
			ghostPlant.transform.parent=null;
			SphereCollider trigger=ghostPlant.GetComponent<SphereCollider>();
			plantWidth=trigger.radius;
			trigger.enabled=false;
			// Renderer.materials gives this renderer its own material instances, so tinting
			// affects only this ghost.
			ghostPlantMats=ghostPlant.GetComponentInChildren<SkinnedMeshRenderer>().materials;
			// Only alpha is replaced, so rebuilding a ghost again gives the same colours each
			// time.
			okColor = new Color(okColor.r,okColor.g,okColor.b,65/255f);
			notOkColor = new Color(notOkColor.r,notOkColor.g,notOkColor.b,65/255f);
		}
		mouseHoverPos=Vector3.down;
		if(Input.touchCount==1)
		{
			Camera c =Camera.main;
			Touch t =Input.GetTouch(0);
			Ray cursorRay=c.ScreenPointToRay(t.position+new Vector2(-50,50));
			if((!EventSystem.current.IsPointerOverGameObject(0))&&xzPlane.Raycast(cursorRay,out d))
			{
				mouseHoverPos = cursorRay.GetPoint(d);
			}
		}
		else
		{
			mouseHoverPos=Vector3.down;
		}
		// Points beyond about 3.16 units from the origin (squared distance 10) count as no hover
		// point.
		if(mouseHoverPos.sqrMagnitude>=10)
		{
			mouseHoverPos=Vector3.down;
		}
		
		
		// scale starts at the variety's minimum scale, and dropping it to 0 below is the flag for
		// a blocked spot.
		float scale = ghostPlant.scaleMin_platformDependant;
		Vector3 hitPos=mouseHoverPos;
		Vector3 pos2D=new Vector3(mouseHoverPos.x,0,mouseHoverPos.z);
		Vector3 lockedPos = pos2D.normalized*(3);
		if(ghostPlant.trailing)
		{
			hitPos=new Vector3(lockedPos.x,plantParent.position.y,lockedPos.z);
		}
		
		// The capsule reaches 50 units above and below the point, so any collider in that column
		// blocks planting. The ghost's own sphere collider was disabled when it was made.
		Vector3 capsule1Pos = hitPos + Vector3.up*50;
		Vector3 capsule2Pos = hitPos - Vector3.up*50;
		
		
		float rad = ghostPlant.scaleMin_platformDependant*plantWidth;
		float distFromCenter =mouseHoverPos.magnitude;
		ghostPlant.transform.localScale=new Vector3(ghostPlant.scaleMin_platformDependant,ghostPlant.scaleMin_platformDependant,ghostPlant.scaleMin_platformDependant);
		// Non-trailing plants are also blocked when their edge reaches 3.5 from the origin.
		// Example: minimum scale 0.8 and plantWidth 0.5 give rad 0.4, so the centre must stay
		// under 3.1. Trailing plants are pinned at radius 3 and skip this test.
		if(Physics.CheckCapsule (capsule1Pos,capsule2Pos,rad)||((!ghostPlant.trailing)&&(distFromCenter+rad)>=(3.5f)))
		{
			scale=0;
		}
		if(scale<ghostPlant.scaleMin_platformDependant)
		{
			if((ghostPlantMats!=null)&&(ghostPlantMats.Length>0))
			{
				foreach(Material grph in ghostPlantMats)
				{
					grph.color=notOkColor;
				}
			}
		}
		else
		{
			if((ghostPlantMats!=null)&&(ghostPlantMats.Length>0))
			{
				foreach(Material grph in ghostPlantMats)
				{
					grph.color=okColor;
				}
			}
		}
		if(mouseHoverPos==Vector3.down)
		{
			// With no hover point the ghost is parked 500 units below, out of view.
			ghostPlant.transform.position=Vector3.down*500;
		}
		else if(ghostPlant.trailing)
		{
			ghostPlant.transform.position=new Vector3(lockedPos.x,plantParent.position.y,lockedPos.z);
			Quaternion r =Quaternion.FromToRotation(Vector3.forward,pos2D);
			// Zeroing the Euler z removes any roll FromToRotation adds, keeping the trailing ghost
			// upright.
			Vector3 euler = r.eulerAngles;
			euler.z=0;
			r.eulerAngles=euler;
			ghostPlant.transform.rotation=r;
		}
		else
		{
			ghostPlant.transform.position=mouseHoverPos;
		}
		
		// Planting needs a real hover point, an unblocked spot and a single touch that has just
		// ended.
		if(mouseHoverPos!=Vector3.down)
		{
			if(scale>=ghostPlant.scaleMin_platformDependant)
			{
				if(Input.touchCount==1)
				{
					Touch t = Input.GetTouch(0);
					if(t.phase==TouchPhase.Ended)
					{
						if(mainUI.newGame)
						{
							mainUI.newGame=false;
						}
						Plant p=plantManager.makeGhost(ui.selectedPlant.variety);
						
						p.transform.position=ghostPlant.transform.position;
						p.transform.localScale=ghostPlant.transform.localScale;
						if(ghostPlant.trailing)
						{
							p.transform.localRotation=ghostPlant.transform.localRotation;
						}
						else
						{
							// Non-trailing plants get a fresh random yaw here, since the ghost
							// itself is not rotated.
							p.transform.localRotation=Quaternion.AngleAxis(UnityEngine.Random.Range(0f,360f),Vector3.up);
						}
						p.setup(true);
						// A count of int.MaxValue is never decremented.
						if(ui.seedCount[ui.selectedPlant.variety]!=int.MaxValue)
						{
							ui.seedCount[ui.selectedPlant.variety]--;
							// Running out calls arrange(true); otherwise the count text is
							// rewritten with the remaining number.
							if(ui.seedCount[ui.selectedPlant.variety]==0){
								ui.arrange(true);
							}
							else
							{
								int count=ui.seedCount[ui.selectedPlant.variety];
								ui.seedCountTextBox.text=("你有"+count+"个种子");
								if(count!=1){
									ui.seedCountTextBox.text +=(" ");
								}
								
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Receives the hit distance along the ray from Plane.Raycast.
	/// </summary>
	float d;
}
