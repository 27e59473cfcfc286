/*
 * Tints the skybox and sets two global shader colours by blending between the keyframes in
 * timeSettings for the current hour. Each Update either reads the hour from the system clock or
 * keeps the value last given to setTimeOfDay, which turns the clock off until useSystemClock is
 * set again. Keyframes are expected in rising timeOfDay order.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TimeSetting
{
	[Range (0, 24)]
	public float timeOfDay;
	[Range (0, 1.25f)]
	public float atmosphereThickness;
	public Color background;
	public Color sun;
	public Color ambientLight;
	public Color reflectedLight;
	public Color[] backgroundColors;
	[Range (0, 2)]
	public float sunStrength;
	[Range (0, 2)]
	public float reflectedLightStrength;
}

[ExecuteInEditMode]
public class DayManager : MonoBehaviour {

	public Material skybox;

	[Range (0, 24)]
	public float timeOfDay;

	public TimeSetting[] timeSettings;

	public bool useSystemClock = true;
	
	private int next;
	private int prev;


	public void setTimeOfDay(DateTime newTimeOfDay)
	{
		setTimeOfDay((float) newTimeOfDay.TimeOfDay.TotalHours);
	}

	public void setTimeOfDay(float newTimeOfDay)
	{
		if (useSystemClock)
			useSystemClock = false;
		timeOfDay = newTimeOfDay;
	}

	void Update () 
	{
		if (useSystemClock)
		{
			timeOfDay = (float) DateTime.Now.TimeOfDay.TotalHours;
		}
		next = 0;
		// Finds the first keyframe later than the current hour; past the last one it wraps to
		// index 0.
		while (next < timeSettings.Length && timeOfDay > timeSettings[next].timeOfDay)
			next++;
		if (next > timeSettings.Length - 1)
			next = 0;
		prev = next - 1;
		float changeInTime = 0;
		float modTimeOfDay = 0;
		// Wrapping past midnight: with keyframes at 6 and 18, hour 22 gives (22-18)/(6+24-18) =
		// 0.33 and hour 3 gives (3+24-18)/12 = 0.75.
		if (prev < 0)
		{
			prev = timeSettings.Length - 1;
			if (timeOfDay < 12)
				modTimeOfDay = 24;
			changeInTime = 24;
		}

		Shader.SetGlobalColor ("_GlobalBotBlend", Color.Lerp(timeSettings[prev].reflectedLight, timeSettings[next].reflectedLight, (timeOfDay + modTimeOfDay - timeSettings[prev].timeOfDay) / (timeSettings[next].timeOfDay + changeInTime - timeSettings[prev].timeOfDay)));
		Shader.SetGlobalColor ("_GlobalTopBlend", Color.Lerp(timeSettings[prev].sun, timeSettings[next].sun, (timeOfDay + modTimeOfDay - timeSettings[prev].timeOfDay) / (timeSettings[next].timeOfDay + changeInTime - timeSettings[prev].timeOfDay)));

		skybox.SetColor ("_Tint", Color.Lerp(timeSettings[prev].background, timeSettings[next].background, (timeOfDay + modTimeOfDay - timeSettings[prev].timeOfDay) / (timeSettings[next].timeOfDay + changeInTime - timeSettings[prev].timeOfDay)));
	}
}
