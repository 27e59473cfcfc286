/*
 * Grass blades register with a GrassManager in Start and unregister when destroyed.
 * findAGoodPlaceToGrow drops a blade at a random spot around its parent and swings it around the
 * parent until a tall capsule test hits nothing, destroying it if no spot is found. Update grows a
 * new blade from near-zero scale to 1, and killFromButton removes it with its close neighbours,
 * leaving a kill graphic in each place.
 */
using UnityEngine;
using UnityEngine.UI;

public class Grass : MonoBehaviour 
{

	/// <summary>
	/// Compared with squared distance, so neighbours within about 1.32 units die too.
	/// </summary>
	private const float DESTROY_DIST_SQ = 1.75f;

	public GameObject billboard;
	public GrassManager manager;
	public Transform killGraphic;
	public Image blankPanel;
	private bool wigglin;
	private float growing_scaleMod = 1;
	private float wiggling_scaleMod = 1;
	public ToolTip tooltip;

	public void Awake()
	{
		foreach (Canvas c in GetComponentsInChildren<Canvas>())
		{
			c.worldCamera = Camera.main;
		}
	}

	void Start () 
	{
		manager.addGrass(transform);
	}

	void OnDestroy()
	{
		if (manager != null)
			manager.removeGrass(this);
	}

	public void setup(bool grow)
	{
		stopWigglin();
		if (grow)
			growing_scaleMod = 0.001f;
	}

	public void kill()
	{
		manager.trashSound.Play ();
		stopWigglin ();
		manager.removeGrass (this);
		Destroy (gameObject);
		// Destroy takes effect after the frame, so the blade's transform can still be copied to
		// the kill graphic.
		Transform spot = Instantiate (killGraphic);
		spot.parent = transform.parent;
		spot.localPosition = transform.localPosition;
		spot.localRotation = transform.localRotation;
		spot.localScale = transform.localScale;
	}

	public void killFromButton ()
	{
		// This blade is skipped in the loop, as the call below kills it.
		foreach (Grass g in transform.parent.GetComponentsInChildren<Grass> ()) {
			if (g != this && (g.transform.position - transform.position).sqrMagnitude <= DESTROY_DIST_SQ) {
				g.kill ();
			}
		}
		kill ();
		Selector selector = FindObjectOfType<Selector> ();
		selector.grassKilled = true;
		selector.Invoke ("reSelectable", 0.1f);
	}

	public bool findAGoodPlaceToGrow () 
	{
		SphereCollider coll = GetComponent<SphereCollider> ();
		// Disabled so the capsule test ignores this blade's own collider; re-enabled only on
		// success.
		coll.enabled = false;
		float randomScale = Random.Range (1f, 1f);
		transform.localScale = new Vector3 (randomScale, randomScale, randomScale);
		transform.localRotation = Quaternion.AngleAxis (Random.Range (0, 360f), Vector3.up);
		transform.localPosition = new Ray (Vector3.zero, new Vector3 (Random.Range (-1f, 1f), 0, Random.Range (-1f, 1f))).GetPoint (Random.Range (0f, 3.2f));

		float rotated = 0;
		float testRotation = 5;
		float rotationMax = 135;
		// Tries 5 degree steps around the parent, up to 27 of them before reaching 135 degrees.
		while (rotated < rotationMax && Physics.CheckCapsule (transform.position + Vector3.up * 25, transform.position + Vector3.down * 25, coll.radius)) {
			transform.RotateAround (transform.parent.position, Vector3.up, testRotation);
			rotated += testRotation;
		}
		if (rotated >= rotationMax) { // It's inside another thing
			Destroy (gameObject);
			return false;
		}
		coll.enabled = true;
		return true;
	}

	public void startWigglin()
	{
		wigglin = false; //Disabling this for now
		billboard.SetActive (true);
	}

	public void stopWigglin()
	{
		wigglin = false;
		billboard.SetActive (false);
		if (tooltip != null) {
			tooltip.toolTipBox.text = string.Empty;	
		}
	}
	
	void Update () 
	{
		if (wigglin)
		{
			wiggling_scaleMod = .95f + .1f * Mathf.Sin (Time.timeSinceLevelLoad * 20f);
		}
		if (growing_scaleMod < 1)
		{
			// Each frame adds deltaTime divided by a fresh random 0.5 to 2, so full size comes
			// after roughly a second.
			growing_scaleMod += Time.deltaTime / Random.Range (0.5f, 2.0f);
		}
		else if (growing_scaleMod > 1)
		{
			// Clamps any overshoot and writes exactly 1 this last time, after which scale writes
			// stop.
			growing_scaleMod = 1;
			transform.localScale = new Vector3 (1, wiggling_scaleMod, 1);
		}
		// Scale is written only while growing, so once growing_scaleMod reaches 1 the transform is
		// left alone.
		if (wigglin || growing_scaleMod != 1)
		{
			transform.localScale = new Vector3 (growing_scaleMod, growing_scaleMod * wiggling_scaleMod, growing_scaleMod);
		}
	}
}
