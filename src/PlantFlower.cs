/*
 * Drives a plant's flower animator through a "Flower" growth clip and a "Die" stage that marks it
 * mature. SetUp restores or resets the flower on load and decides timeToWilt from when it matured.
 * Plant calls flowerUpdate each planted frame. On reaching Die it records the maturity time. It
 * then either holds the pose at the plant's death fraction or plays the wilt at normal speed.
 */
using UnityEngine;
using System;

public class PlantFlower : MonoBehaviour {

	public Animator flower;
	public float growthPct;

	public PlantType variety;

	AnimatorStateInfo flowerStateInfo_private;
	public AnimatorStateInfo flowerStateInfo
	{
		get { 
			// A struct still at its default value means nothing is cached yet, so the animator is
			// queried on first access.
			if (flowerStateInfo_private.Equals(default(AnimatorStateInfo)))
				flowerStateInfo_private = flower.GetCurrentAnimatorStateInfo (0);
			return flowerStateInfo_private;
		}
		set {
			flowerStateInfo_private = value;
		}
	}
	public bool matureFlower = false;

	public DateTime timeFlowerReachedMaturity = DateTime.MinValue;
	public bool timeToWilt { get; private set; }

	public void FlowerPlayback(float fSpeed)
	{
		if (matureFlower) {
			flower.Play ("Die", 0, 0f);
		} else {
			flower.speed = fSpeed;
		}
	}

	public void SetUp(float fSpeed, bool firstTimeSetup = false)
	{
		if (fSpeed > 0) {

			if (matureFlower) {
				flower.Play ("Die", 0, 0);
			} else {
				flower.Play ("Flower", 0, growthPct);
				flower.speed = fSpeed;
			}

			// Wilting is off once maturity is more than six days old, which includes the MinValue
			// default, and on otherwise.
			if (timeFlowerReachedMaturity.AddDays (6) < DateTime.Now) {
				timeToWilt = false;
			} else {
				timeToWilt = true;
				Debug.Log ("Wilt is true, DateTime: " + timeFlowerReachedMaturity + "Variety " + variety);
			}
		} else {
			flower.Play ("Flower", 0, 0);
			flower.speed = 0;
		}
	}

	void getAchievement()
	{
	}

	public void flowerUpdate(float fSpeed, float deathPct)
	{
		flowerStateInfo = flower.GetCurrentAnimatorStateInfo (0);

		if (flowerStateInfo.IsName ("Die")) {
			// Stamped only on the first Die frame, because the non-wilting branch below then sets
			// matureFlower.
			if(!matureFlower && !timeToWilt)
			{
				timeFlowerReachedMaturity = DateTime.Now;
			}

			if (timeToWilt) {
				flower.speed = 1;
				if (flowerStateInfo.normalizedTime > 0.95) {
					flower.Play ("Die", 0, flowerStateInfo.normalizedTime);
				}
			}
			else
			{
				matureFlower = true;

				flower.Play ("Die", 0, deathPct);
				flower.speed = 0;
			}
		}
		else
		{
			flower.speed = fSpeed;
		}
	}
}
