/*
 * Checks launch routing and the selection scenes. An empty save folder opens Title and a saved pot
 * opens Pot. Pot, plant and name selection follow one another, and Back walks them in reverse,
 * including back to the nursery during a repot. Each test builds its own Game and drives it with
 * press, drag, type and wait commands.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Launch routing, making a new pot, and going back.</summary>
public class StartTests
{
	[Fact]
	public void EmptyFolderOpensTitleAndSavedPotOpensPot()
	{
		using (Game game = new Game())
		{
			Assert.Equal("Title", game.Scene);
			// NewPot writes a save, so the restart opens Pot instead of Title.
			game.NewPot();
			game.Restart();
			Assert.Equal("Pot", game.Scene);
		}
	}

	[Fact]
	public void NewPotShowsChosenPotPlantsGrassAndNameAndIsSaved()
	{
		using (Game game = new Game())
		{
			// Pot choice 2 shows pots[1] and saves potType 1, one less than the choice. Plant
			// choice 3 plants each type of Scenes.Sets[2], with one plant line per type.
			game.NewPot("Fern", 2, 3);
			Assert.Equal("Pot", game.Scene);
			Assert.True(game.Find<PotAnimator>().pots[1].activeSelf);
			Assert.False(game.Find<PotAnimator>().pots[0].activeSelf);
			var shown = game.Show();
			var plants = shown.Where(l => l.StartsWith("plant ")).ToList();
			Assert.Equal(Scenes.Sets[2].Length, plants.Count);
			foreach (PlantType t in Scenes.Sets[2]) Assert.Contains(plants, l => l.StartsWith("plant " + t + " "));
			int grass = shown.Count(l => l.StartsWith("grass "));
			// Grass is random, so only a range of 1 to 20 blades is checked.
			Assert.InRange(grass, 1, 20);
			Assert.Contains("PotName: Fern", shown);
			foreach (string f in new[] { "planterInfo.dat", "sc.dat", "settings.dat" }) Assert.True(File.Exists(Path.Combine(game.Folder, f)), f);
			var saved = Saves.Read(Path.Combine(game.Folder, "planterInfo.dat"));
			Assert.Equal(1, (int)saved["potType"]);
			Assert.Equal("Fern", (string)saved["potName"]);
		}
	}

	[Fact]
	public void SelectionHidesAcceptOnEndSlotsAndWrapsAround()
	{
		using (Game game = new Game())
		{
			// Scene 2 opens pot selection on an end slot, where accept is hidden. prev wraps to
			// the last pot and shows accept, and next returns to the end slot.
			game.Do("press GotoScene.goToScene 2", "wait 0.5");
			Assert.False(game.Find<SwipeToFocus>().acceptButton.gameObject.activeSelf);
			game.Do("press SwipeToFocus.prev", "wait 2");
			Assert.Equal(Scenes.Pots[Scenes.Pots.Length - 1], game.Text("SelectionName"));
			Assert.True(game.Find<SwipeToFocus>().acceptButton.gameObject.activeSelf);
			game.Do("press SwipeToFocus.next", "wait 2");
			Assert.False(game.Find<SwipeToFocus>().acceptButton.gameObject.activeSelf);
			game.Do("press SwipeToFocus.next", "wait 2", "drag 900 960 300 960", "wait 2");
			// PotSelection counts from 1, so the second pot, Scenes.Pots[1], is selection 2.
			Assert.Equal(2, game.Find<DataPasser>().PotSelection);
			Assert.Equal(Scenes.Pots[1], game.Text("SelectionName"));
			game.Do("press SwipeToFocus.prev", "press SwipeToFocus.prev", "wait 2", "drag 300 960 500 960", "wait 2");
			// Two prev presses and a rightward drag wrap the other way, landing on the last pot,
			// whose selection equals Scenes.Pots.Length.
			Assert.Equal(Scenes.Pots.Length, game.Find<DataPasser>().PotSelection);
			Assert.True(game.Find<SwipeToFocus>().acceptButton.gameObject.activeSelf);
		}
	}

	[Fact]
	public void NameSelectionAcceptsOnlyANonEmptyName()
	{
		using (Game game = new Game())
		{
			game.Do("press GotoScene.goToScene 2", "press SwipeToFocus.next", "wait 0.5", "press SwipeToFocus.SelectPressed", "wait 0.1",
				"press SwipeToFocus.next", "wait 0.5", "press SwipeToFocus.SelectPressed", "wait 0.1", "press Keyboard.startTyping", "wait 0.1");
			// Accept stays hidden for an empty name and also for a 21-character one. Starting over
			// and typing Fern shows it.
			Assert.False(game.Find<Keyboard>().accept.gameObject.activeSelf);
			game.Do("type " + new string('x', 21), "wait 0.1");
			Assert.False(game.Find<Keyboard>().accept.gameObject.activeSelf);
			game.Do("press Keyboard.startTyping", "type Fern", "wait 0.1");
			Assert.True(game.Find<Keyboard>().accept.gameObject.activeSelf);
		}
	}

	[Fact]
	public void BackGoesToTheSceneBefore()
	{
		using (Game game = new Game())
		{
			// Each select moves one scene forward, and each Back press moves one scene back,
			// ending on Title.
			game.Do("press GotoScene.goToScene 2", "press SwipeToFocus.next", "wait 0.5", "press SwipeToFocus.SelectPressed", "wait 0.1");
			Assert.Equal("PlantSelection", game.Scene);
			game.Do("press SwipeToFocus.next", "wait 0.5", "press SwipeToFocus.SelectPressed", "wait 0.1");
			Assert.Equal("NameSelection", game.Scene);
			game.Do("press Back.backPressed", "wait 0.1");
			Assert.Equal("PlantSelection", game.Scene);
			game.Do("press Back.backPressed", "wait 0.1");
			Assert.Equal("PotSelection", game.Scene);
			game.Do("press Back.backPressed", "wait 0.1");
			Assert.Equal("Title", game.Scene);
		}
	}

	[Fact]
	public void BackInARepotReturnsToNurseryWithTheEarlierPot()
	{
		using (Game game = new Game())
		{
			game.NewPot("Fern", 2);
			game.Do("press UIManager.gotoNursery", "wait 0.5");
			Assert.Equal("Nursery", game.Scene);
			Nurseries.Select(game, "REPOT");
			game.Do("press Nursery.purchaseBabies", "wait 0.1");
			Assert.Equal("PotSelection", game.Scene);
			game.Do("press SwipeToFocus.next", "wait 0.5", "press SwipeToFocus.SelectPressed", "wait 0.1");
			Assert.Equal("NameSelection", game.Scene);
			// Back from name selection during a repot returns to Nursery with process IDLE. The
			// pot keeps its earlier type, pots[1] and the name Fern.
			game.Do("press Keyboard.startTyping", "type Cactus", "wait 0.1", "press Back.backPressed", "wait 0.1");
			Assert.Equal("Nursery", game.Scene);
			Assert.Equal(DataPasser.Process.IDLE, game.Find<DataPasser>().process);
			game.Do("press BackToLoadLevel.loadPotScene", "wait 0.5");
			Assert.Equal("Pot", game.Scene);
			Assert.Equal(1, game.Find<PotAnimator>().potType);
			Assert.True(game.Find<PotAnimator>().pots[1].activeSelf);
			Assert.Equal("Fern", game.Find<UIManager>().potName.text);
		}
	}
}
