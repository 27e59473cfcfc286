/*
 * Holds selections and flow state that must outlive scene loads. Any instance that wakes while
 * another exists destroys itself. Other scripts set `process` so the next scene knows which flow
 * (repot, environment, restart) is running. The original fields keep values to put back when the
 * player backs out of a selection screen.
 */
using UnityEngine;

public class DataPasser : MonoBehaviour {

	public enum Process
	{
		START, IDLE,
		REPOT, ENVIROMENT, RESTART
	};

	public int EnviromentNumber;
	public int PotSelection;
	public int PlantSelection;
	public string PotName = string.Empty;

	public int originalPotSelection;
	public int originalEnviromentNumber;
	public string originalPotName;

	public bool hasCatKey;
	public bool hasAptKey;
	public bool hasGroveKey;

	public System.DateTime lastFreeSeedling;

	public Process process;

	void Awake()
	{
		// Destroy is deferred to the end of the frame, so the instance that already persists stays
		// in place and this newcomer is removed.
		if (FindObjectsOfType<DataPasser> ().Length > 1) {
			Destroy (gameObject);
		} else {
			DontDestroyOnLoad (gameObject);
			process = Process.IDLE;
		}
	}

	public void beginRepotProcess()
	{
		process = Process.REPOT;
	}

	public void beginEnviromentProcess()
	{
		process = Process.ENVIROMENT;
	}

	public void goBackFromNameSelect()
	{
		PotName = originalPotName;
	}

	/// <summary>
	/// Restores pot and environment from the saved originals and returns to IDLE, so those
	/// originals must be filled in before pot selection starts.
	/// </summary>
	public void goBackFromPotSelect()
	{
		PotSelection = originalPotSelection;
		EnviromentNumber = originalEnviromentNumber;
		process = Process.IDLE;
	}
}
