/*
 * Replays the time since the last session: over duration seconds it sweeps the day cycle from
 * lastPlayedTime to now, fast-forwards the plants under the plant parent, and randomly spawns
 * grass in proportion to the hours away. When the window ends, Update resets plant animation
 * speeds, schedules a save, shows the menu and returns the day cycle to the system clock.
 * playbackStartedTime is Infinity when idle.
 */
using System;
using UnityEngine;

public class Playback : MonoBehaviour
{
	public Canvas menu;
	public DataManager dataManager;
	public DayManager dayManager;
	
	public DateTime lastPlayedTime;
	public DateTime now;
	public GrassManager grassManager;

	public float playbackStartedTime = Mathf.Infinity;

	public float duration = 3f;
	public bool useRealTime = true;

	private GameObject plantParent;

	private float timeDiffInHours;
	private float grassSpawnChancePerFixedUpdate;
	
	void Awake() 
	{
		playbackStartedTime = Mathf.Infinity;
		plantParent = dataManager.plantParent;
		now = DateTime.Now;
	}

    void OnEnable()
    {
		if (useRealTime)
			now = DateTime.Now;
    }

    public void setLastPlayedTime(DateTime dt)
	{
		lastPlayedTime = dt;
		if (dt > now)
			lastPlayedTime = now;
		dayManager.setTimeOfDay(dt);

		if ((DateTime.Now - lastPlayedTime).TotalHours < 6)
		{
			PlaybackPlantAnims();
			// Under six hours away the window is placed in the past, so the next Update ends
			// playback at once after the plants have been started.
			playbackStartedTime = -50;
		}
      }

	public void PlaybackPlantAnims () 
	{
		if (useRealTime)
			now = DateTime.Now;
		Time.timeScale = 1;
		float diff = (float) (now - lastPlayedTime).TotalSeconds;
		timeDiffInHours = diff / 3600;
		// Chance per fixed step: 9 hours away gives 9/3 × 0.0133 = 0.04.
		grassSpawnChancePerFixedUpdate = ((timeDiffInHours / 3) * 0.013333334f);
		float orderOfMagnitudeDifference = diff / duration; 
		
		// Plants are fast-forwarded only when more than duration seconds have passed; otherwise
		// playback is not started here.
		if (orderOfMagnitudeDifference > 1)
		{
			playbackStartedTime = Time.time;
			Plant[] plants = plantParent.GetComponentsInChildren<Plant>();
			for (int i = 0; i < plants.Length; i++)
			{
				plants[i].startPlayback(diff, duration);
			}
		}
		
		Canvas c = GetComponentInParent<Canvas>();
        if (c != null)
            c.enabled = false;
	}	

	void FixedUpdate()
	{
		if (Time.time < playbackStartedTime + duration && playbackStartedTime < Mathf.Infinity)
			if (UnityEngine.Random.Range(0f, 1f) < grassSpawnChancePerFixedUpdate )
				grassManager.makeGrass(true);
	}
	
	void Update () 
	{
		if (useRealTime)
			now = DateTime.Now;
		if (Time.time >= playbackStartedTime + duration)
		{
			Plant[] plants = plantParent.GetComponentsInChildren<Plant>();
			for (int i = 0; i < plants.Length; i++)
			{
				plants[i].animator.speed = Plant.ANIMATOR_SPEED * UnityEngine.Random.Range(0.75f, 1.25f);
				if (plants[i].plantFlower != null && plants[i].plantFlower.gameObject.activeSelf)
					plants[i].plantFlower.flower.speed = plants[i].animator.speed;
			}
			playbackStartedTime = Mathf.Infinity;
			dataManager.saveLater (0.5f);
			menu.gameObject.SetActive(true);
			dataManager.GetComponent<UIManager>().captureTime ();
			if (useRealTime)
				dayManager.useSystemClock = true;
		}
		else if (playbackStartedTime < Mathf.Infinity)
		{
			float evolvingTime = (Time.time - playbackStartedTime) / duration;
			// Maps progress 0 to 1 onto the real gap, e.g. halfway through a 10 hour absence shows
			// 5 hours after lastPlayedTime.
			DateTime lookbackTime = lastPlayedTime + TimeSpan.FromTicks((long) (evolvingTime * (now - lastPlayedTime).Ticks));
			dayManager.setTimeOfDay(lookbackTime);
		}
	}
}
