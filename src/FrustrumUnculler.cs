/*
 * For the main camera only, widens the field of view to 90 degrees before culling and returns it
 * to 60 before rendering, so objects slightly outside the drawn view still pass culling.
 */
using UnityEngine;

public class FrustrumUnculler : MonoBehaviour {
	
	private Camera thisCamera;
	
	public void Start ()
	{
		thisCamera = Camera.main;
	}
	
	public void PreRenderAdjustFOV(Camera cam)
	{
		if (cam == thisCamera)
		{
			cam.fieldOfView = 60;
		}
	}
	public void PreCullAdjustFOV(Camera cam)
	{
		if (cam == thisCamera)
		{
			cam.fieldOfView = 90;
			cam.ResetWorldToCameraMatrix();
			cam.ResetProjectionMatrix();
		}
	}


	public void OnEnable()
	{
		Camera.onPreCull += PreCullAdjustFOV;
		Camera.onPreRender += PreRenderAdjustFOV;
	}
	public void OnDisable()
	{
		Camera.onPreCull -= PreCullAdjustFOV;
		Camera.onPreRender -= PreRenderAdjustFOV;
	}
}
