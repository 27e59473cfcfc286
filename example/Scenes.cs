/*
 * Builds each of the seven scenes in code. Register pairs every name in Names with a builder, and
 * each builder creates the camera, canvases, buttons and game components, then assigns their
 * serialized fields to each other directly. Pot models, starter sets, plant prefabs and store
 * items come from the Pots, Sets and PlantType arrays, so their order decides which index maps to
 * which item. Objects the scripts reveal later start inactive, and templates live under a disabled
 * Prefabs holder so they never run in place. Art, materials and audio are blank or silent and
 * named after what they depict.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The seven scenes, built in code as Unity would load them: the objects the scripts reference,
/// find or instantiate, wired as their fields say, with blank placeholder art and plain numbers.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Register adds the scenes in this order, and Runner loads index 0 first and waits for the
	/// active scene to leave it.
	/// </summary>
	public static readonly string[] Names = { "Loading", "Title", "PotSelection", "PlantSelection", "NameSelection", "Pot", "Nursery" };

	/// <summary>Pot models, one per pot type (pot type = PotSelection - 1).</summary>
	public static readonly string[] Pots = { "Terracotta", "Glazed", "Concrete" };

	/// <summary>Starter sets (set = PlantSelection - 1).</summary>
	public static readonly string[] SetNames = { "Rosettes", "Spikes", "Stones", "Trailers" };
	/// <summary>
	/// Four sets of three plants, in SetNames' order; Pot copies them into the plant manager's
	/// starter sets by the same index, so reordering rows here changes which plants a set name
	/// gives.
	/// </summary>
	public static readonly PlantType[][] Sets =
	{
		new[] { PlantType.AEONIUM, PlantType.ECHEVERIA_GLAUCA, PlantType.HAWORTHIA_ATTENUATA },
		new[] { PlantType.ALOE_VERA, PlantType.AGAVE_BLUE_GLOW, PlantType.SEMPERVIVUM },
		new[] { PlantType.PACHYPHYTUM_HOOKERI, PlantType.SEDUM_PACHYPHYLLUM, PlantType.LITHOPS_OPTICA_RUBRA },
		new[] { PlantType.SENECIO_ROWLEYANUS, PlantType.KALANCHOE_THRYSIFLORA, PlantType.ECHEVERIA_LOLA },
	};

	/// <summary>
	/// Plant types whose prefab gets trailing set to true; every other type gets false.
	/// </summary>
	static readonly PlantType[] Trailing = { PlantType.SENECIO_ROWLEYANUS, PlantType.SENECIO_SERPENS, PlantType.SEDUM_MORGANIANUM };

	public static string ScientificName(PlantType t)
	{
		// ALOE_VERA becomes aloe vera and then Aloe vera: lower case, underscores to spaces, first
		// letter raised.
		string s = t.ToString().ToLowerInvariant().Replace('_', ' ');
		return char.ToUpperInvariant(s[0]) + s.Substring(1);
	}

	public static void Register()
	{
		Engine.AddScene(Names[0], Loading);
		Engine.AddScene(Names[1], Title);
		// One builder serves both choice scenes; the flag picks pots or starter sets.
		Engine.AddScene(Names[2], () => Selection(true));
		Engine.AddScene(Names[3], () => Selection(false));
		Engine.AddScene(Names[4], NameSelection);
		Engine.AddScene(Names[5], Pot);
		Engine.AddScene(Names[6], Nursery);
	}

	static void Loading()
	{
		// One root object carries the data passers, the music player and Android settings, with
		// the close prompt as its child.
		GameObject keeper = Make("Keeper", null);
		keeper.AddComponent<DataPasser>();
		keeper.AddComponent<SeedPasser>();
		AudioSource source = keeper.AddComponent<AudioSource>();
		MusicManager music = keeper.AddComponent<MusicManager>();
		music.source = source;
		// Three silent main clips of 20, 30 and 25 seconds and two grove clips of 20 and 30
		// seconds.
		music._clips = new[] { Silence("Song1", 20), Silence("Song2", 30), Silence("Song3", 25) };
		music._groveClips = new[] { Silence("Grove1", 20), Silence("Grove2", 30) };
		music.musicFadeRate = 0.25f;
		AndroidSettings android = keeper.AddComponent<AndroidSettings>();
		Canvas closeApp = Canvas("CloseAppCanvas", keeper.transform);
		Label("CloseAppQuestion", closeApp.transform, "Close the app?");
		Button("CloseAppButton", closeApp.transform, 0, -100);
		// The close prompt starts hidden, and AndroidSettings holds the reference to it.
		android.closeAppCanvas = Inactive(closeApp.gameObject);
		// The chooser is the only object in this scene outside the keeper.
		Add<DecideWhichSceneToGoTo>("SceneChooser", null);
	}

	static void Title()
	{
		// Placed 3 up and 8 back, then turned toward the title plant at (0, 1, 0).
		Camera cam = Camera("Main Camera", null, new Vector3(0, 3, -8));
		cam.transform.LookAt(new Vector3(0, 1, 0));
		OrthoCamSizeByScreenDimensions ortho = cam.gameObject.AddComponent<OrthoCamSizeByScreenDimensions>();
		// Tallest ratio 0.5 is paired with size 6 and widest ratio 0.75 with size 4.
		ortho.tallestRatio = 0.5f; ortho.widestRatio = 0.75f; ortho.tallestSize = 6; ortho.widestSize = 4;
		GameObject plant = Make("TitlePlant", null, new Vector3(0, 1, 0));
		plant.AddComponent<Animator>();
		PlantLoop loop = plant.AddComponent<PlantLoop>();
		loop._colorOptions = new[] { Colour("Green"), Colour("Blue"), Colour("Pink") };
		plant.AddComponent<Rotate>().rotationSpeed = 20;
		plant.AddComponent<Background>();
		// The leaf mesh is a child with a skinned renderer, while the animator, loop, rotation and
		// background sit on the parent.
		Make("Leaves", plant.transform).AddComponent<SkinnedMeshRenderer>().sharedMaterials = new[] { Mat("Leaves") };
		Canvas canvas = Canvas("TitleCanvas");
		Text title = Label("Title", canvas.transform, "Grow a succulent", 0, 600);
		FadeIn fade = title.gameObject.AddComponent<FadeIn>();
		fade.startTime = 0.5f; fade.endOpacity = 1; fade.fadeTime = 1;
		Button start = Button("StartButton", canvas.transform, 0, -500);
		start.gameObject.AddComponent<GotoScene>();
		Label("DesktopHint", canvas.transform, "Press Esc to quit", 0, -800).gameObject.AddComponent<DisableOnMobile>();
		Add<EventSystem>("EventSystem", null);
	}

	static ColorOption Colour(string name) { return new ColorOption { _materials = new[] { Mat(name) } }; }

	static void Selection(bool pots)
	{
		string[] items = pots ? Pots : SetNames;
		// Two extra samples wrap the carousel: the first repeats the last item and the last
		// repeats the first.
		int n = items.Length + 2;
		SwipeToFocus swipe = Camera("Main Camera", null, new Vector3(0, 1, 0)).gameObject.AddComponent<SwipeToFocus>();
		swipe._selections = new GameObject[n];
		swipe._selectionNames = new string[n];
		for (int i = 0; i < n; i++)
		{
			// For the three pots n is 5, and the samples show Concrete, Terracotta, Glazed,
			// Concrete, Terracotta.
			int item = i == 0 ? items.Length - 1 : i == n - 1 ? 0 : i - 1;
			// Samples lie 10 units apart along z, starting at z = 0.
			GameObject sample = Make((pots ? "Pot" : "Set") + i, null, new Vector3(0, 0, i * 10));
			sample.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat(items[item]) };
			swipe._selections[i] = sample;
			// The name follows the same wrapped index, so each sample's name matches its material.
			swipe._selectionNames[i] = items[item];
		}
		swipe.speedMod = 20;
		swipe.snapSpeed = 5;
		Canvas canvas = Canvas("SelectionCanvas");
		swipe.selectionName = Label("SelectionName", canvas.transform, "", 0, 500);
		swipe.selectInstructionBox1 = Label("Instruction", canvas.transform, pots ? "Choose a pot" : "Choose your plants", 0, 800);
		swipe.selectInstructionBox2 = Label("Instruction2", canvas.transform, "", 0, 700);
		swipe.acceptButton = Button("AcceptButton", canvas.transform, 0, -700);
		// The accept button is the only rect listed in buttons.
		swipe.buttons = new[] { swipe.acceptButton.GetComponent<RectTransform>() };
		Button back = Button("BackButton", canvas.transform, -400, 850);
		// An empty array: the back button has nothing to delete here.
		back.gameObject.AddComponent<Back>().objectsThatWantDeletion = new GameObject[0];
		Add<EventSystem>("EventSystem", null);
	}

	static void NameSelection()
	{
		Camera("Main Camera", null, new Vector3(0, 1, -10));
		Canvas canvas = Canvas("NameCanvas");
		Label("NamePrompt", canvas.transform, "Name your pot", 0, 600);
		// A 600 by 100 rect 300 above centre holds the typed name and its cursor as children.
		Keyboard keyboard = Rect("Keyboard", canvas.transform, 0, 300, 600, 100).gameObject.AddComponent<Keyboard>();
		keyboard.displayedName = Label("PotName", keyboard.transform, "");
		keyboard.cursor = Picture("Cursor", keyboard.transform, 0, 0, 10, 60);
		keyboard.accept = Button("AcceptButton", canvas.transform, 0, -600);
		keyboard.back = Button("BackButton", canvas.transform, -400, 850);
		keyboard.back.gameObject.AddComponent<Back>().objectsThatWantDeletion = new GameObject[0];
		// The accepted picture is a child of the accept button, so it moves and hides with that
		// button.
		keyboard.accepted = Picture("Accepted", keyboard.accept.transform);
		Add<EventSystem>("EventSystem", null);
	}

	/// <summary>A plant prefab: Plant and collider, a model with Animator and renderer, a flower.</summary>
	static Plant PlantPrefab(PlantType type, Transform holder)
	{
		// The root is named after the enum value and placed under the given holder; Pot passes the
		// inactive holder, so the prefab never runs there.
		GameObject root = Make(type.ToString(), holder);
		GameObject model = Make("Model", root.transform);
		Animator animator = model.AddComponent<Animator>();
		// The material is named from the type, so ALOE_VERA gets ALOE_VERALeaves.
		model.AddComponent<SkinnedMeshRenderer>().sharedMaterials = new[] { Mat(type + "Leaves") };
		// The flower sits half a unit above the model and carries both PlantFlower and the
		// Animator that its flower field points at.
		GameObject flowerObject = Make("Flower", model.transform, new Vector3(0, 0.5f, 0));
		PlantFlower flower = flowerObject.AddComponent<PlantFlower>();
		flower.flower = flowerObject.AddComponent<Animator>();
		flower.variety = type;
		// The radius 0.5 collider sits on the root next to Plant, not on the model.
		root.AddComponent<SphereCollider>().radius = 0.5f;
		Plant plant = root.AddComponent<Plant>();
		plant.animator = animator;
		plant.plantFlower = flower;
		plant.variety = type;
		plant.scientificName = ScientificName(type);
		// Every prefab starts with the same numbers: thirst rate 2, radius 1.5, water 50.
		plant.THIRST_RATE = 2;
		plant.averageRadius = 1.5f;
		plant.water = 50;
		plant.trailing = Array.IndexOf(Trailing, type) >= 0;
		plant.uiSprite = Art(type + "Icon");
		plant._colorOptions = new[] { Colour("Green"), Colour("Blue") };
		// The single model option reuses this model's transform as mesh data, paired with a new
		// empty controller.
		plant._modelOptions = new[] { new ModelOption { animator = new RuntimeAnimatorController(), meshData = model.transform } };
		return plant;
	}

	static void Pot()
	{
		// Holds the templates this scene hands out: plant prefabs, grass, kill and spritz
		// graphics, the seed button and the two environments.
		Transform prefabs = Holder();
		// Soil at (0, 1, 0) is the plant parent shared by the plant manager, selector, view
		// setter, grass manager, replenisher, restart, mover and data manager.
		GameObject soil = Make("Soil", null, new Vector3(0, 1, 0));

		// Camera: rig -> pivot (tilted down) -> camera.
		GameObject rig = Make("CameraRig", null);
		GameObject pivot = Make("Pivot", rig.transform, new Vector3(0, 1, 0));
		// Tilting the pivot 40 degrees about x leaves the camera, 12 units back along the pivot's
		// z, above and behind the pivot, looking down at it.
		pivot.transform.localRotation = Quaternion.AngleAxis(40, Vector3.right);
		Camera cam = Camera("Main Camera", pivot.transform, new Vector3(0, 0, -12));
		CameraViewSetter view = cam.gameObject.AddComponent<CameraViewSetter>();
		cam.gameObject.AddComponent<Screenshot>();
		cam.gameObject.AddComponent<FrustrumUnculler>();
		// The camera target and the selection centre share (0, 1, 0), the soil's position.
		GameObject target = Make("CameraTarget", null, new Vector3(0, 1, 0));

		GameObject game = Make("Game", null);
		DataManager data = game.AddComponent<DataManager>();
		UIManager ui = game.AddComponent<UIManager>();
		PlantMover mover = game.AddComponent<PlantMover>();
		CutieMover cutieMover = game.AddComponent<CutieMover>();
		// Both movers start disabled; their fields are filled near the end of this method.
		mover.enabled = false;
		cutieMover.enabled = false;

		PotAnimator pot = Add<PotAnimator>("Pot", null);
		// One model per Pots entry, in that order, as Ghostable children of the Pot object.
		pot.pots = new GameObject[Pots.Length];
		for (int i = 0; i < Pots.Length; i++)
		{
			GameObject model = Make(Pots[i], pot.transform);
			model.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat(Pots[i]) };
			model.AddComponent<Ghostable>();
			pot.pots[i] = model;
		}

		PlantManager plantManager = Add<PlantManager>("PlantManager", null);
		PlantType[] types = EnumPlantValues.allPlantTypes;
		plantManager.plantPrefabs = new Plant[types.Length];
		// Prefabs follow EnumPlantValues.allPlantTypes, so the prefab at index i is for
		// allPlantTypes[i].
		for (int i = 0; i < types.Length; i++) plantManager.plantPrefabs[i] = PlantPrefab(types[i], prefabs);
		plantManager.starterSets = new PlantManager.StarterSet[Sets.Length];
		// Starter set i holds the plants of Sets[i].
		for (int i = 0; i < Sets.Length; i++) plantManager.starterSets[i] = new PlantManager.StarterSet { plants = Sets[i] };
		plantManager.plantParent = soil.transform;
		plantManager.ghostMaterial = Mat("Ghost");

		// Snail: circles the rim.
		GameObject snailObject = Make("Snail", null, new Vector3(3, 1, 0));
		Snail snail = snailObject.AddComponent<Snail>();
		snail.speed = 10;
		// Four environment materials: pot, grove, cats and apartment.
		snail.environmentMaterials = new[] { Mat("SnailPot"), Mat("SnailGrove"), Mat("SnailCats"), Mat("SnailApartment") };
		snailObject.AddComponent<StickToGround>();
		Make("Shell", snailObject.transform).AddComponent<SkinnedMeshRenderer>().sharedMaterials = new[] { Mat("Shell") };

		// UI: the main canvas and the menu canvas.
		Canvas main = Canvas("MainCanvas");
		Canvas menuCanvas = Canvas("MenuCanvas");
		ui.mainCanvas = main;
		ui.singingCanvas = menuCanvas;
		// Elements wrapped in Inactive start hidden; the others show from the first frame.
		ui.plantName = Inactive(Label("PlantName", main.transform, "", 0, 800));
		ui.plantStatus = Label("PlantStatus", main.transform, "", 0, 720);
		ui.plantStatus.gameObject.AddComponent<MobileFontSize>().size = 40;
		// Banner and pot name share y = 600, so the name sits on the banner.
		ui.banner = Picture("Banner", main.transform, 0, 600, 800, 120);
		ui.potName = Label("PotName", main.transform, "", 0, 600);
		// Lift and trash share the spot at x = -300, while spritz, album and share share x = 300,
		// all on y = -800, and all start hidden.
		ui.lift = Inactive(Button("LiftButton", main.transform, -300, -800));
		ui.spritz = Inactive(Button("SpritzButton", main.transform, 300, -800));
		Picture("SpritzIcon", ui.spritz.transform);
		ui.back = Inactive(Button("BackButton", main.transform, -450, 850));
		ui.capture = Inactive(Button("CaptureButton", main.transform, 0, -800));
		ui.album = Inactive(Button("AlbumButton", main.transform, 300, -800));
		ui.trash = Inactive(Button("TrashButton", main.transform, -300, -800));
		ui.shareButton = Inactive(Button("ShareButton", main.transform, 300, -800));
		ShareButton share = ui.shareButton.gameObject.AddComponent<ShareButton>();
		share.shareImage = Art("Share");
		share.folderImage = Art("Folder");
		ui.menuBackground = Inactive(Picture("MenuBackground", main.transform, 0, 0, 1080, 1920));
		ui.picturesTaken = Inactive(Rect("Picture", main.transform, 0, 0, 800, 1400).gameObject.AddComponent<RawImage>());
		ui.albumGroup = Inactive(Make("AlbumGroup", main.transform, typeof(RectTransform)));
		ui.albumCountInfo = Label("AlbumCount", ui.albumGroup.transform, "", 0, -750);
		ui.noPictures = Inactive(Label("NoPictures", main.transform, "还没有照片", 0, 0));
		ui.empty = Inactive(Picture("EmptyAlbum", main.transform));
		ui.spritzGraphic = SpritzGraphic(prefabs);
		ui.menuSpeed = 5;
		ui.fadeSpeed = 0.02f;
		ui.soundOn = Art("SoundOn");
		ui.soundOff = Art("SoundOff");
		ui.soundCycle = Art("SoundCycle");
		ui.throwSPR = Art("Throw");
		ui.liftSPR = Art("Lift");
		ui.lift.image.sprite = ui.liftSPR;
		ui.newPlantSound = game.AddComponent<AudioSource>();
		ui.snailFart = game.AddComponent<AudioSource>();
		ui.snailFart.clip = Silence("Fart", 1);
		ui.trashSound = game.AddComponent<AudioSource>();
		ui.trashSound.clip = Silence("Trash", 1);

		// Menu, its image, the shimmer and the hidden mute, replenish, photo and nursery buttons
		// all sit at (-40, 850); the panel there starts with zero width.
		ui.menu = Button("MenuButton", menuCanvas.transform, -40, 850);
		ui.menuButtonImage = Picture("MenuButtonImage", menuCanvas.transform, -40, 850, 40, 40);
		ui.buttonPanel = Picture("ButtonPanel", menuCanvas.transform, 0, 850, 0, 100);
		ui.mute = Inactive(Button("MuteButton", menuCanvas.transform, -40, 850));
		// Mute starts on the cycle sprite, not on soundOn or soundOff.
		ui.mute.image.sprite = ui.soundCycle;
		ui.replenishButton = Inactive(Button("ReplenishButton", menuCanvas.transform, -40, 850));
		ui.photo = Inactive(Button("PhotoButton", menuCanvas.transform, -40, 850));
		ui.nursery = Inactive(Button("NurseryButton", menuCanvas.transform, -40, 850));
		ui.shimmeringMenu = Picture("ShimmeringMenu", menuCanvas.transform, -40, 850);
		ui.shimmeringMenu.gameObject.AddComponent<Hover>().intensity = 5;
		ui.shimmeringReplenish = Picture("ShimmeringReplenish", ui.replenishButton.transform);
		// The data manager gets the menu canvas, which Playback is also given below.
		data.menu = menuCanvas;

		// Delete confirmation.
		GameObject confirm = Inactive(Make("ConfirmDelete", main.transform, typeof(RectTransform)));
		// The confirmation group starts hidden; its description label is held by UIManager and the
		// other parts by ConfirmPlantDeletionUI.
		ConfirmPlantDeletionUI confirmUI = confirm.AddComponent<ConfirmPlantDeletionUI>();
		confirmUI.graphic = Picture("PlantGraphic", confirm.transform, 0, 200);
		confirmUI.plantName = Label("DeletePlantName", confirm.transform, "", 0, 100);
		confirmUI.chooseMama = Make("ChooseMama", confirm.transform, typeof(RectTransform));
		ui.deleteConfirmationDescription = Label("DeleteDescription", confirm.transform, "你确定要扔掉它吗?", 0, 0);
		ui.confirmDelete = confirm;
		ui.returnFromVacation = Inactive(Make("ReturnFromVacation", main.transform, typeof(RectTransform)));

		// Rename keyboard.
		RenameKeyBoard rename = Label("RenameText", main.transform, "", 0, 400).gameObject.AddComponent<RenameKeyBoard>();
		rename.typingBox = Picture("TypingBox", main.transform, 0, 400, 600, 100);
		rename.cursor = Picture("RenameCursor", rename.typingBox.transform, 0, 0, 10, 60);
		ui.renameKeyBoard = rename;

		// Selector.
		Selector selector = Add<Selector>("Selector", null);
		GameObject highlighter = Make("Highlighter", null, new Vector3(0, 1.05f, 0));
		GameObject ring = Make("Ring", highlighter.transform);
		ring.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("Highlight") };
		ring.AddComponent<OnlyVisibleWhenPlantSelected>();
		selector.selectionHighlighter = highlighter.transform;
		selector.selectionCenter = target.transform;
		selector.uiManager = ui;
		selector.plantParent = soil;
		selector.cameraViewSetter = view;
		selector.renameKeyboard = rename;
		// The snail is the one selectable non-plant, paired by index with its name and status;
		// Runner.Show reads these arrays to list it.
		selector.sTransforms = new[] { snailObject.transform };
		selector.sNames = new[] { "Gary" };
		selector.sStats = new[] { "有点干" };
		// Selector and rename keyboard, and selector and UI manager, each reference the other.
		rename.selector = selector;
		ui.selector = selector;

		SingToPlant sing = Add<SingToPlant>("SingToPlant", null);
		sing.singingDistance = 7;
		selector.singtoplant = sing;

		view.target = target;
		view.uiManager = ui;
		view.selector = selector;
		view.plantParent = soil;
		view.speedMod = 100;
		// Zero friction, with zoom starting at 12 and ranging from 5 to 20.
		view.friction = 0;
		view.PINCH_SPEED = 0.05f;
		view.PERSP_START_ZOOM = 12;
		view.PERSP_MIN_ZOOM = 5;
		view.PERSP_MAX_ZOOM = 20;
		view.PERSP_ZOOM_SPEED = 1;
		ui.cameraViewSetter = view;

		SeamlessLoop loop = rig.AddComponent<SeamlessLoop>();
		loop.cam = view;
		// The loop is given the view setter here and the day manager below, but starts disabled.
		loop.enabled = false;

		// Grass.
		GrassManager grassManager = Add<GrassManager>("GrassManager", null);
		grassManager.plantParent = soil;
		grassManager.uiManager = ui;
		grassManager.trashSound = ui.trashSound;
		grassManager.toolTipBox = Label("ToolTipBox", main.transform, "", 0, -600);
		GameObject grass = Make("Grass", prefabs);
		// A grass template with a 0.1 collider, a billboard canvas and a Weed tooltip, handed to
		// the grass manager as GRASS.
		grass.AddComponent<SphereCollider>().radius = 0.1f;
		Grass blade = grass.AddComponent<Grass>();
		GameObject billboard = Make("Billboard", grass.transform, typeof(RectTransform));
		billboard.AddComponent<Canvas>();
		billboard.AddComponent<Billboard>();
		blade.billboard = billboard;
		blade.tooltip = Rect("Tip", grass.transform).gameObject.AddComponent<ToolTip>();
		blade.tooltip.tip = "Weed";
		GameObject kill = Make("KillGraphic", prefabs);
		// The kill graphic removes itself after one second, and the plant mover also receives it
		// as its lift prefab.
		kill.AddComponent<DestroyAfterTimer>().lifeTime = 1;
		blade.killGraphic = kill.transform;
		grassManager.GRASS = grass.transform;

		// Replenish: the seed list, one button per plant type.
		Canvas replenishCanvas = Canvas("ReplenishCanvas");
		ReplenishUI replenishUI = replenishCanvas.gameObject.AddComponent<ReplenishUI>();
		Replenisher replenisher = replenishCanvas.gameObject.AddComponent<Replenisher>();
		replenishUI.back = Button("ReplenishBack", replenishCanvas.transform, -450, 850);
		// The seed button template sits in the inactive holder.
		replenishUI.buttonPrefab = Button("SeedButtonPrefab", prefabs);
		replenishUI.cullingMask = Picture("SeedMask", replenishCanvas.transform, 0, 0, 300, 1200);
		replenishUI.upArrow = Picture("UpArrow", replenishCanvas.transform, 0, 650);
		replenishUI.downArrow = Picture("DownArrow", replenishCanvas.transform, 0, -650);
		replenishUI.seedCountTextBox = Label("SeedCount", replenishCanvas.transform, "", 0, 800);
		replenishUI.noPlantNotice = Label("NoSeeds", replenishCanvas.transform, "没有种子了, 去苗圃看看吧", 0, 0);
		replenishUI.plantName = Label("SeedName", replenishCanvas.transform, "", 0, 720);
		replenishUI.plants = new List<RectTransform>();
		foreach (PlantType type in types)
		{
			// Every seed button starts at (0, 540) inside the mask, one per plant type in
			// allPlantTypes order, each carrying its type on Choose.
			Button seed = Button("Seed " + type, replenishUI.cullingMask.transform, 0, 540);
			seed.gameObject.AddComponent<Choose>().variety = type;
			replenishUI.plants.Add(seed.GetComponent<RectTransform>());
		}
		replenishUI.mainUI = ui;
		replenishUI.plantManager = plantManager;
		replenishUI.scrollSpeed = 200;
		replenishUI.resetSpeed = 5;
		replenisher.mainUI = ui;
		replenisher.plantManager = plantManager;
		replenisher.plantParent = soil.transform;
		AlphaThrob throb = Picture("SeedHint", replenishCanvas.transform, 0, -800).gameObject.AddComponent<AlphaThrob>();
		throb.replenishUI = replenishCanvas.gameObject;
		throb.speed = 0.1f;
		throb.value = 0.05f;
		// The replenish UI lives on the replenish canvas object, so Inactive hides the whole
		// canvas.
		ui.replenisher = Inactive(replenishUI);

		// Playback: the scene waits paused until its button is pressed.
		DayManager day = Add<DayManager>("DayManager", null);
		day.skybox = Mat("Skybox");
		// Three day settings at hours 6, 12 and 20, in rising order: warm morning, white noon,
		// dark blue evening.
		day.timeSettings = new[]
		{
			new TimeSetting { timeOfDay = 6, background = new Color(1, 0.6f, 0.4f), sun = new Color(1, 0.8f, 0.6f), reflectedLight = new Color(0.4f, 0.3f, 0.3f) },
			new TimeSetting { timeOfDay = 12, background = new Color(0.5f, 0.8f, 1), sun = Color.white, reflectedLight = new Color(0.6f, 0.6f, 0.6f) },
			new TimeSetting { timeOfDay = 20, background = new Color(0.1f, 0.1f, 0.3f), sun = new Color(0.3f, 0.3f, 0.5f), reflectedLight = new Color(0.1f, 0.1f, 0.2f) },
		};
		loop.dayMan = day;
		// MatchColor on the tool tip box is given the skybox material.
		grassManager.toolTipBox.gameObject.AddComponent<MatchColor>().matchs = day.skybox;
		Canvas playbackCanvas = Canvas("PlaybackCanvas");
		GameObject playbackPanel = Make("PlaybackPanel", playbackCanvas.transform, typeof(RectTransform));
		Playback playback = playbackPanel.AddComponent<Playback>();
		playbackPanel.AddComponent<TrailerRecording>();
		Button("PlaybackButton", playbackPanel.transform, 0, 0);
		Label("PlaybackHint", playbackPanel.transform, "看看你不在时发生了什么", 0, 200);
		playback.menu = menuCanvas;
		playback.dataManager = data;
		playback.dayManager = day;
		playback.grassManager = grassManager;

		// Restart, when no plant is alive.
		RestartPotConfirmation restart = Add<RestartPotConfirmation>("RestartPot", main.transform);
		restart.plantParent = soil;
		restart.button = Inactive(Button("RestartButton", main.transform, 0, -600).gameObject);
		restart.background = Picture("RestartBackground", main.transform, 0, 0, 1080, 1920);
		restart.background.enabled = false;
		restart.rest = Inactive(Make("RestartConfirm", main.transform, typeof(RectTransform)));
		Label("RestartQuestion", restart.rest.transform, "重新开始一个新花盆?", 0, 100);
		Button("RestartYes", restart.rest.transform, 0, -100);

		// Environments of the cat house and the apartment.
		Make("CatHouse", prefabs).AddComponent<MeshRenderer>();
		Make("Apartment", prefabs).AddComponent<MeshRenderer>();

		data.potNameTextBox = ui.potName;
		data.selector = selector;
		data.plantParent = soil;
		data.potMama = pot.gameObject;
		data.pot = pot;
		// pot and potAnimator are both given the same PotAnimator component.
		data.potAnimator = pot;
		// Transform.Find matches a direct child's name, so these names must stay equal to the Make
		// calls above.
		data.prefabCats = prefabs.Find("CatHouse");
		data.prefabApartment = prefabs.Find("Apartment");
		data.playbackUI = playbackCanvas;
		ui.dataManager = data;

		mover.liftPrefab = prefabs.Find("KillGraphic");
		mover.selectionHighlighter = highlighter.transform;
		mover.plantManager = plantManager;
		mover.plantParent = soil.transform;
		mover.cvs = view;
		mover.ui = ui;
		mover.ghostMats = new[] { Mat("GhostOk") };
		cutieMover.ghostmats = new[] { Mat("GhostSnail") };
		cutieMover.cvs = view;
		cutieMover.ui = ui;

		Add<EventSystem>("EventSystem", null);
	}

	static Transform SpritzGraphic(Transform prefabs)
	{
		// A half-second spritz effect: a 1 by 1 canvas holding a Spray picture, kept in the holder
		// and handed to UIManager.
		GameObject spritz = Make("SpritzGraphic", prefabs);
		spritz.AddComponent<DestroyAfterTimer>().lifeTime = 0.5f;
		Canvas canvas = Rect("SpritzCanvas", spritz.transform, 0, 0, 1, 1).gameObject.AddComponent<Canvas>();
		Picture("Spray", canvas.transform);
		return spritz.transform;
	}

	static void Nursery()
	{
		// The camera sits 16 along x and 5 up, and its scroll script looks at the target at (0, 2,
		// 0).
		Camera cam = Camera("Main Camera", null, new Vector3(16, 5, 0));
		CameraNurseryScroll scroll = cam.gameObject.AddComponent<CameraNurseryScroll>();
		scroll.lookTar = Make("LookTarget", null, new Vector3(0, 2, 0)).transform;
		scroll.scrollSpeed = 0.05f;
		scroll.zoomDistanceIn = 30;
		scroll.zoomDistanceOut = 60;
		// Zoom distance 30 in and 60 out, with a target field of view of 60.
		scroll.targetFOV = 60;

		Canvas canvas = Canvas("NurseryCanvas");
		Nursery nursery = canvas.gameObject.AddComponent<Nursery>();
		nursery.speedMod = 800;
		nursery.snapSpeed = 10;
		nursery.plantName = Label("ItemName", canvas.transform, "", 0, 700);
		nursery.infoBackground = Picture("InfoBackground", canvas.transform, 0, 0, 900, 800);
		nursery.descriptionBox = Label("Description", nursery.infoBackground.transform, "", 0, 0);
		nursery.storedSeeds = Label("StoredSeeds", canvas.transform, "", 0, 600);
		// One cost label is shared by every carousel item below.
		Text cost = Label("Cost", canvas.transform, "", 0, -500);
		nursery.openInfo = Button("InfoButton", canvas.transform, 400, 700);
		nursery.accept = Button("BuyButton", canvas.transform, 0, -650);
		nursery.addButton = Button("AddButton", canvas.transform, 200, -650);
		nursery.subButton = Button("SubButton", canvas.transform, -200, -650);
		nursery.vacation = Button("VacationBadge", canvas.transform, 400, -850);
		Button("VacationButton", canvas.transform, 200, -850).gameObject.AddComponent<StartVacation>();
		nursery.freeForBeta = Label("FreeForBeta", canvas.transform, "", 0, -400);

		// The carousel: a hidden first item, the places, the random bundle, one item per plant type.
		Transform items = nursery.plantName.transform;
		Picture("Hidden", items, 0, 0, 70, 70);
		Place(items, notPlantInNursery.Product.ORIGINAL, "Original pot", 0, nursery, cost);
		Place(items, notPlantInNursery.Product.REPOT, "Repot", 0, nursery, cost);
		// Original and Repot are free; the cat house and the apartment cost 2.99.
		Place(items, notPlantInNursery.Product.CATHOUSE, "Cat house", 2.99f, nursery, cost);
		Place(items, notPlantInNursery.Product.APARTMENT, "Apartment", 2.99f, nursery, cost);
		// The random bundle uses AEONIUM as its type and a quantity of 9.
		nursery.randomPlantSample = Encyclopedia(items, PlantType.AEONIUM, "Random", 9, nursery, cost);
		// Each plant's item shows the pack its purchase grants, as Purchaser.PurchaseQuantity gives it.
		MethodInfo pack = typeof(Purchaser).GetMethod("PurchaseQuantity", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(PlantType) }, null);
		foreach (PlantType type in EnumPlantValues.allPlantTypes) Encyclopedia(items, type, ScientificName(type), (int)pack.Invoke(null, new object[] { type }), nursery, cost);

		// The purchase samples, one per carousel item, 30 apart along z.
		nursery.purchaseSamples = Make("PurchaseSamples", null).transform;
		// childCount is read after every item is added, so there is one sample per carousel item,
		// the hidden one included.
		for (int i = 0; i < items.childCount; i++)
		{
			GameObject sample = Make("Sample" + i, nursery.purchaseSamples);
			sample.AddComponent<Animator>();
			sample.AddComponent<SkinnedMeshRenderer>();
		}

		// Popups.
		GameObject popups = Make("Popups", canvas.transform, typeof(RectTransform));
		TurnOff turnOff = popups.AddComponent<TurnOff>();
		// Both single popups start hidden under one TurnOff parent.
		nursery.freeSeedlingPopup = Inactive(SinglePopup("FreeSeedlingPopup", popups.transform, "本周免费植物"));
		nursery.boughtSeedlingPopup = Inactive(SinglePopup("BoughtSeedlingPopup", popups.transform, "谢谢购买"));
		SeedlingPopup random = Rect("RandomSeedlingPopup", popups.transform, 0, 0, 900, 1200).gameObject.AddComponent<SeedlingPopup>();
		// Two rows of three displays, at y 300 and y -300.
		random.x1plants = Displays(random.transform, "x1", 3, 300);
		random.x2plants = Displays(random.transform, "x2", 3, -300);
		nursery.boughtRandomSeedlingPopup = Inactive(random);
		nursery.groveGetPopup = Inactive(Make("GrovePopup", popups.transform, typeof(RectTransform)));
		Button("ClosePopups", popups.transform, 400, 850);

		Purchaser purchaser = Add<Purchaser>("Store", null);
		purchaser.noConnectionFoundGraphic = Inactive(Label("NoConnection", canvas.transform, "没有网络连接", 0, -300).gameObject);
		Button("RestoreButton", canvas.transform, -400, -850).gameObject.AddComponent<IOSonly>();
		Button("BackButton", canvas.transform, -450, 850).gameObject.AddComponent<BackToLoadLevel>();
		Button("RateButton", canvas.transform, 450, 850).gameObject.AddComponent<GoToURL>();
		Add<EventSystem>("EventSystem", null);
	}

	static RectTransform Encyclopedia(Transform items, PlantType type, string name, int quantity, Nursery nursery, Text cost)
	{
		// The bundle is named Random while its type is AEONIUM; every other item is named after
		// its enum value.
		Image item = Picture(name == "Random" ? "Random" : type.ToString(), items, 0, 0, 70, 70);
		PlantEncyclopedia e = item.gameObject.AddComponent<PlantEncyclopedia>();
		e.scientificName = name;
		e.planttype = type;
		e.plantInfoSource = new TextAsset(name == "Random" ? "九个种子, 六种随机的植物" : name + ": 一种多肉植物, 喜欢阳光, 少浇水。");
		e.descriptionBox = nursery.descriptionBox;
		e.scientificNameBox = nursery.plantName;
		e.costBox = cost;
		// costf and mobileCost are both 0.99 for every item; only the quantity differs.
		e.costf = 0.99f;
		e.mobileCost = 0.99f;
		e.mobileQuantity = quantity;
		e.zoomInHeight = 2;
		return item.rectTransform;
	}

	static void Place(Transform items, notPlantInNursery.Product product, string name, float price, Nursery nursery, Text cost)
	{
		Image item = Picture(product.ToString(), items, 0, 0, 70, 70);
		notPlantInNursery place = item.gameObject.AddComponent<notPlantInNursery>();
		place.product = product;
		place.productName = name;
		place.afterPurchaseName = name;
		place.costf = price;
		place.descriptionBox = nursery.descriptionBox;
		place.productNameBox = nursery.plantName;
		place.costBox = cost;
		place.productDescription = new TextAsset(name + ": 解锁后可以在这里种一盆新的多肉。");
		place.afterPurchaseDescription = new TextAsset(name + ": 点击购买按钮前往。");
		// Free places start with their key, while priced ones get a Key child object instead.
		place.hasKey = price == 0;
		if (price > 0) place.key = Make("Key", item.transform).transform;
	}

	static SingleSeedlingPopup SinglePopup(string name, Transform parent, string title)
	{
		// A 900 by 900 popup with its title 350 up, the image at the centre and the plant name 200
		// down.
		SingleSeedlingPopup popup = Rect(name, parent, 0, 0, 900, 900).gameObject.AddComponent<SingleSeedlingPopup>();
		Label(name + "Title", popup.transform, title, 0, 350);
		popup.plantImage = Picture(name + "Image", popup.transform);
		popup.plantName = Label(name + "Plant", popup.transform, "", 0, -200);
		return popup;
	}

	static SeedlingPopup.PostPurchasePlantDisplay[] Displays(Transform parent, string name, int n, float y)
	{
		// Lays out n image and name pairs 300 apart around x = 0: for n = 3 and y = 300, images
		// sit at x -300, 0 and 300 on y 300, with names 100 lower at y 200.
		SeedlingPopup.PostPurchasePlantDisplay[] displays = new SeedlingPopup.PostPurchasePlantDisplay[n];
		for (int i = 0; i < n; i++)
		{
			displays[i] = new SeedlingPopup.PostPurchasePlantDisplay();
			displays[i].plantImage = Picture(name + "Image" + i, parent, (i - 1) * 300, y);
			displays[i].plantName = Label(name + "Plant" + i, parent, "", (i - 1) * 300, y - 100);
		}
		return displays;
	}
}
