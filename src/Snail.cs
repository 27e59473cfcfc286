/*
 * Circles the creature around the world origin at speed degrees per second. At start, if a
 * DataPasser exists and its EnviromentNumber indexes environmentMaterials, every child renderer
 * gets that material.
 */
using UnityEngine;

public class Snail : MonoBehaviour
{

	public float speed;
	public Material[] environmentMaterials;

	void Start()
	{
		DataPasser data = FindObjectOfType<DataPasser> ();
		if ((data != null) && (environmentMaterials.Length > data.EnviromentNumber)) 
		{
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
			{
				r.sharedMaterial = environmentMaterials [data.EnviromentNumber];
			}
		}
	}
	void Update()
	{
		// The negated angle turns a positive speed counter-clockwise as seen from above.
		transform.RotateAround(Vector3.zero,Vector3.up,-speed * Time.deltaTime);
	}
}
