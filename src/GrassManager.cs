/*
 * Tracks grass and plant transforms under a shared parent and, each frame, kills the grass nearest
 * to a single touch. makeGrass spawns a grass instance from the GRASS template, links it to this
 * manager and the tooltip box, and keeps it only if it finds a spot to grow. Update projects the
 * touch onto a horizontal plane and ignores points too far from the plant parent. It then scans
 * the parent's children for the closest grass or plant. Only grass is killed, so a touch nearest a
 * plant does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GrassManager : MonoBehaviour {

	public GameObject plantParent;

	public Transform GRASS;
	public AudioSource trashSound;
	public Text toolTipBox;

	public UIManager uiManager;

	private List<Transform> _grass;
	private List<Transform> _plants;

	private Grass wiggler;
	private Grass nearGrass = null;
	private Grass clickedGrass = null;
	private float swipe_StartY;
	private float swipe_EndY;
	private float flickSpeed;

	private Vector3 mouseHoverPos;

	private Plane xzPlane;

	private Transform near;


	void Start()
	{
		// Plane with an upward normal through y = 1, which touch rays are intersected with.
		xzPlane = new Plane (Vector3.up, new Vector3(0, 1, 0));
	}
	public Grass makeGrass(bool grow)
	{
		Grass g = instantiate ();
		g.transform.parent = plantParent.transform;
		// When no spot is found this returns null, so callers must check the result.
		if (g.findAGoodPlaceToGrow ()) {
			g.setup (grow);
			return g;
		} else {
			return null;
		}
	}

	public void addGrass(Transform g)
	{
		if (_grass == null) {
			_grass = new List<Transform> ();
		}
		_grass.Add (g);
	}

	public void removeGrass(Grass g)
	{
		if (g != null && _grass != null) {
			_grass.Remove (g.transform);
		}
	}

	public void addPlant(Plant p)
	{
		addPlant (p.transform);
	}

	public void addPlant(Transform p)
	{
		if (_plants == null) {
			_plants = new List<Transform> ();
		}
		// Duplicates are ignored because a plant may register both in setup and again on landing.
		if (!_plants.Contains(p)) {
			_plants.Add (p);
		}
		else
		{
		}
	}

	public void removePlant(Plant p)
	{
		_plants.Remove (p.transform);
	}

	public Grass instantiate()
	{
		Grass g = Instantiate (GRASS).GetComponent<Grass> ();
		g.manager = this;
		g.GetComponentInChildren<ToolTip> ().toolTipBox = toolTipBox;

		return g;
	}

	void Update()
	{
		if (uiManager.selectable () && Time.timeScale > 0.001f && Input.touchCount == 1) {
			Ray r = Camera.main.ScreenPointToRay (Input.GetTouch (0).position);

			// The touch is tested only when no UI selection is in progress or the selected object
			// is tagged grass. Otherwise the hover point becomes the Vector3.down sentinel.
			if (!UnityEngine.EventSystems.EventSystem.current.alreadySelecting || (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.tag == "grass")){
				float hDist;

				if (xzPlane.Raycast (r, out hDist)) {
					mouseHoverPos = r.GetPoint (hDist);
					// A squared distance over 10 means more than about 3.16 units from the plant
					// parent, and such touches count as misses.
					if ((mouseHoverPos - plantParent.transform.position).sqrMagnitude > 10) {
						mouseHoverPos = Vector3.down;
					}
				} else {
					mouseHoverPos = Vector3.down;
				}
			}
			else
			{
				mouseHoverPos = Vector3.down;
			}

			if (mouseHoverPos != Vector3.down) {

				var mObjects = plantParent.GetComponentsInChildren<Transform> ();
				// Index 0 of GetComponentsInChildren is the parent itself and serves as the first
				// best. A child replaces it only if it is closer, is not the parent, and carries
				// Grass or Plant.
				int bestIndex = 0;
				int length = mObjects.Length;
				for (int i = 1; i < length; i++) {
					if ((mObjects [i].position - mouseHoverPos).sqrMagnitude < (mObjects [bestIndex].position - mouseHoverPos).sqrMagnitude
						&& mObjects [i] != plantParent.transform ) {
						if (mObjects [i].GetComponent<Grass>() != null || mObjects [i].GetComponent<Plant>() != null)
							bestIndex = i;
					}
				}

				// If no child qualified, the parent's transform is checked, and GetComponent
				// returns null unless it carries Grass.
				nearGrass = mObjects [bestIndex].GetComponent<Grass> ();
				if (nearGrass != null) {
					nearGrass.kill ();
				}
			}
		}
	}
}
