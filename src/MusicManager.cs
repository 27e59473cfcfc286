/*
 * Keeps one persistent music player across scene loads and plays random clips. It picks from
 * _groveClips while scene fog is on and from _clips otherwise. Awake disables the component and
 * schedules setup 0.1 s later, which enables it again and starts a track. Update then waits
 * timeBetweenSongs after a track stops before starting another. startMusicChange fades out,
 * switches track and fades back in, but only while fog is on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{

	public AudioClip[] _clips;
	public AudioClip[] _groveClips;

	public AudioSource source;
	public bool cycleMusic = true;
	public float timeBetweenSongs = 7F;

	public int trackNumber;
	public float musicFadeRate;

	Coroutine coRoutine;

	void Awake ()
	{
		enabled = false;

		// A second instance destroys its own object, so the one already carried over keeps
		// playing.
		if (FindObjectsOfType<MusicManager> ().Length > 1)
		{
			Destroy (gameObject); //we don't want instances of menu music to play in every level
		}
		else
		{
			DontDestroyOnLoad (gameObject);
		}

		Invoke("setup", 0.1f);

	}

	public void stopMusicChange ()
	{
		if (coRoutine != null)
		{
			StopCoroutine(coRoutine);
		}
	}
	public void startMusicChange()
	{
		coRoutine = StartCoroutine (musicChange ());

	}

	IEnumerator musicChange ()
	{
		
		if (RenderSettings.fog) //If we switch from main scene to Grove
		{
			// The volume drops by musicFadeRate every 0.25 s. With a rate of 0.1 the fade takes
			// ten steps, about 2.5 s.
			while (source.volume > 0)
			{
				source.volume -= musicFadeRate;
				yield return new WaitForSeconds (0.25f);
			}

			PlayNextSong ();


			while (source.volume <1)
			{
				source.volume += musicFadeRate;
				yield return new WaitForSeconds (0.25f);
			}
		
		}
	}

	public void setup()
	{
		enabled = true;


		PlayNextSong ();
	}

	public void PlayNextSong()
	{
		if (RenderSettings.fog)
		{
			// Random.Range with integers excludes the upper bound, so the index always lies inside
			// the array.
			trackNumber = UnityEngine.Random.Range(0, _groveClips.Length);
			source.clip = _groveClips[trackNumber];
			source.Play();
		}
		else
		{
			trackNumber = UnityEngine.Random.Range(0, _clips.Length);
			source.clip = _clips[trackNumber];
			source.Play();
		
		}

	}

	void Update()
	{
		if (cycleMusic)
		{
			if (!source.isPlaying)
			{
				timeCount += Time.deltaTime;
				if (timeCount > timeBetweenSongs)
				{
					timeCount = 0;
					PlayNextSong();
				}

			}
		}
	}
	private float timeCount = 0.0f;
}
