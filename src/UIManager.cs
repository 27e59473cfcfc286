/*
 * Runs the main scene's on-screen controls: a State value decides which buttons show, and Update
 * animates the slide-out menu to match it. Selector callbacks fill the plant name and status
 * labels. The lift button hands a plant or the snail to PlantMover or CutieMover and drives a
 * two-step deletion. Photo mode writes screenshots as PNGs under persistentDataPath/Pictures, and
 * album mode loads them once, sorts them by creation time, then browses, deletes and shares them.
 * state, selectedPlant, photoAlbum, pictureIndex and pictureCount are shared across these paths,
 * and resizeMenu must run before the menu targets in Update mean anything.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;


public class UIManager : MonoBehaviour {

	public ReplenishUI replenisher;
	public Selector selector;
	public RenameKeyBoard renameKeyBoard;
	public Canvas mainCanvas;
	public Canvas singingCanvas;
    public CameraViewSetter cameraViewSetter;
    public DataManager dataManager;
    public GameObject confirmDelete, returnFromVacation;
    public GameObject albumGroup;
    /// <summary>
    /// Cache for spritzImage, filled on first read from the spritz button's first child, so that
    /// button needs at least one child before the getter is used.
    /// </summary>
    private Image _spritzImage;
    public Image spritzImage 
    {
        get
        {
            if (_spritzImage == null)
            {
                _spritzImage = spritz.transform.GetChild(0).GetComponent<Image>();
            }

            return _spritzImage;
        }
    }

    public Button lift, mute, replenishButton, photo, menu, back, album, capture, trash, shareButton, spritz, nursery;
	public Text plantName, plantStatus, noPictures, potName;
    public Text deleteConfirmationDescription, albumCountInfo;
    public Image buttonPanel, empty, menuBackground, banner, menuButtonImage, shimmeringReplenish, shimmeringMenu;
    public RawImage picturesTaken;
    public AudioSource newPlantSound;
    public Transform spritzGraphic;
    private float timeAtFullBrightness;
    /// <summary>
    /// Shown in the delete confirmation for dead plants; livePlantDescription holds the label's
    /// authored text, taken in Start, so the two can be swapped back and forth.
    /// </summary>
    private string deadPlantDeleteDescription = "这有助于施肥";
	private string livePlantDescription;
	public float menuSpeed;
	public float fadeSpeed;
    /// <summary>
    /// When true, the shimmering menu hint is hidden on select or menu open and shown again on
    /// deselect or goBack.
    /// </summary>
    public bool newGame;
    public Sprite soundOn, soundOff, soundCycle, throwSPR, liftSPR;
    /// <summary>
    /// Filled only once the album has been opened; after that doCapture and captureHelper append to
    /// it and keep pictureCount in step.
    /// </summary>
    private List<ExtendedTexture2D> photoAlbum = new List<ExtendedTexture2D>();
    private bool albumHasNotBeenOpenedYet = true;
    /// <summary>
    /// Target width and height of the menu icon while the menu is open or closed; Update lerps
    /// between them.
    /// </summary>
    private int menuExpanedSize = 70, menuShrunkSize = 40;
    /// <summary>
    /// X positions the four menu buttons slide to when open, set by resizeMenu from the singing
    /// canvas width.
    /// </summary>
    private float menuButtonX, replenishMenuPoint, photoMenuPoint, nurseryMenuPoint, muteMenuPoint;
    /// <summary>
    /// pictureIndex is the position in photoAlbum being shown; pictureCount is the number of
    /// pictures, or the files on disk once loaded.
    /// </summary>
    private int pictureIndex, pictureCount;
    private float screenSizeX;
    /// <summary>
    /// Set in doCapture and read a frame later by captureHelper, so the file name and the stored
    /// location match.
    /// </summary>
    private string timeRightNow;
    public AudioSource snailFart, trashSound;
    /// <summary>
    /// Set only after gotoNursery has saved; nurseryHelper checks it before loading the nursery
    /// scene.
    /// </summary>
    public bool justSavedForNursery;
    public enum State {NORMAL, PHOTO, REPLENISH, ALBUM, OPEN_MENU};
    public State state { get; private set; }
    /// <summary>
    /// Starts far in the past so the 7-second wait in Update has already passed and the banner
    /// fades straight away until captureTime restarts the wait.
    /// </summary>
    private float timePotNameFades = -1000;
    /// <summary>
    /// Set by selected(); may be a plant or another selectable such as the snail, which liftPlant
    /// and spritzPlant handle separately.
    /// </summary>
    private Transform selectedPlant;
    private MusicManager musicManager;
    private float swipe_StartX, swipe_EndX, swipeSpeed;

	// Use this for initialization
	public void Start () {
		musicManager = FindObjectOfType<MusicManager>();
		livePlantDescription = deleteConfirmationDescription.text;
		state = State.NORMAL;
		StartCoroutine(waitResize());
        if (!newGame)
        {
            shimmeringMenu.gameObject.SetActive(false);
        }
        if(dataManager.savedSoundOff)
        {
            AudioListener.volume = 0;
            mute.GetComponent<Image>().sprite = soundOff;
        }
		
	}

	/// <summary>
	/// Waits one frame so canvas and button RectTransforms have their laid-out sizes before
	/// resizeMenu reads them.
	/// </summary>
	IEnumerator waitResize ()
	{
		yield return null;
		resizeMenu();
	}
	
	/// <summary>
	/// Example: canvas width 800, menu x -40 gives mute -760, replenish -400, photo -400 - (-360/2)
	/// = -220 and nursery -760 + 180 = -580, so the buttons sit 180 apart leftwards from the menu.
	/// </summary>
	public void resizeMenu ()
	{
		menuButtonX = menu.GetComponent<RectTransform>().anchoredPosition.x;
        muteMenuPoint = -singingCanvas.GetComponent<RectTransform>().sizeDelta.x - menuButtonX;
        replenishMenuPoint = -singingCanvas.GetComponent<RectTransform>().sizeDelta.x / 2f;
        photoMenuPoint = replenishMenuPoint - ((replenishMenuPoint - menuButtonX) / 2f);
        nurseryMenuPoint = muteMenuPoint - ((replenishMenuPoint - menuButtonX) / 2f);
	}
    /// <summary>
    /// A real Plant gets spritz() and its labels refreshed; another selection only gets the graphic
    /// and a fixed status written into selector.sStats[0] and the label. The button is disabled and
    /// tinted with the Replenisher's notOkColor until spritzTwice re-enables it.
    /// </summary>
    public void spritzPlant()
    {
        Plant plant = selector.currentSelection.GetComponent<Plant>();
        if (plant != null)
        {
            plant.spritz();
            // StartCoroutine runs up to the first yield at once, so the first graphic appears now
            // and the disable below happens before the coroutine resumes and re-enables.
            StartCoroutine(spritzTwice(plant.transform));
        }
        else if(selectedPlant != null)
        {
            StartCoroutine(spritzTwice(selectedPlant));
            selector.sStats[0] = "湿润";
            plantStatus.text = "湿润";
        }        
        if (selector.isSelectionPlant())
        {
			plantSelected(plant);
        }
        spritz.enabled = false;
        spritzImage.color = replenisher.GetComponent<Replenisher>().notOkColor;
    }
    /// <summary>
    /// Plays two spray graphics 0.33 s apart, then restores the spritz button's state and white
    /// colour.
    /// </summary>
    private IEnumerator spritzTwice(Transform p)
    {
        createSpritzGraphicOnPlant(p);
        yield return new WaitForSeconds(0.33f);
        createSpritzGraphicOnPlant(p);
        spritz.enabled = true;
        spritzImage.color = Color.white;
    }

    /// <summary>
    /// The graphic is placed as a sibling at the plant's local position. Its inner canvas moves
    /// along local z by three times the scaled collider radius (radius 0.5, scale 2 gives z = 3),
    /// or three times the scale without a SphereCollider. It then turns to face the main camera.
    /// </summary>
    private void createSpritzGraphicOnPlant(Transform p)
    {
        Transform t = Instantiate(spritzGraphic);
        t.parent = p.parent;
        t.localPosition = p.localPosition;

        RectTransform rt = t.GetComponentInChildren<Canvas>().GetComponent<RectTransform>();
        Vector3 localPos = rt.localPosition;
        SphereCollider s = p.GetComponent<SphereCollider>();

        if (s != null)
        {
            rt.localPosition = new Vector3(localPos.x, localPos.y, s.radius * p.localScale.x * 3);
        }
        else
        {
            rt.localPosition = new Vector3(localPos.x, localPos.y, p.localScale.x * 3);
        }

        rt.parent.transform.LookAt(Camera.main.transform.position, Vector3.up);
    }

    /// <summary>
    /// Restarts the 7-second delay before Update fades the banner and pot name.
    /// </summary>
    public void captureTime ()
	{
		timePotNameFades = Time.time;
	}
    public void returnToNormal()
    {
        state = State.NORMAL;
    }
    /// <summary>
    /// Starts moving a given plant directly, without changing state, playing a sound or assigning
    /// the mover's cvs and ui fields.
    /// </summary>
    public void liftPlant(Plant p)
    {
        PlantMover pm = GetComponent<PlantMover>();
        lift.image.sprite = throwSPR;
        banner.gameObject.SetActive(false);
        potName.gameObject.SetActive(false);
        cameraViewSetter.resetViewPosition(true);
        cameraViewSetter.restrictZoom();
        pm.enabled = true;
        pm.setPlant(p);

    }
    /// <summary>
    /// The branch order matters: the confirmation dialog is checked first because PlantMover stays
    /// enabled while it is shown, so a second press confirms the deletion. An active PlantMover
    /// opens the dialog, an active CutieMover destroys at once, and otherwise lifting begins.
    /// </summary>
    public void liftPlant()
    {
        PlantMover pm = GetComponent<PlantMover>();
        CutieMover cm = GetComponent<CutieMover>();

        if (confirmDelete.activeSelf)
        {
            cameraViewSetter.activateDrag();
            returnToNormal();
            confirmDelete.SetActive(false);
            destroyPlant();
            cameraViewSetter.freeZoom();
            lift.image.sprite = liftSPR;
        }
        else if (pm.enabled)
        {

            Plant p = selectedPlant.GetComponent<Plant>();
            confirmDelete.GetComponent<ConfirmPlantDeletionUI>().setup(p);
            confirmDelete.SetActive(true);
            // Chooses the dialog text by whether the plant is dead.
            if (p.isDead)
            {
                deleteConfirmationDescription.text = deadPlantDeleteDescription;
            }
            else
            {
                deleteConfirmationDescription.text = livePlantDescription;
            }
        }
        else if (cm.enabled)
        {
            confirmDelete.SetActive(false);
            destroyPlant();
            cameraViewSetter.freeZoom();
            lift.image.sprite = liftSPR;
        }        

        else
        {
            cameraViewSetter.deActiveDrag();
            state = State.REPLENISH;

            lift.image.sprite = throwSPR;
            banner.gameObject.SetActive(false);
            potName.gameObject.SetActive(false);
            cameraViewSetter.resetViewPosition(true);
            cameraViewSetter.restrictZoom();
            if (selector.isSelectionPlant())
            {
                pm.cvs = cameraViewSetter;
                pm.ui = this;
                trashSound.Play();
                pm.enabled = true;
                pm.setPlant(selectedPlant.GetComponent<Plant>());
            }
            else
            {
                cm.cvs = cameraViewSetter;
                cm.ui = this;
                snailFart.Play();
                cm.enabled = true;
                Transform t = FindObjectOfType<Snail>().transform;
                t.GetComponent<Snail>().enabled = false;
                cm.setCutie(t);
            }      
        }
    }
    /// <summary>
    /// Unparents first because Destroy takes effect at the end of the frame, so the object leaves
    /// its parent's children at once. The plant UI is then cleared, the selector told, and a save
    /// scheduled 0.1 s later.
    /// </summary>
    public void destroyPlant()
    {		
        selectedPlant.transform.parent = null;
        Destroy(selectedPlant.gameObject);
        lift.gameObject.SetActive(false);
        plantName.text = string.Empty;
        plantName.gameObject.SetActive(false);
        plantStatus.text = string.Empty;
        spritz.gameObject.SetActive(false);
        selector.destroyed();
        dataManager.saveLater(0.1f);
    }
    /// <summary>
    /// The button sprite is the only record of the mode, cycling soundCycle to soundOn (music stops
    /// cycling), to soundOff (volume 0), and back to soundCycle (volume 1, cycling on). Any other
    /// sprite falls through to soundCycle.
    /// </summary>
    public void muteSound()
    {
        if (mute.GetComponent<Image>().sprite == soundCycle)
        {
            mute.GetComponent<Image>().sprite = soundOn;
            musicManager.cycleMusic = false;
        }
        else if (mute.GetComponent<Image>().sprite == soundOn)
        {
            mute.GetComponent<Image>().sprite = soundOff;
            AudioListener.volume = 0;
        }
        else
        {
            mute.GetComponent<Image>().sprite = soundCycle;
            musicManager.cycleMusic = true;
            AudioListener.volume = 1;
        }
    }
    /// <summary>
    /// Turns off scene input and the main canvas, restarts the music change and saves; the scene
    /// itself loads only when nurseryHelper is called afterwards.
    /// </summary>
    public void gotoNursery()
    {
        selector.enabled = false;
        cameraViewSetter.enabled = false;
		mainCanvas.enabled = false;
		musicManager.stopMusicChange();
		musicManager.startMusicChange();
		dataManager.Save();
        justSavedForNursery = true;
    }
    public void nurseryHelper()
    {
        if(justSavedForNursery)
        {
            // Loads by build index, so the nursery must stay at index 6 in the build settings.
            SceneManager.LoadScene(6);
        }
    }

	public void gotoPhoto ()
	{
        // The album preview is sized to 75% of the main canvas in both directions.
        picturesTaken.GetComponent<RectTransform>().sizeDelta = new Vector2(mainCanvas.GetComponent<RectTransform>().sizeDelta.x * 0.75f, mainCanvas.GetComponent<RectTransform>().sizeDelta.y * 0.75f);
		cameraViewSetter.activateZoom();
		state = State.PHOTO;
		closeMenu ();
        capture.gameObject.SetActive(true);
        album.gameObject.SetActive(true);
        back.gameObject.SetActive(true);
	}
    /// <summary>
    /// Shows a 1-based position, e.g. index 2 of 5 reads "3 / 5"; it is blank when there are no
    /// pictures.
    /// </summary>
    private void updateAlbumCountInfo()
    {
        albumCountInfo.text = string.Empty + (pictureIndex + 1) + " / " + pictureCount;
        if(pictureCount == 0)
        {
            albumCountInfo.text = string.Empty;
        }
    }
	/// <summary>
	/// Only the first opening reads files from disk; later openings reuse photoAlbum, which
	/// captures keep current. The view always opens on the newest picture.
	/// </summary>
	public void gotoAlbum ()
	{
        cameraViewSetter.deactivateZoom();
		state = State.ALBUM;
		closeMenu ();
        capture.gameObject.SetActive(false);
        album.gameObject.SetActive(false);

        if (albumHasNotBeenOpenedYet && Directory.Exists(Application.persistentDataPath + "/Pictures"))
        {
            byte[] bytes;
            ExtendedTexture2D ext = new ExtendedTexture2D(Screen.width, Screen.height);
            string[] fileEntries = Directory.GetFiles(Application.persistentDataPath + "/Pictures", "*.png");
            pictureCount = fileEntries.Length;
            for (int i = 0; i < fileEntries.Length; i++)
            {
                ext = new ExtendedTexture2D(Screen.width, Screen.height);
                bytes = File.ReadAllBytes(fileEntries[i]);
                ext.pic.LoadImage(bytes);
                ext.location = fileEntries[i];
                // Inserting at i on an initially empty list appends, keeping photoAlbum aligned
                // with fileEntries by index.
                photoAlbum.Insert(i, ext);
            }
            // Bubble sort, oldest first. Both arrays are swapped together so each texture stays at
            // the same index as its path.
            bool sorted = false;
            while (!sorted)
            {

                sorted = true;
                //Sorting the pictures by creation date

                for (int i = 0; i < fileEntries.Length - 1; i++)
                {
                    if (Directory.GetCreationTime(fileEntries[i]) > Directory.GetCreationTime(fileEntries[i + 1]))
                    {
                        string tempStr = fileEntries[i];
                        ExtendedTexture2D tempTex = photoAlbum[i];
                        fileEntries[i] = fileEntries[i + 1];
                        photoAlbum[i] = photoAlbum[i + 1];
                        fileEntries[i + 1] = tempStr;
                        photoAlbum[i + 1] = tempTex;
                        sorted = false;
                    }
                }
            }
            albumHasNotBeenOpenedYet = false;
        }
        menuBackground.gameObject.SetActive(true);
        picturesTaken.gameObject.SetActive(true);
        picturesTaken.color = Color.white;
        trash.gameObject.SetActive(true);
        shareButton.gameObject.SetActive(true);
        // Newest picture last, so the album opens on it; with no pictures this is -1 but is not
        // used for indexing.
        pictureIndex = pictureCount - 1;
        if (pictureCount > 0)
        {
            updateAlbumCountInfo();
            picturesTaken.texture = photoAlbum[pictureIndex].pic;
        }
        else
        {
            noPictures.gameObject.SetActive(true);
            empty.gameObject.SetActive(true);
            picturesTaken.color = Color.black;
        }
        // Navigation controls appear only when there is more than one picture to move between.
        if (pictureCount > 1)
        {
            albumGroup.SetActive(true);
        }
	}
	/// <summary>
	/// Deletes both the file and the list entry. The index is kept so the next newer picture slides
	/// into view, e.g. 3 pictures at index 2 leaves count 2 and index 1. With none left, the empty
	/// placeholder shows.
	/// </summary>
	public void trashPicture ()
	{
        if (pictureCount > 0)
        {
            File.Delete(photoAlbum[pictureIndex].location);
            photoAlbum.Remove(photoAlbum[pictureIndex]);
            pictureCount--;
            if (pictureIndex < pictureCount)
            {
                picturesTaken.texture = photoAlbum[pictureIndex].pic;
            }
            else if (pictureCount > 0)
            {
                pictureIndex = pictureCount - 1;
                picturesTaken.texture = photoAlbum[pictureIndex].pic;
            }
            else
            {
                pictureIndex = 0;
                noPictures.gameObject.SetActive(true);
                empty.gameObject.SetActive(true);
                picturesTaken.texture = null;
                picturesTaken.color = Color.black;
            }
        }
        updateAlbumCountInfo();
        // Navigation is hidden once no pictures remain.
        if(pictureCount <= 0)
        {
            albumGroup.SetActive(false);
        }
	}
		
	/// <summary>
	/// Hides the banner and hints, collapses the menu, resets the camera view and hands control to
	/// the replenisher.
	/// </summary>
	public void gotoReplenish ()
    {
        banner.gameObject.SetActive(false);
        potName.gameObject.SetActive(false);
        shimmeringReplenish.gameObject.SetActive(false);
		closeMenu();
		state = State.REPLENISH;
		cameraViewSetter.resetView(true);
        cameraViewSetter.deactivateZoom();
        replenisher.activate();
    }
	
	/// <summary>
	/// Leaves album, photo or replenish mode for NORMAL, restoring zoom and the menu. Leaving photo
	/// mode also deselects, while leaving the album shows the menu only when nothing is selected.
	/// In NORMAL or OPEN_MENU the state is unchanged, but the plant controls below are still
	/// restored.
	/// </summary>
	public void goBack ()
	{
		switch (state)
		{
			case State.ALBUM:
                cameraViewSetter.activateZoom();
                trash.gameObject.SetActive(false);
                shareButton.gameObject.SetActive(false);
                back.gameObject.SetActive(false);
                menuBackground.gameObject.SetActive(false);
                picturesTaken.gameObject.SetActive(false);
                noPictures.gameObject.SetActive(false);
                empty.gameObject.SetActive(false);
                albumGroup.SetActive(false);
                if (!selector.selected)
                {
                    menu.gameObject.SetActive(true);
                    menuButtonImage.gameObject.SetActive(true);
                }
                state = State.NORMAL;
				break;
			case State.PHOTO:
                cameraViewSetter.activateZoom();
                back.gameObject.SetActive(false);
                capture.gameObject.SetActive(false);
                album.gameObject.SetActive(false);
				selector.deselect ();
                menu.gameObject.SetActive(true);
                menuButtonImage.gameObject.SetActive(true);
                state = State.NORMAL;
				break;
			case State.REPLENISH:
                cameraViewSetter.activateZoom();
                menuBackground.gameObject.SetActive(false);
                replenisher.onExit();
                replenisher.gameObject.SetActive(false);
                menu.gameObject.SetActive(true);
                menuButtonImage.gameObject.SetActive(true);
                state = State.NORMAL;
				break;
			default:
				break;
		}
		if (selector.selected)
		{
			plantName.gameObject.SetActive (true);
            plantStatus.color = new Color(1, 1, 1, 1);
			spritz.gameObject.SetActive (true);
			lift.gameObject.SetActive (true);
		}
        if(newGame)
        {
            shimmeringMenu.gameObject.SetActive(true);
        }
	}
	
	/// <summary>
	/// The photo buttons stay hidden until captureHelper has read the frame, so they are not drawn
	/// in the picture.
	/// </summary>
	public void doCapture ()
	{
        back.gameObject.SetActive(false);
        capture.gameObject.SetActive(false);
        album.gameObject.SetActive(false);
        
        if (!Directory.Exists (Application.persistentDataPath + "/Pictures"))
		{
			Directory.CreateDirectory (Application.persistentDataPath + "/Pictures");
		}

        // Before the first album opening the count comes from the files on disk, which will then
        // include this capture, so counting it here as well would add it twice.
        if (!albumHasNotBeenOpenedYet)
        {
            pictureCount++;
        }
        // The name holds the full date and time, so captures in different seconds never share it.
        timeRightNow = System.DateTime.Now.ToString("yyyyMMddHHmmss");
        
		StartCoroutine (captureHelper());
	}
	
	/// <summary>
	/// Waits for the end of the frame so rendering is complete, reads the whole screen into a
	/// texture, writes it as a timestamped PNG, then restores the previously active RenderTexture.
	/// </summary>
	IEnumerator captureHelper ()
	{
		yield return new WaitForEndOfFrame ();
		
		RenderTexture currentRT = RenderTexture.active;
		RenderTexture.active = Camera.main.targetTexture;
		Camera.main.Render ();
		
		var tex = new ExtendedTexture2D (Screen.width, Screen.height);
		tex.pic.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
		tex.pic.Apply ();
		
		File.WriteAllBytes (Application.persistentDataPath + "/Pictures/ScreenShot" + timeRightNow + ".png", tex.pic.EncodeToPNG ());
		tex.location = Application.persistentDataPath + "/Pictures/ScreenShot" + timeRightNow + ".png";

        // Added to the list only when the album has already been loaded; otherwise the file is
        // picked up on first opening.
        if (!albumHasNotBeenOpenedYet)
        {
            photoAlbum.Add(tex);
        }
        RenderTexture.active = currentRT;
        back.gameObject.SetActive(true);
        capture.gameObject.SetActive(true);
        album.gameObject.SetActive(true);
    }
    public void share()
    {
        if(pictureCount > 0) {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + photoAlbum[pictureIndex].location);

            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            currentActivity.Call("startActivity", intentObject);
        }
    }
    /// <summary>
    /// Toggles between NORMAL and OPEN_MENU and ignores any other state. Only the plant controls
    /// change here; Update performs the sliding.
    /// </summary>
    public void openMenu()
    {
        switch(state){
            case State.NORMAL:
                if(newGame)
                {
                    shimmeringMenu.gameObject.SetActive(false);
                }
                state = State.OPEN_MENU;
                lift.gameObject.SetActive(false);
                spritz.gameObject.SetActive(false);
                plantName.gameObject.SetActive(false);
				// Alpha 0 hides the status text while the menu is open; closing the menu sets it
				// back to 1 when something is selected.
				plantStatus.color = new Color (1, 1, 1, 0);
                break;
            case State.OPEN_MENU:
                if (newGame)
                {
                    shimmeringMenu.gameObject.SetActive(false);
                    shimmeringReplenish.gameObject.SetActive(false);
                }
                state = State.NORMAL;
                if (selector.selected)
                {
                    plantName.gameObject.SetActive(true);
                    plantStatus.color = new Color(1, 1, 1, 1);
                    lift.gameObject.SetActive(true);
                    spritz.gameObject.SetActive(true);
                }               
                    break;
            default:
                break;
        }
    }
	/// <summary>
	/// Snaps the panel to zero width and stacks all four buttons at the menu icon's x before hiding
	/// them, so the next opening animates from the icon.
	/// </summary>
	void closeMenu ()
	{
        buttonPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, buttonPanel.rectTransform.sizeDelta.y);
        mute.GetComponent<RectTransform>().anchoredPosition =
			new Vector3 (menuButtonImage.rectTransform.anchoredPosition.x, mute.GetComponent<RectTransform>().anchoredPosition.y);
        nursery.GetComponent<RectTransform>().anchoredPosition =
            new Vector3(menuButtonImage.rectTransform.anchoredPosition.x, mute.GetComponent<RectTransform>().anchoredPosition.y);
        replenishButton.GetComponent<RectTransform>().anchoredPosition =
			new Vector3 (menuButtonImage.rectTransform.anchoredPosition.x, mute.GetComponent<RectTransform>().anchoredPosition.y);
        photo.GetComponent<RectTransform>().anchoredPosition =
			new Vector3 (menuButtonImage.rectTransform.anchoredPosition.x, mute.GetComponent<RectTransform>().anchoredPosition.y);
		menu.gameObject.SetActive (false);
		menuButtonImage.gameObject.SetActive (false);

		mute.gameObject.SetActive (false);
        nursery.gameObject.SetActive(false);
        replenishButton.gameObject.SetActive (false);
        photo.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// The status comes from the first water threshold met, from highest down. The last test is
	/// strict, so water exactly at PARCHED gets the final text, and a dead plant adds a space and a
	/// suffix. The display name is the personal name when it has any non-space character, else the
	/// scientific name.
	/// </summary>
	public void plantSelected (Plant plant)
	{
        if(newGame)
        {
            shimmeringMenu.gameObject.SetActive(false);
        }
        if (plant == null)
		{
			return;
		}
		string s = string.Empty;
		if (plant.water >= Plant.WATERLOGGED)
		{
			s += "水太多啦";
		}
		else if (plant.water >= Plant.OVERWATERED)
		{
			s += "水有点多";
		}
		else if (plant.water >= Plant.SATED)
		{
			s += "喝饱了";
		}
		else if (plant.water >= Plant.THIRSTY)
		{
			s += "口渴";
		}
		else if (plant.water > Plant.PARCHED)
		{
			s += "极口渴";
		}
		else
		{
			s += "Dessicated";
		}
		
		if (plant.isDead)
		{
			if (s != string.Empty)
			{
				s += " ";
			}
			s += "(已死)";
		}
		// Lets the rename keyboard act on this plant.
		renameKeyBoard.selectedPlant = plant;
		string tempName = plant.personalName.Replace (" ", string.Empty);
		if (plant.personalName == string.Empty || tempName.Length == 0)
		{
			selected (plant.scientificName, s, plant.transform);
		}
		else
		{
			selected (plant.personalName, s, plant.transform);
		}
	}
	/// <summary>
	/// In NORMAL the label and plant buttons are shown; in OPEN_MENU the texts are updated but stay
	/// hidden until openMenu closes the menu. In every state the menu button is hidden.
	/// </summary>
	public void selected (string nameText, string statusText, Transform newSel)
	{
        if(newGame)
        {
            shimmeringMenu.gameObject.SetActive(false);
        }
        switch(state)
        {
            case State.OPEN_MENU:
                break;
            case State.NORMAL:
                plantName.gameObject.SetActive(true);
                plantStatus.color = new Color(1, 1, 1, 1);
                spritz.gameObject.SetActive(true);
                lift.gameObject.SetActive(true);
                break;
            default:
                break;
        }
		
		// A null or all-space name falls back to a fixed placeholder.
		if (nameText != null)
		{
			string temp = nameText.Replace (" ", string.Empty);
			if (temp.Length > 0)
			{
				plantName.text = nameText;
			}
			else 
			{
				plantName.text = "lil bud";
			}
		}
		else
		{
			plantName.text = "lil bud";
		}
		plantStatus.text = statusText;
        selectedPlant = newSel;
		menu.gameObject.SetActive (false);
		menuButtonImage.gameObject.SetActive (false);
	}
	/// <summary>
	/// Clears the plant labels and controls and brings back the menu button and, for a new game,
	/// its hint.
	/// </summary>
	public void deselected ()
	{
        if(newGame)
        {
            shimmeringMenu.gameObject.SetActive(true);
        }
        plantName.text = string.Empty;
        plantName.gameObject.SetActive(false);
		plantStatus.text = string.Empty;
		lift.gameObject.SetActive (false);
		spritz.gameObject.SetActive (false);
		menu.gameObject.SetActive (true);
		menuButtonImage.gameObject.SetActive (true);
	}
	
	/// <summary>
	/// Selection is allowed only in NORMAL and OPEN_MENU; photo, album and replenish modes block
	/// it.
	/// </summary>
	public bool selectable ()
	{
		switch (state)
		{
			case State.NORMAL:
				return true;
            case State.OPEN_MENU:
                return true;
            default:
				break;
		}
		return false;
	}

    public bool isReplenishing()
    {
        return state == State.REPLENISH;
    }
    /// <summary>
    /// Uses the first touch: the left half of the screen steps back and the right half steps
    /// forward, while input without touches does nothing.
    /// </summary>
    public void clickedAlbumImage()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).position.x < Screen.width / 2f)
            {
                backInAlbum();
            }
            else
            {
                forwardInAlbum();
            }
        }
    }
    /// <summary>
    /// Wraps from the last picture to the first.
    /// </summary>
    public void forwardInAlbum ()
    {
        if (pictureCount <= 0)
        {
            return;
        }
        if (pictureIndex + 1 < pictureCount)
        {
            pictureIndex++;
            picturesTaken.texture = photoAlbum[pictureIndex].pic;
        }   
        else
        {
            pictureIndex = 0;
            picturesTaken.texture = photoAlbum[pictureIndex].pic;
        }
        updateAlbumCountInfo();
    }
    /// <summary>
    /// Wraps from the first picture to the last.
    /// </summary>
    public void backInAlbum()
    {
        if (pictureCount <= 0)
        {
            return;
        }
        if (pictureIndex > 0)
        {
            pictureIndex--;
            picturesTaken.texture = photoAlbum[pictureIndex].pic;
        }
        else
        {
            pictureIndex = pictureCount - 1;
            picturesTaken.texture = photoAlbum[pictureIndex].pic;
        }
        updateAlbumCountInfo();

    }
    /// <summary>
    /// The Z key toggles all three canvases unless the rename keyboard is typing. The banner fade
    /// subtracts fadeSpeed per frame, so its length depends on frame rate; e.g. 0.02 takes 50
    /// frames. The menu lerps use menuSpeed * deltaTime, e.g. 5 * 0.016 = 0.08, covering 8% of the
    /// remaining gap each frame.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z) && !RenameKeyBoard.typing)
        {
            replenisher.GetComponent<Canvas>().enabled = !replenisher.GetComponent<Canvas>().isActiveAndEnabled;
            mainCanvas.enabled = !mainCanvas.isActiveAndEnabled;
            singingCanvas.enabled = !singingCanvas.isActiveAndEnabled;
        }
        if (banner.gameObject.activeSelf)
        {
            if (mainCanvas.gameObject.activeSelf)
            {
                if (banner.color.a > 0 && Time.time - timePotNameFades > 7)
                {
                    banner.color = new Color(1, 1, 1, banner.color.a - fadeSpeed);
                    potName.color = new Color(1, 1, 1, potName.color.a - fadeSpeed);
                }
            }
            if (banner.color.a <= 0)
            {
                banner.gameObject.SetActive(false);
                potName.gameObject.SetActive(false);
            }
        }
        switch (state)
        {            
            default:
                break;
            case State.OPEN_MENU:
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        // Touch id 0 is checked against UI, so only taps outside any UI element
                        // close the menu.
                        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
                        {
                            openMenu();
                        }
                    }
                }
                // Widens the panel toward the canvas width while the menu is open.
                if (buttonPanel.rectTransform.sizeDelta.x != mainCanvas.GetComponent<RectTransform>().sizeDelta.x)
                {
                    buttonPanel.GetComponent<RectTransform>().sizeDelta
                        = new Vector2 (Mathf.Lerp (buttonPanel.rectTransform.sizeDelta.x, mainCanvas.GetComponent<RectTransform>().sizeDelta.x, menuSpeed * Time.deltaTime), buttonPanel.rectTransform.sizeDelta.y);
                }
                
                // While mute is away from its target, all four buttons move and are shown
                // together, so mute's position gates the others.
                if (mute.GetComponent<RectTransform>().anchoredPosition.x != muteMenuPoint)
                {
                    mute.GetComponent<RectTransform>().anchoredPosition =
                        new Vector3(Mathf.Lerp(mute.GetComponent<RectTransform>().anchoredPosition.x, muteMenuPoint, menuSpeed * Time.deltaTime), mute.GetComponent<RectTransform>().anchoredPosition.y);
                    mute.gameObject.SetActive(true);
                    nursery.GetComponent<RectTransform>().anchoredPosition =
                        new Vector3(Mathf.Lerp(nursery.GetComponent<RectTransform>().anchoredPosition.x, nurseryMenuPoint, menuSpeed * Time.deltaTime), mute.GetComponent<RectTransform>().anchoredPosition.y);
                    nursery.gameObject.SetActive(true);                    
                    replenishButton.GetComponent<RectTransform>().anchoredPosition =
                        new Vector3(Mathf.Lerp(replenishButton.GetComponent<RectTransform>().anchoredPosition.x, replenishMenuPoint, menuSpeed * Time.deltaTime), replenishButton.GetComponent<RectTransform>().anchoredPosition.y);
                    replenishButton.gameObject.SetActive(true);
                    RectTransform p = photo.GetComponent<RectTransform>();
                    p.anchoredPosition =
                        new Vector3(Mathf.Lerp(p.anchoredPosition.x, photoMenuPoint, menuSpeed * Time.deltaTime), p.anchoredPosition.y);
                    photo.gameObject.SetActive(true);


                }
                if (menuButtonImage.rectTransform.sizeDelta.x < menuExpanedSize)
                {
                    float newSize = Mathf.Lerp(menuButtonImage.rectTransform.sizeDelta.x, menuExpanedSize, menuSpeed * Time.deltaTime);
                    menuButtonImage.rectTransform.sizeDelta = new Vector2(newSize, newSize);
                }
                break;
            case State.ALBUM:
                break;
            // Reverses the opening animation, sliding everything back to the menu icon's x.
            case State.NORMAL:
                if (buttonPanel.rectTransform.sizeDelta.x > 0)
                {
                    buttonPanel.GetComponent<RectTransform>().sizeDelta
                        = new Vector2(Mathf.Lerp(buttonPanel.rectTransform.sizeDelta.x, 0, menuSpeed * Time.deltaTime), buttonPanel.rectTransform.sizeDelta.y);
                }

                if (mute.GetComponent<RectTransform>().anchoredPosition.x != menuButtonImage.rectTransform.anchoredPosition.x)
                {
                    mute.GetComponent<RectTransform>().anchoredPosition =
                        new Vector3(Mathf.Lerp(mute.GetComponent<RectTransform>().anchoredPosition.x, menuButtonImage.rectTransform.anchoredPosition.x, menuSpeed * Time.deltaTime), mute.GetComponent<RectTransform>().anchoredPosition.y);
                    nursery.GetComponent<RectTransform>().anchoredPosition =
                        new Vector3(Mathf.Lerp(nursery.GetComponent<RectTransform>().anchoredPosition.x, menuButtonImage.rectTransform.anchoredPosition.x, menuSpeed * Time.deltaTime), mute.transform.localPosition.y);
                    replenishButton.GetComponent<RectTransform>().anchoredPosition =
                        new Vector3(Mathf.Lerp(replenishButton.GetComponent<RectTransform>().anchoredPosition.x, menuButtonImage.rectTransform.anchoredPosition.x, menuSpeed * Time.deltaTime), replenishButton.GetComponent<RectTransform>().anchoredPosition.y);
                    photo.GetComponent<RectTransform>().anchoredPosition =
                        new Vector3(Mathf.Lerp(photo.GetComponent<RectTransform>().anchoredPosition.x, menuButtonImage.rectTransform.anchoredPosition.x, menuSpeed * Time.deltaTime), photo.GetComponent<RectTransform>().anchoredPosition.y);
                }
                // Lerp only approaches its target, so each button is hidden once it is within 10
                // units of the icon instead of waiting for an exact match.
                if (mute.GetComponent<RectTransform>().anchoredPosition.x >= menuButtonImage.rectTransform.anchoredPosition.x - 10)
                {
                    mute.gameObject.SetActive(false);
                }
                if (nursery.GetComponent<RectTransform>().anchoredPosition.x >= menuButtonImage.rectTransform.anchoredPosition.x - 10)
                {
                    nursery.gameObject.SetActive(false);
                }
                if (replenishButton.GetComponent<RectTransform>().anchoredPosition.x >= menuButtonImage.rectTransform.anchoredPosition.x - 10)
                {
                    replenishButton.gameObject.SetActive(false);
                }
                if (photo.GetComponent<RectTransform>().anchoredPosition.x >= menuButtonImage.rectTransform.anchoredPosition.x - 10)
                {
                    photo.gameObject.SetActive(false);
                }

                // Shrinks the icon back toward menuShrunkSize while the menu is closed.
                if (menuButtonImage.rectTransform.sizeDelta.x > menuShrunkSize)
                {
                    float newSize = Mathf.Lerp(menuButtonImage.rectTransform.sizeDelta.x, menuShrunkSize, menuSpeed * Time.deltaTime);
                    menuButtonImage.rectTransform.sizeDelta = new Vector2(newSize, newSize);
                }
                break;
            case State.REPLENISH:
                break;
            case State.PHOTO:
                break;
        }
    }
}
