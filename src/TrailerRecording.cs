using UnityEngine;

public class TrailerRecording : MonoBehaviour {
    Playback p;
	// Use this for initialization
	void Start () {
        p = GetComponent<Playback>();
	}
	
	// Update is called once per frame
	void Update () {
        // P turns off the system clock and moves playback time forward 8 to 30 hours, then replays
        // the plant animations for that gap.
        if (Input.GetKeyDown(KeyCode.P))
        {
            DayManager dayMan = FindObjectOfType<DayManager>();
            dayMan.useSystemClock = false;
            // The replayed hours are made up, so playback must not take the real clock's time.
            p.useRealTime = false;
            // The current time is saved as the last-played time before advancing, so the gap is
            // exactly the random amount.
            p.setLastPlayedTime(p.now);
            p.now = p.now.AddHours(Random.Range(8f, 30f));
            p.PlaybackPlantAnims();
        }
	}
}
