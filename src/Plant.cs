/*
 * Simulates a potted plant. It picks or restores a model and color variant and drops in from above
 * on first placement. It then grows through an animator whose speed combines a per-plant random
 * factor, a playback catch-up factor and a water-based curve. While planted, water drains over
 * time. Low water or overwatering drives a "_PctDead" shader value and scrubs a "Die" animation,
 * and the plant is marked dead at 0 or at 98 and above. Ghost and UnGhost swap renderer materials
 * for a preview material and back, and setColor reapplies ghosting after recoloring.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Plant : MonoBehaviour {

	private const float MAX_RADIAL_POS = 3.25f;
	private const float SPRITZ_VAL = 25f;

	private const float D_LERP_RATE = 0.01f;

	/// <summary>
	/// Water thresholds. Water is clamped to no less than 0, and OVERWATERED and WATERLOGGED bound
	/// the range used to pose the Die animation.
	/// </summary>
	public const float WATERLOGGED = 85f;
	public const float OVERWATERED = 70f;
	public const float SATED = 35f;
	public const float THIRSTY = 15f;
	public const float PARCHED = 0f;

	/// <summary>
	/// Base animator speed, multiplied by the random factor, playback modifier and thirst curve
	/// wherever growth speed is set.
	/// </summary>
	public const float ANIMATOR_SPEED = 0.000005f * 2.5f;
	public const float TIME_TO_DIE = 0.01f;

	GrassManager grassManager;
	private float unSungAnimSpeedRandomizer;

	public Color DEAD_COLOR = new Color ((100 / 255f), (80 / 255f), (60 / 255f));
	public Color DEAD_EMISSIVE = new Color (1, 1, 1, (.25f));

	public Sprite uiSprite;


	public bool firstStart = true;
	public float water = 10f;

	public float scaleMin = 0.8f;
	public float scaleMax = 1.2f;
	public string personalName = string.Empty;

	private Vector3 speed;
	private Vector3 accel;

	public System.DateTime lastParched = System.DateTime.Now;

	private enum State {FLOATING, FALLING, PLANTED};
	private State state;

	/// <summary>
	/// Lower scale bound raised a tenth of the way toward scaleMax: with the defaults, 0.8 + 0.4/10
	/// = 0.84.
	/// </summary>
	public float scaleMin_platformDependant
	{
		get { 
			return scaleMin + (scaleMax - scaleMin)/10f;
		}
	}

	private float animSpeedRandomizer = 1;
	private float playbackSpeedMod = 1;
	/// <summary>
	/// PositiveInfinity means no playback is running, and FixedUpdate restores it when a playback
	/// window ends.
	/// </summary>
	private float playbackStartedTime = float.PositiveInfinity;
	private float playbackDuration = 3f;
	public bool trailing;

	public Animator animator;
	public PlantFlower plantFlower;

	public float averageRadius;

	public float THIRST_RATE;

	public string scientificName;

	public PlantType variety;

	public bool hasMatured;
	public bool isDead;

	private float death_colorLerpPct = 0;
	private float death_animLerp = 0;

	private float pctDead = 0;

	/// <summary>
	/// Fills the renderer cache from the children on first use. checkRendererCache, setColor and
	/// setup replace it when the renderers change.
	/// </summary>
	private SkinnedMeshRenderer[] skinnedMeshRenderers
	{
		get{ 
			if (_rendCache == null) {
				_rendCache = GetComponentsInChildren<SkinnedMeshRenderer> ();
			}
			return _rendCache;
		}
		set {
			_rendCache = value;
		}
	}
	private SkinnedMeshRenderer[] _rendCache;

	public ColorOption[] _colorOptions;
	public ModelOption[] _modelOptions;

	public int colorOpt = 0;
	public int modelOpt = 0;

	public Material[] _unghostedMats;
	public Material[] _ghostedMats;

	private bool ghosted = false;

	public bool isGhosted()
	{
		return ghosted;
	}

	/// <summary>
	/// Replaces every material slot of each child renderer with ghostMat and records the prior
	/// materials in _unghostedMats. Calls made while already ghosted do nothing.
	/// </summary>
	public void Ghost(Material ghostMat)
	{
		if (!ghosted) {
			checkRendererCache ();
			for (int r = 0; r < skinnedMeshRenderers.Length; r++) {
				var curRend = skinnedMeshRenderers [r];
				if (curRend.gameObject != null) {
					_unghostedMats = curRend.materials;
					_ghostedMats = new Material[curRend.materials.Length];

					for (int i = 0; i < _ghostedMats.Length; i++) {
						_ghostedMats [i] = ghostMat;
					}
					curRend.materials = _ghostedMats; //each renderer may have its own list so make sure all of em are go
				}
			}
			ghosted = true;
		}
	}
	/// <summary>
	/// When ghosted, puts _unghostedMats back on each renderer. When not ghosted, it instead
	/// records the current materials so a later Ghost and UnGhost pair has them.
	/// </summary>
	public void UnGhost()
	{
		checkRendererCache ();
		for (int r = 0; r < skinnedMeshRenderers.Length; r++) {
			var curRend = skinnedMeshRenderers[r];
			if (curRend.gameObject != null) {
				if (ghosted) {
					curRend.materials = _unghostedMats; //each renderer may have its own list so make sure all of em are go
				} else {
					_unghostedMats = curRend.materials;
				}
			}
		}
		ghosted = false;
	}

	/// <summary>
	/// A destroyed renderer compares equal to null in Unity, so any missing entry triggers a full
	/// re-query of the children.
	/// </summary>
	private void checkRendererCache()
	{
		for (int r = 0; r < skinnedMeshRenderers.Length; r++) {
			if (skinnedMeshRenderers [r] == null) {
				skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer> ();
				break;
			}
		}
	}

	public void isBeingSungTo()
	{
		animSpeedRandomizer = 1.5f;
		// Multiplying by 1 + 0.0001·deltaTime on each call grows the scale by roughly 0.01% per
		// second of singing.
		transform.localScale *= 1 + 0.0001f * Time.deltaTime;
	}

	public void singingHasStopped()
	{
		animSpeedRandomizer = unSungAnimSpeedRandomizer;
	}

	/// <summary>
	/// Compresses elapsed real time into a short window. For example, 3600 s over 3 s gives
	/// playbackSpeedMod 1200 until FixedUpdate ends the window. A matured plant freezes its main
	/// animator and speeds only an active flower.
	/// </summary>
	public void startPlayback(float timeDiffInSeconds, float duration)
	{
		playbackSpeedMod = timeDiffInSeconds / duration;

		playbackStartedTime = Time.time;
		playbackDuration = duration;

		if (!hasMatured) {
			animator.speed = ANIMATOR_SPEED * animSpeedRandomizer * playbackSpeedMod * thirst_GrowthMod ();
		}
		else
		{
			animator.speed = 0;
			if (plantFlower != null && plantFlower.gameObject.activeSelf) {
				plantFlower.FlowerPlayback (ANIMATOR_SPEED * animSpeedRandomizer * playbackSpeedMod * thirst_GrowthMod ());
			}
		}
	}

	void FixedUpdate()
	{
		// Ends playback once duration has passed. When idle, infinity plus the duration stays
		// infinite, so this branch does not fire.
		if ((Time.time) >= (playbackStartedTime + playbackDuration)) {
			playbackSpeedMod = 1f;
			playbackStartedTime = float.PositiveInfinity;
		}
		else if(playbackStartedTime < float.PositiveInfinity)
		{
		}
	}

	float thirst_GrowthMod()
	{
		// Curve over water: at water 1 the value is 0, and at water 21 it is (1 − cos 1)/1.8 ≈
		// 0.255.
		float mod = (-Mathf.Cos((this.water - 1)/20f) + 1)/1.8f;

		if (mod < 0) {
			return 0;
		}

		if (isDead) {
			return 0;
		}


		return mod;
	}

	void Awake()
	{
		// Random growth factor in [0.4, 1.3]. It is saved so singingHasStopped can restore it
		// after singing sets 1.5.
		animSpeedRandomizer = Random.Range (0.4f, 1.3f);
		unSungAnimSpeedRandomizer = animSpeedRandomizer;
	}

	public void matured()
	{
		hasMatured = true;
	}

	void Start () {
		// The THIRST_RATE set in the inspector is jittered by up to ±20% once per instance.
		THIRST_RATE = THIRST_RATE * Random.Range (.8f, 1.2f);

		grassManager = FindObjectOfType<GrassManager> ();
	}

	/*
	 * I Had to split this up because Instantiated Plants were not being shaded correctly if
	 * the material change happened at the same time
	 */
	public void setModel(bool andColor = true)
	{
		// Swaps the model only for a non-default option (modelOpt > 0). The new model copies the
		// old model's local transform and adopts the flower, and then the old model is destroyed.
		if (_modelOptions != null && _modelOptions.Length > 1 && modelOpt > 0) {

			var oldModel = animator.transform;

			var newModel = Instantiate (_modelOptions [modelOpt].meshData);
			newModel.parent = oldModel.parent;
			newModel.localPosition = oldModel.localPosition;
			newModel.localScale = oldModel.localScale;
			newModel.localRotation = oldModel.localRotation;
			newModel.GetComponent<Animator> ().runtimeAnimatorController = _modelOptions [modelOpt].animator;

			if (plantFlower != null) {
				plantFlower.transform.parent = newModel;
			}

			Destroy (oldModel.gameObject);

			animator = newModel.GetComponent<Animator> ();
		}

		if (andColor) {
			// Color is applied a frame later through the coroutine, keeping it separate from the
			// model swap.
			StartCoroutine (setColorNextFrame ());
		}
			
		for (int r = 0; r < skinnedMeshRenderers.Length; r++) {
			var curRend = skinnedMeshRenderers[r];
			curRend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
			curRend.receiveShadows = false;
			curRend.updateWhenOffscreen = true;
		}
	}

	IEnumerator setColorNextFrame()
	{
		yield return null;
		setColor ();
	}

	void setColor()
	{
		// Keeps the ghost material so the preview look returns after new color materials replace
		// the originals.
		bool wasGhosted = ghosted;
		Material ghostMat = null;
		if (wasGhosted) {
			ghostMat = _ghostedMats [0];
		}

		UnGhost ();

		skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer> ();
		for (int r = 0; r < skinnedMeshRenderers.Length; r++) {
			var curRend = skinnedMeshRenderers[r];
			if (curRend.gameObject != null) {
				// Every renderer gets the same material array from the chosen color option, and
				// that array becomes the new unghosted set.
				curRend.materials = _colorOptions [colorOpt]._materials;
				_unghostedMats = curRend.materials;
			}
		}

		if (wasGhosted && ghostMat != null) {
			Ghost (ghostMat);
		}
	}

	/// <summary>
	/// With fs true this is a new plant: it picks a random model and color, is lifted 15 units,
	/// freezes Grow at its first frame and starts falling. With fs false a saved plant is restored:
	/// it is colored, planted, given a death fraction derived from water and registered with
	/// GrassManager.
	/// </summary>
	public void setup(bool fs)
	{
		firstStart = fs;

		if (firstStart) {

			// The integer overload of Random.Range excludes its maximum, so the index stays inside
			// the options array.
			modelOpt = UnityEngine.Random.Range (0, _modelOptions.Length);
			setModel ();

			colorOpt = Random.Range (0, _colorOptions.Length);
			setColor ();

			if (ghosted) {
				UnGhost ();
			}

			state = State.FLOATING;
			// Starts the new plant 15 units above its spot, to fall in.
			transform.localPosition = transform.localPosition + new Vector3 (0, 15, 0);

			animator.Play ("Grow", 0, 0);
			animator.speed = 0;
			accel = new Vector3 (0, -10, 0);
			speed = new Vector3 (0, -5, 0);
		} else {

			setColor ();

			animator.speed = ANIMATOR_SPEED * animSpeedRandomizer * thirst_GrowthMod();
			state = State.PLANTED;

			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo (0);

			pctDead = 0;
			if (water < 40f) {
				// Below 40 water the death fraction rises linearly to 1 at 0; for example, water
				// 30 gives 0.25.
				pctDead = (40f - water) / 40f;
			}

			death_colorLerpPct = death_animLerp = pctDead;

			if (water > Plant.OVERWATERED) {
				// Above OVERWATERED the Die pose follows overwatering instead: water 77.5 gives
				// (77.5 − 70)/15 = 0.5.
				death_animLerp = (water - Plant.OVERWATERED) / (Plant.WATERLOGGED - Plant.OVERWATERED);
			}

			if (grassManager == null) {
				grassManager = FindObjectOfType<GrassManager> ();
			}
			if (grassManager != null) {
				grassManager.addPlant (this);
			}
		}

		if (plantFlower != null) {
			// The flower shows once the plant has matured and the flower already has progress or
			// is mature. Failing that, it has a 1-in-10 chance when the plant hasn't been parched
			// for 14 days and any earlier flower matured over 14 days ago. In both branches the
			// renderer cache is rebuilt because the flower's active state changes.
			if (hasMatured && (plantFlower.growthPct > 0 || plantFlower.matureFlower ||
				(lastParched < System.DateTime.Now.AddDays(-14) && 
					plantFlower.timeFlowerReachedMaturity.AddDays(14) < System.DateTime.Now &&
					UnityEngine.Random.Range (0, 10) >= 9))) {
				
				plantFlower.gameObject.SetActive (true);
				plantFlower.SetUp (ANIMATOR_SPEED * animSpeedRandomizer * thirst_GrowthMod());
				skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer> ();
			} else {
				plantFlower.SetUp (0);
				plantFlower.gameObject.SetActive (false);
				skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer> ();
			}
		}
	}

	public void OnDestroy()
	{
		if (grassManager != null) {
			grassManager.removePlant (this);
		}
	}
		
	/// <summary>
	/// Adds 25 water unless dead, then caps the result. For example, 80 becomes 105 and is capped
	/// to 95, while 95 becomes 120, which is over 115, and is set to 100. The save happens either
	/// way.
	/// </summary>
	public void spritz()
	{
		if (!isDead) {
			water = water + SPRITZ_VAL;
			if(water > 115f){
				water = 100;
			}
			else if (water > 95f){
				water = 95f;
			}
		}
		FindObjectOfType<DataManager> ().Save ();
	}

	/// <summary>
	/// Turns its own collider off so the overlap test ignores it. It then picks a random scale, a
	/// random yaw, and a point along a random horizontal direction at averageRadius ±1/3. That
	/// distance is capped so the scaled collider stays within MAX_RADIAL_POS.
	/// </summary>
	public bool findAGoodPlaceToGrow()
	{
		SphereCollider coll = gameObject.GetComponent<SphereCollider> ();
		coll.enabled = false;

		float newScale = Random.Range (scaleMin_platformDependant, scaleMax);
		transform.localScale = new Vector3 (newScale, newScale, newScale);
		transform.localRotation = Quaternion.AngleAxis (Random.Range (0f, 360f), Vector3.up);

		Ray r = new Ray (new Vector3 (0, 0, 0), new Vector3(Random.Range (-1f, 1f), 0f, Random.Range (-1f, 1f)));
		transform.localPosition = r.GetPoint (Mathf.Min(Mathf.Abs(averageRadius + Random.Range(-(averageRadius/3), averageRadius/3)), (MAX_RADIAL_POS - (coll.radius * transform.localScale.x))));

		const float div = 5f;
		const float deg = 135f;

		float curDeg = 0;

		// Rotates around the parent in 5° steps while a vertical capsule spanning ±25 units
		// overlaps anything. After 135° (27 steps) it gives up, destroys itself and returns false.
		while (curDeg < (deg) && Physics.CheckCapsule(transform.position + (Vector3.up)*25, transform.position + (Vector3.down)*25, coll.radius))
		{
			transform.RotateAround (transform.parent.position, Vector3.up, div);
			curDeg += div;
		}

		if (curDeg >= (deg)) {
			Destroy (gameObject);
			return false;
		}

		coll.enabled = true;
		return true;
	}

	public bool isPlanted()
	{
		return state == State.PLANTED;
	}

	public void fallUntilPlanted()
	{
		if(state == State.FLOATING)
		{
			state = State.FALLING;
		}

		// Each pass reuses the current frame's deltaTime, so the whole drop is simulated in equal
		// steps within one frame.
		while (state == State.FALLING) {
			Update ();
		}

		if (transform.localPosition.y < 0.0f) {
			transform.localPosition = new Vector3 (transform.localPosition.x, 0.0f, transform.localPosition.z);
		}
	}

	void Update () {

		if (ghosted) {
			return;
		}

		switch (state) {
		// FLOATING switches straight to FALLING and reruns Update, so the first fall step happens
		// in this frame.
		case State.FLOATING:
			state = State.FALLING;
			Update ();
			break;
		case State.FALLING:
			// Euler step starting at a speed of −5 with −10 units/s² of acceleration.
			transform.localPosition += speed*Time.deltaTime;
			speed += accel * Time.deltaTime;

			// On dropping below y = 0 the plant is snapped to the ground, starts growing, saves,
			// and registers with GrassManager.
			if (transform.localPosition.y < 0.0f) {
				transform.localPosition = new Vector3 (transform.localPosition.x, 0.0f, transform.localPosition.z);

				animator.speed = ANIMATOR_SPEED * animSpeedRandomizer * thirst_GrowthMod();

				state = State.PLANTED;

				if (transform.localPosition.y < 0.0f) {
					transform.localPosition = new Vector3 (transform.localPosition.x, 0.0f, transform.localPosition.z);
				}

				FindObjectOfType<DataManager> ().Save ();

				if(grassManager == null){
					grassManager = FindObjectOfType<GrassManager> ();
				}
				if (grassManager != null) {
					grassManager.addPlant (this);
				}
			}
			break;
		case State.PLANTED:
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo (0);
			float time = stateInfo.normalizedTime;

			if (stateInfo.IsName ("Grow")) {
				animator.speed = ANIMATOR_SPEED * animSpeedRandomizer * playbackSpeedMod * thirst_GrowthMod();
				// At the end of Grow the plant matures. Die starts at 0 and the animator is
				// frozen, because Die is scrubbed by hand below.
				if (time > 0.9999f) {
					death_animLerp = 0;
					animator.Play ("Die", 0, 0);
					matured ();
					animator.speed = 0;
				}
			}

			if (water > 0) {
				// THIRST_RATE is water lost per hour. For example, with rate 10, a curve value of
				// 1 and no playback, one minute removes 10·60/3600 ≈ 0.17.
				water = water - (THIRST_RATE)*(Time.deltaTime/3600f)*playbackSpeedMod*thirst_GrowthMod();
			}
			if (water < THIRSTY) {
				// Records the latest moment water was below THIRSTY, which setup uses to decide
				// whether the flower regrows.
				lastParched = System.DateTime.Now;
			}

			if (water < Plant.PARCHED) {
				water = Plant.PARCHED;
			}

			pctDead = 0;
			if (water < 40f) {
				pctDead = (40f - water) / 40f;
			}

			if (isDead) {
				pctDead = 1;
			}

			// Eases 1% per frame toward (3p − p³)/2. For example, p = 0.5 targets 0.6875.
			death_colorLerpPct = Mathf.Lerp (death_colorLerpPct, (((3*pctDead - Mathf.Pow(pctDead, 3))/2)), 0.01f);

			checkRendererCache ();
			for (int rend = 0; rend < skinnedMeshRenderers.Length; rend++) {
				for (int mat = 0; mat < skinnedMeshRenderers [rend].materials.Length; mat++) {
					// In Unity, .materials returns this renderer's own instances, so each plant
					// sets its own _PctDead.
					skinnedMeshRenderers [rend].materials [mat].SetFloat ("_PctDead", death_colorLerpPct);
				}
			}

			if (stateInfo.IsName ("Die")) {
				if (water > Plant.OVERWATERED) {
					// Overwatering sets the Die pose: water 85 targets ((85 − 70)/30)² = 0.25,
					// approached at 1% per frame.
					death_animLerp = Mathf.Lerp (death_animLerp, Mathf.Pow ((water - Plant.OVERWATERED)/30f , 2), 0.01f);
				} else {
					death_animLerp = Mathf.Lerp (death_animLerp, Mathf.Pow (pctDead, 2), 0.01f);
				}

				// With an active flower and any water, or when waterlogged, the flower handles its
				// own wilting. Otherwise the plant's Die clip is posed at death_animLerp.
				if (plantFlower != null && (plantFlower.gameObject.activeSelf && water > 0 || water >= Plant.WATERLOGGED)) {
					plantFlower.flowerUpdate (ANIMATOR_SPEED * animSpeedRandomizer * playbackSpeedMod * thirst_GrowthMod(), death_animLerp);
				} else {
					animator.Play ("Die", 0, death_animLerp);
				}
				animator.speed = 0;
			} else {
				death_animLerp = 0;
			}

			// Once set, death stays: pctDead is then forced to 1 and thirst_GrowthMod returns 0.
			if (water <= 0 || water >= 98f) {
				isDead = true;
			}

			break;
		}
	}
}

[System.Serializable]
public class ColorOption{
	public Material[] _materials;
}

[System.Serializable]
public class ModelOption{
	public RuntimeAnimatorController animator;
	public Transform meshData;
}
