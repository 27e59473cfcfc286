/*
 * Destroys its GameObject once lifeTime seconds of level time have passed since Start.
 */
using UnityEngine;

public class DestroyAfterTimer : MonoBehaviour 
{
	private float creationTime;
	public float lifeTime = 1.0f;

	void Start () 
	{
		creationTime = Time.timeSinceLevelLoad;
	}

	void Update () 
	{
		if (Time.timeSinceLevelLoad >= creationTime + lifeTime) 
			Destroy (gameObject);
	}
}
