/*
 * Plays a pot through the menus and device-level inputs: the sliding menu, the three-way mute and
 * music, photos and the album, replenishing from seeds, singing, camera gestures, restarting after
 * every plant dies, debug keys, Escape in each scene, losing app focus and the pot-name banner.
 * Most tests start with Game.Pot. The Escape test starts a bare Game on the title so it can walk
 * every scene. Seeds and water are written to live objects directly, and results are read back
 * from components, show text, the Pictures folder and the save file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Menu, sound, photo, replenish, sing, camera, restart, keys, focus, banner.</summary>
public class MenuTests
{
	[Fact]
	public void MenuSlidesItsButtonsOutAndBack()
	{
		using (Game game = Game.Pot())
		{
			UIManager ui = game.Find<UIManager>();
			Button[] buttons = { ui.mute, ui.replenishButton, ui.photo, ui.nursery };
			game.Do("wait 0.2", "press UIManager.openMenu", "wait 2");
			Assert.Equal(UIManager.State.OPEN_MENU, ui.state);
			Assert.All(buttons, b => Assert.True(b.gameObject.activeSelf));
			Assert.InRange(ui.mute.GetComponent<RectTransform>().anchoredPosition.x, -1041, -1030);
			Assert.InRange(ui.replenishButton.GetComponent<RectTransform>().anchoredPosition.x, -541, -530);
			game.Do("press UIManager.openMenu", "wait 2");
			Assert.Equal(UIManager.State.NORMAL, ui.state);
			Assert.All(buttons, b => Assert.False(b.gameObject.activeSelf));
		}
	}

	[Fact]
	public void MuteCyclesThroughItsThreeStatesAndMusicMovesOn()
	{
		using (Game game = Game.Pot())
		{
			UIManager ui = game.Find<UIManager>();
			MusicManager music = game.Find<MusicManager>();
			Assert.True(music.source.isPlaying);
			Assert.Contains(music.source.clip, music._clips);
			// Three presses come back to the cycle sprite, so cycle is the state the game starts
			// in; volume is 1 for on and cycle and 0 for off.
			game.Do("press UIManager.muteSound");
			Assert.Same(ui.soundOn, ui.mute.image.sprite);
			Assert.False(music.cycleMusic);
			Assert.Equal(1, AudioListener.volume);
			game.Do("press UIManager.muteSound");
			Assert.Same(ui.soundOff, ui.mute.image.sprite);
			Assert.Equal(0, AudioListener.volume);
			game.Do("press UIManager.muteSound");
			Assert.Same(ui.soundCycle, ui.mute.image.sprite);
			Assert.True(music.cycleMusic);
			Assert.Equal(1, AudioListener.volume);
			AudioClip first = music.source.clip;
			// Waiting the first clip's length, plus the gap between songs, plus one second carries
			// play past the end of the first clip.
			game.Do("wait " + (first.length + music.timeBetweenSongs + 1));
			Assert.True(music.source.isPlaying);
		}
	}

	[Fact]
	public void PhotoCaptureAlbumWrapTrashAndShare()
	{
		using (Game game = Game.Pot())
		{
			UIManager ui = game.Find<UIManager>();
			game.Do("press UIManager.gotoPhoto", "press UIManager.doCapture", "wait 0.1");
			// A real-time pause, not a game wait, separates the two captures so that they yield
			// two files.
			Thread.Sleep(1100);
			game.Do("press UIManager.doCapture", "wait 0.1");
			string[] files = Directory.GetFiles(Path.Combine(game.Folder, "Pictures"), "ScreenShot*.png");
			Assert.Equal(2, files.Length);
			game.Do("press UIManager.gotoAlbum");
			// The album opens on the newest of the two pictures, and going forward from the last
			// one wraps to the first.
			Assert.Equal("2 / 2", game.Text("AlbumCount"));
			Assert.Equal(Screen.width, ui.picturesTaken.texture.width);
			game.Do("press UIManager.forwardInAlbum");
			Assert.Equal("1 / 2", game.Text("AlbumCount"));
			game.Do("press UIManager.backInAlbum");
			Assert.Equal("2 / 2", game.Text("AlbumCount"));
			game.Do("press UIManager.share");
			// Sharing is checked through the Android send intent printed to the output: a file URI
			// under the game folder and an image/png type.
			Assert.Contains(game.Runner.Output, l => l.StartsWith("startActivity: action=android.content.Intent.ACTION_SEND extras={android.content.Intent.EXTRA_STREAM=file://" + game.Folder) && l.EndsWith("type=image/png"));
			game.Do("press UIManager.trashPicture");
			Assert.Single(Directory.GetFiles(Path.Combine(game.Folder, "Pictures")));
			Assert.Equal("1 / 1", game.Text("AlbumCount"));
			// Trashing the last picture leaves the folder empty, shows the no-pictures text and
			// clears the displayed texture.
			game.Do("press UIManager.trashPicture");
			Assert.Empty(Directory.GetFiles(Path.Combine(game.Folder, "Pictures")));
			Assert.Equal("还没有照片", game.Text("NoPictures"));
			Assert.Null(ui.picturesTaken.texture);
		}
	}

	[Fact]
	public void ReplenishChoosesASeedAndPlantsItOnAFreeSpot()
	{
		using (Game game = Game.Pot())
		{
			SeedPasser.instance.seedCount[PlantType.AEONIUM] = 2;
			game.Do("press UIManager.gotoReplenish", "wait 1");
			Assert.Equal(UIManager.State.REPLENISH, game.Find<UIManager>().state);
			Assert.True(game.Find<ReplenishUI>().plants.Single(p => p.GetComponent<Choose>().variety == PlantType.AEONIUM).gameObject.activeSelf);
			Assert.Null(game.Text("NoSeeds"));
			game.Do("press Choose.choose");
			// The first seed text has a trailing space and the later one does not; both are
			// matched exactly.
			Assert.Equal("你有2个种子 ", game.Text("SeedCount"));
			int plants = game.Plants().Length;
			Vector3 free = Game.FreeSpot(0.5f);
			game.Do(Game.TapFor(free), "wait 1");
			// Each planting adds one plant and spends one seed; after the second and last seed the
			// replenisher closes, the state returns to NORMAL and no ghost remains.
			Assert.Contains(game.FindAll<Plant>(), p => p.isGhosted());
			Assert.Equal(plants + 1, game.Plants().Length);
			Assert.Equal(1, SeedPasser.instance.seedCount[PlantType.AEONIUM]);
			Assert.Equal("你有1个种子", game.Text("SeedCount"));
			game.Do(Game.TapFor(Game.FreeSpot(0.5f)), "wait 1");
			Assert.Equal(plants + 2, game.Plants().Length);
			Assert.Equal(0, SeedPasser.instance.seedCount[PlantType.AEONIUM]);
			Assert.False(game.Find<UIManager>().replenisher.gameObject.activeSelf);
			Assert.Equal(UIManager.State.NORMAL, game.Find<UIManager>().state);
			Assert.DoesNotContain(game.FindAll<Plant>(), p => p.isGhosted());
		}
	}

	[Fact]
	public void SeedListScrollsByButtonAndWhileAFingerRestsOnAnArrow()
	{
		using (Game game = Game.Pot())
		{
			foreach (PlantType t in EnumPlantValues.allPlantTypes) SeedPasser.instance.seedCount[t] = 1;
			game.Do("press UIManager.gotoReplenish", "wait 0.1");
			ReplenishUI list = game.Find<ReplenishUI>();
			RectTransform first = list.plants[0];
			float top = first.anchoredPosition.y;
			Assert.True(list.downArrow.enabled);
			game.Do("press ReplenishUI.buttonScrollDown");
			Assert.Equal(top + 10, first.anchoredPosition.y, 2);
			// A drag that starts and ends on the same point stands for a finger resting there;
			// with the hover flag on, it scrolls the list more than 100.
			game.Do("press ReplenishUI.hoverDownScroll true", "drag 540 310 540 310");
			Assert.True(first.anchoredPosition.y > top + 100);
			float held = first.anchoredPosition.y;
			game.Do("press ReplenishUI.hoverDownScroll false", "drag 540 310 540 310");
			Assert.Equal(held, first.anchoredPosition.y, 2);
			// Scrolling up by button and by a resting finger returns exactly to the starting
			// height, so upward scrolling stops at the top.
			game.Do("press ReplenishUI.buttonScrollUp", "press ReplenishUI.hoverUpScroll true", "drag 540 1610 540 1610", "wait 0.1");
			Assert.Equal(top, first.anchoredPosition.y, 2);
		}
	}

	[Fact]
	public void SingingToASelectedPlantWithTheCameraCloseGrowsIt()
	{
		using (Game game = Game.Pot())
		{
			Plant plant = game.Plants()[0];
			// While the camera is still far away, a selected plant keeps its scale; after pinching
			// in by 600 it grows within 3 seconds.
			game.Do(game.Tap(plant), "wait 3");
			Vector3 scale = plant.transform.localScale;
			game.Do("wait 1");
			Assert.Equal(scale, plant.transform.localScale);
			game.Do("pinch 600", "wait 3");
			Assert.True(plant.transform.localScale.x > scale.x);
			float speed = plant.animator.speed;
			game.Do("tap 540 100", "wait 0.5");
			scale = plant.transform.localScale;
			game.Do("wait 1");
			Assert.Equal(scale, plant.transform.localScale);
			Assert.True(plant.animator.speed < speed);
		}
	}

	[Fact]
	public void SwipeOffThePotTurnsDragOnItPansPinchZoomsWithinLimits()
	{
		using (Game game = Game.Pot())
		{
			CameraViewSetter view = game.Find<CameraViewSetter>();
			Transform pivot = view.transform.parent;
			game.Do("wait 1");
			Quaternion turn = pivot.rotation;
			// A horizontal drag low on the screen, off the pot, turns the pivot by more than 5
			// degrees.
			game.Do("drag 900 200 300 200", "wait 0.5");
			Assert.True(Quaternion.Angle(turn, pivot.rotation) > 5);
			game.Do("wait 3");
			Vector3 at = pivot.position;
			// Once the turn has settled, a vertical drag across the middle of the screen, on the
			// pot, moves the pivot instead of turning it.
			game.Do("drag 540 900 540 1100");
			Assert.True((pivot.position - at).magnitude > 0.1f);
			// Pinches far beyond the range show zoomTarget clamped: 2000 gives PERSP_MIN_ZOOM and
			// -2000 gives PERSP_MAX_ZOOM.
			game.Do("pinch 2000");
			Assert.Equal(view.PERSP_MIN_ZOOM, view.zoomTarget);
			game.Do("pinch -2000");
			Assert.Equal(view.PERSP_MAX_ZOOM, view.zoomTarget);
		}
	}

	[Fact]
	public void RestartShowsWhenNoPlantLivesAndStartsANewPot()
	{
		using (Game game = Game.Pot())
		{
			RestartPotConfirmation restart = game.Find<RestartPotConfirmation>();
			Plant[] plants = game.Plants();
			// The restart button stays hidden while one plant still has water and appears once all
			// plants are dry.
			foreach (Plant p in plants.Skip(1)) p.water = 0;
			game.Do("wait 1");
			Assert.False(restart.button.activeSelf);
			plants[0].water = 0;
			game.Do("wait 1");
			Assert.True(restart.button.activeSelf);
			game.Do("press RestartPotConfirmation.openConfirmation", "press RestartPotConfirmation.beginRestartProcess", "wait 0.1");
			Assert.Equal("PotSelection", game.Scene);
			Assert.Equal(DataPasser.Process.RESTART, game.Find<DataPasser>().process);
			game.Do("press SwipeToFocus.next", "wait 0.5", "press SwipeToFocus.SelectPressed", "wait 0.1", "press SwipeToFocus.next", "press SwipeToFocus.next",
				"wait 0.5", "press SwipeToFocus.SelectPressed", "wait 0.1", "press Keyboard.startTyping", "type Cactus", "press Keyboard.saveName", "wait 1");
			Assert.Equal("Pot", game.Scene);
			Assert.All(game.Plants(), p => Assert.False(p.isDead));
			Assert.Equal("Cactus", (string)Saves.Read(Path.Combine(game.Folder, "planterInfo.dat"))["potName"]);
		}
	}

	[Fact]
	public void KeysHideCanvasesReplayAndWriteAScreenshot()
	{
		using (Game game = Game.Pot())
		{
			UIManager ui = game.Find<UIManager>();
			// Z hides both the main and the singing canvas, and a second Z brings the main one
			// back.
			game.Do("key Z");
			Assert.False(ui.mainCanvas.enabled);
			Assert.False(ui.singingCanvas.enabled);
			game.Do("key Z");
			Assert.True(ui.mainCanvas.enabled);
			float growth = game.Plants()[0].animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
			game.Do("key P", "wait 4");
			Assert.True(game.Plants()[0].animator.GetCurrentAnimatorStateInfo(0).normalizedTime > growth + 0.05f);
			game.Do("key Space");
			// Space writes one PNG straight into the save folder rather than into Pictures.
			Assert.Single(Directory.GetFiles(game.Folder, "*.png"));
		}
	}

	[Fact]
	public void EscapeGoesBackInEachScene()
	{
		using (Game game = new Game())
		{
			GameObject prompt = game.Find<AndroidSettings>().closeAppCanvas;
			game.Do("key Escape");
			Assert.True(prompt.activeSelf);
			// After a pot is chosen in PotSelection, one Escape keeps that scene with the close
			// prompt shut, and the next Escape returns to Title.
			game.Do("key Escape", "press GotoScene.goToScene 2", "press SwipeToFocus.next", "wait 0.5", "press SwipeToFocus.SelectPressed", "wait 0.1", "key Escape", "wait 0.1");
			Assert.Equal("PotSelection", game.Scene);
			Assert.False(prompt.activeSelf);
			game.Do("key Escape", "wait 0.1");
			Assert.Equal("Title", game.Scene);
			game.NewPot("Fern");
			// In the pot scene, Escape from the replenish menu returns to NORMAL; only a further
			// Escape opens the close prompt, and the one after that shuts it.
			game.Do("press UIManager.gotoReplenish", "key Escape");
			Assert.Equal(UIManager.State.NORMAL, game.Find<UIManager>().state);
			Assert.False(prompt.activeSelf);
			game.Do("key Escape");
			Assert.True(prompt.activeSelf);
			game.Do("key Escape");
			Assert.False(prompt.activeSelf);
			game.Do("press UIManager.gotoNursery", "wait 0.5", "key Escape", "wait 0.1");
			Assert.Equal("Pot", game.Scene);
			game.Do("wait 1", "press UIManager.gotoNursery", "wait 0.5");
			Nurseries.Select(game, "REPOT");
			game.Do("press Nursery.purchaseBabies", "wait 0.1", "key Escape", "wait 0.1");
			Assert.Equal("Nursery", game.Scene);
			game.Do("key Escape", "wait 1", "key Escape", "press AndroidSettings.CloseApp");
			Assert.True(game.Runner.Done);
		}
	}

	[Fact]
	public void LosingFocusSavesAndComingBackLateReloads()
	{
		using (Game game = Game.Pot())
		{
			string file = Path.Combine(game.Folder, "planterInfo.dat");
			game.Do("wait 1");
			File.Delete(file);
			game.Do("focus off", "wait 0.2");
			Assert.True(File.Exists(file));
			DataManager data = game.Find<DataManager>();
			// With the last access 20 minutes back, the same DataManager stays; 40 minutes back
			// reloads the Pot scene with a new one, so the reload threshold lies between the two.
			File.SetLastAccessTime(file, DateTime.Now.AddMinutes(-20));
			game.Do("focus on", "wait 0.1");
			Assert.Same(data, game.Find<DataManager>());
			game.Do("focus off", "wait 0.2");
			File.SetLastAccessTime(file, DateTime.Now.AddMinutes(-40));
			game.Do("focus on", "wait 0.1");
			Assert.Equal("Pot", game.Scene);
			Assert.NotSame(data, game.Find<DataManager>());
		}
	}

	[Fact]
	public void BannerFadesSevenSecondsAfterThePotShows()
	{
		using (Game game = Game.Pot())
		{
			UIManager ui = game.Find<UIManager>();
			// Waits until 6.5 seconds after the level loaded; the banner is still opaque then and
			// gone by 9.5 seconds.
			game.Do("wait " + (6.5f - Time.timeSinceLevelLoad));
			Assert.Equal("Fern", game.Text("PotName"));
			Assert.Equal(1, ui.banner.color.a);
			game.Do("wait 3");
			Assert.Null(game.Text("PotName"));
			Assert.False(ui.banner.gameObject.activeSelf);
		}
	}
}
