using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Carries the seed counts across scene loads, kept as one instance beside the DataPasser.
/// </summary>
public class SeedPasser : MonoBehaviour {

	public static SeedPasser instance;

	public Dictionary<PlantType, int> seedCount;

	void Awake()
	{
		// Keeps one SeedPasser across scene loads; extra copies destroy themselves.
		if (FindObjectsOfType<SeedPasser> ().Length > 1) {
			Destroy (gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad (gameObject);
		}
	}
}
