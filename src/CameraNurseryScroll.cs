/*
 * Drives the nursery camera with a selection step and a pinch zoom. changeSelection puts the
 * camera at x 16 opposite the look target at x 0 on the chosen z. It also sets how high the look
 * target rises when zoomed in, using the plant entry's zoomInHeight or 2 without one. Update turns
 * a two-finger pinch into targetFOV, clamps it between zoomDistanceIn and zoomDistanceOut, and
 * eases the real field of view toward it. Below 60 degrees the camera and look-target heights ease
 * toward zoom-scaled values, otherwise back to 5 and 2.
 */
using UnityEngine;

public class CameraNurseryScroll : MonoBehaviour
{

	public float scrollSpeed;
	public float zoomDistanceIn;
	public float zoomDistanceOut;
	public float percentZoom;
	public float newlookTarY;
	public float targetFOV;
	public Camera cam;


	public Transform lookTar;
	// Use this for initialization
	void Start ()
	{
		cam = this.GetComponent<Camera> ();
	}

	public void changeSelection(float zLocation, PlantEncyclopedia plantE)
	{
		transform.position = new Vector3(16, transform.position.y,zLocation);
		if (plantE != null) {
			newlookTarY = plantE.zoomInHeight;
		} else {
			newlookTarY = 2f;
		}
		changeLookTar (zLocation);
	}

	private void changeLookTar(float zDistance)
	{
		lookTar.position = new Vector3 (0, lookTar.position.y, zDistance);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// percentZoom is 0 at 60 degrees and 1 at zoomDistanceIn, for example 0.5 when
		// zoomDistanceIn is 20 and targetFOV is 40. It is computed before this frame's pinch and
		// clamp, so it uses the previous frame's targetFOV.
		percentZoom = (60 - targetFOV)/(60-zoomDistanceIn);

		if (Input.touchCount == 2)
		{
			Touch t1 = Input.GetTouch(0);
			Touch t2 = Input.GetTouch(1);

			Vector2 p1 = t1.position - t1.deltaPosition;
			Vector2 p2 = t2.position - t2.deltaPosition;

			float prevLen = (p1 - p2).magnitude;
			float currentLen = (t1.position - t2.position).magnitude;

			// Spreading the fingers makes the current gap larger than the previous one, so minDist
			// goes negative and narrows the field of view to zoom in.
			float minDist = prevLen - currentLen;
			targetFOV += minDist*scrollSpeed;

		}
		if(targetFOV > zoomDistanceOut)
		{
			targetFOV = zoomDistanceOut;
		}
		else if(targetFOV < zoomDistanceIn)
		{
			targetFOV = zoomDistanceIn;

		}

		if (targetFOV < 60) {
			// Narrower than 60 degrees raises the camera toward 7 and the look target from 2 toward
			// newlookTarY, both scaled by percentZoom.
			transform.position= new Vector3(transform.position.x,Mathf.Lerp(transform.position.y,5+2*percentZoom,Time.deltaTime*2),transform.position.z);
			lookTar.position= new Vector3(lookTar.position.x,Mathf.Lerp(lookTar.position.y,Mathf.Lerp(2,newlookTarY,percentZoom),Time.deltaTime*2),lookTar.position.z);
		}
		else 
		{
			transform.position= new Vector3(transform.position.x,Mathf.Lerp(transform.position.y,5,Time.deltaTime*2),transform.position.z);
			lookTar.position= new Vector3(lookTar.position.x,Mathf.Lerp(lookTar.position.y,2,Time.deltaTime*2),lookTar.position.z);
		}

		cam.fieldOfView = Mathf.Lerp (cam.fieldOfView, targetFOV, Time.deltaTime * 5);
		transform.LookAt (lookTar);
	}
}
