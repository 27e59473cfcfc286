/*
 * Checks saving and loading a pot, plant life and time away by restarting the game over the same
 * save folder and comparing what it shows before and after. Save files are read and rewritten
 * directly through Saves and SaveWriter, so tests can corrupt, delete or edit planterInfo.dat,
 * l.dat and sc.dat between restarts and check how loading copes. Each restart is followed by a
 * wait before any assertion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Save and load, plant life, time away.</summary>
public class PotTests
{
	/// <summary>
	/// Reads the _plants array from a save, skips null slots, and takes each plant's name out of
	/// its dict field by reflection. The check therefore sees what is on disk, not what is in
	/// memory.
	/// </summary>
	static List<string> SavedNames(string file)
	{
		return ((Array)Saves.Read(file)["_plants"]).Cast<object>().Where(p => p != null)
			.Select(p => (string)((Dictionary<string, object>)p.GetType().GetField("dict").GetValue(p))["name"]).ToList();
	}

	[Fact]
	public void AutosaveAndReopenRestoreThePot()
	{
		using (Game game = new Game())
		{
			// Pot choice 3 is what gives potType 2 after the reload below.
			game.NewPot("Fern", 3);
			string file = Path.Combine(game.Folder, "planterInfo.dat");
			Plant plant = game.Plants()[0];
			// Renaming does not save at once: the name is missing from disk until the autosave,
			// which has run by 15.2 seconds after the level loaded.
			game.Do(game.Tap(plant), "press RenameKeyBoard.startTyping", "type Bob", "wait 1");
			Assert.Equal("Bob", plant.personalName);
			// Two mute presses leave the volume at 0, and the reload must keep it at 0.
			game.Do("press UIManager.muteSound", "press UIManager.muteSound");
			Assert.Equal(0, AudioListener.volume);
			Assert.DoesNotContain("Bob", SavedNames(file));
			game.Do("wait " + (15.2f - Time.timeSinceLevelLoad));
			Assert.Contains("Bob", SavedNames(file));
			// This is set after the autosave checked above. The reload must still read back 4, so
			// the next 30 seconds have to save it again.
			SeedPasser.instance.seedCount[PlantType.ALOE_VERA] = 4;
			game.Do("wait 30");

			// Water is formatted to one decimal, so tiny differences in the restored value don't
			// fail the layout comparison.
			Func<List<string>> layout = () => game.Plants().Select(p => p.variety + " " + p.personalName + " " + p.transform.position + " " + p.transform.localScale + " " + p.water.ToString("F1")).OrderBy(s => s).ToList();
			var before = layout();
			int grass = game.FindAll<Grass>().Length;
			game.Restart();
			game.Do("wait 4");
			Assert.Equal("Pot", game.Scene);
			var after = layout();
			Assert.Equal(before, after);
			Assert.Equal(grass, game.FindAll<Grass>().Length);
			Assert.Equal(2, game.Find<PotAnimator>().potType);
			Assert.Equal("Fern", game.Find<UIManager>().potName.text);
			Assert.Equal(4, SeedPasser.instance.seedCount[PlantType.ALOE_VERA]);
			Assert.Equal(0, AudioListener.volume);
		}
	}

	/// <summary>A seed at which the README's new pot finds no room for its third starter plant.</summary>
	const int NoRoomForTheThirdPlant = 168;

	[Fact]
	public void StarterPlantWithNoRoomLeavesTheNewPotAndTheRestAreSaved()
	{
		using (Game game = new Game())
		{
			// Seeding Random fixes the placement so that the third starter plant finds no room.
			// The pot then holds one or two plants, and the same plant lines come back after a
			// restart, which shows that the plants that were placed were saved.
			UnityEngine.Random.InitState(NoRoomForTheThirdPlant);
			game.NewPot("Fern");
			var shown = game.Show();
			var plants = shown.Where(l => l.StartsWith("plant ")).ToList();
			Assert.InRange(plants.Count, 1, 2);
			Assert.Contains("PotName: Fern", shown);
			game.Restart();
			game.Do("wait 1");
			Assert.Equal(plants, game.Show().Where(l => l.StartsWith("plant ")).ToList());
		}
	}

	[Fact]
	public void CorruptSaveIsMovedAsideAndABackupTakesItsPlace()
	{
		using (Game game = new Game())
		{
			game.NewPot("Fern");
			string folder = game.Folder;
			// A copy of the good save becomes backup A, and then the main file is overwritten with
			// text that can't be deserialized.
			File.Copy(Path.Combine(folder, "planterInfo.dat"), Path.Combine(folder, "planterInfo_BackupA.dat"));
			File.WriteAllText(Path.Combine(folder, "planterInfo.dat"), "not a save");
			game.Restart();
			game.Do("wait 1");
			// On load the bad file is moved to planterInfo_back.dat and backup A restores the pot,
			// so Pot still opens with the name Fern.
			Assert.Equal("not a save", File.ReadAllText(Path.Combine(folder, "planterInfo_back.dat")));
			Assert.Equal("Pot", game.Scene);
			Assert.Equal("Fern", game.Find<UIManager>().potName.text);

			// Without any backup, a corrupt main file leads to Title and the main file is removed.
			File.Delete(Path.Combine(folder, "planterInfo_BackupA.dat"));
			File.Delete(Path.Combine(folder, "planterInfo_back.dat"));
			File.WriteAllText(Path.Combine(folder, "planterInfo.dat"), "not a save");
			game.Restart();
			game.Do("wait 1");
			Assert.Equal("Title", game.Scene);
			Assert.False(File.Exists(Path.Combine(folder, "planterInfo.dat")));

			// With the main file and both backups corrupt, loading still ends on Title.
			foreach (string f in new[] { "planterInfo.dat", "planterInfo_BackupA.dat", "planterInfo_BackupB.dat" }) File.WriteAllText(Path.Combine(folder, f), "not a save");
			game.Restart();
			game.Do("wait 1");
			Assert.Equal("Title", game.Scene);
		}
	}

	[Fact]
	public void SaveGoesOnAfterAFailedWriteAndLoadsPastAGhostedPlantsEmptySlot()
	{
		using (Game game = Game.Pot())
		{
			string file = Path.Combine(game.Folder, "planterInfo.dat");
			// A directory at the save path makes the write on focus loss fail. Once it is removed,
			// the next focus loss writes the file, so one failed write does not stop later saves.
			File.Delete(file);
			Directory.CreateDirectory(file);
			game.Do("focus off", "wait 0.2", "focus on");
			Directory.Delete(file);
			game.Do("focus off", "wait 0.2", "focus on");
			Assert.True(File.Exists(file));

			int plants = game.Plants().Length;
			Array saved = (Array)Saves.Read(file)["_plants"];
			// The extra slot in _plants is left null. Loading has to pass over it and restore the
			// same number of plants.
			Array withGhost = Array.CreateInstance(saved.GetType().GetElementType(), saved.Length + 1);
			Array.Copy(saved, withGhost, saved.Length);
			SaveWriter.Change(file, "_plants", withGhost);
			game.Restart();
			game.Do("wait 1");
			Assert.Equal("Pot", game.Scene);
			Assert.Equal(plants, game.Plants().Length);
		}
	}

	[Fact]
	public void BadLockFileIsRebuiltFromThePlanterFiles()
	{
		using (Game game = new Game())
		{
			game.NewPot("Fern");
			// With l.dat unreadable and planterInfo2.dat present, opening the nursery rebuilds the
			// keys from the planter files: ck is true and ap is false, in memory and written back
			// to l.dat.
			File.WriteAllText(Path.Combine(game.Folder, "l.dat"), "broken");
			File.WriteAllText(Path.Combine(game.Folder, "planterInfo2.dat"), "cat house");
			game.Do("press UIManager.gotoNursery", "wait 0.5");
			Assert.True(game.Find<DataPasser>().hasCatKey);
			Assert.False(game.Find<DataPasser>().hasAptKey);
			Dictionary<string, object> keys = Saves.Read(Path.Combine(game.Folder, "l.dat"));
			Assert.True((bool)keys["ck"]);
			Assert.False((bool)keys["ap"]);
		}
	}

	[Fact]
	public void SeedFileMissingAPlantTypeCountsItAsZero()
	{
		using (Game game = new Game())
		{
			game.NewPot("Fern");
			// The seed file lists only Aloe vera, so every other type reads as 0 and the nursery
			// still opens. Deleting sc.dat entirely also gives 0 counts, and the pot still loads.
			SaveWriter.Seeds(game.Folder, new Dictionary<PlantType, int>(PlantTypeComparer.instance) { { PlantType.ALOE_VERA, 3 } });
			game.Restart();
			game.Do("wait 1");
			Assert.Equal(3, SeedPasser.instance.seedCount[PlantType.ALOE_VERA]);
			Assert.Equal(0, SeedPasser.instance.seedCount[PlantType.AEONIUM]);
			game.Do("press UIManager.gotoNursery", "wait 0.5");
			Assert.Equal("Nursery", game.Scene);

			File.Delete(Path.Combine(game.Folder, "sc.dat"));
			game.Restart();
			game.Do("wait 1");
			Assert.Equal("Pot", game.Scene);
			Assert.Equal(0, SeedPasser.instance.seedCount[PlantType.ALOE_VERA]);
		}
	}

	[Fact]
	public void PlantDrinksGrowsAndMatures()
	{
		using (Game game = new Game())
		{
			game.NewPot("Fern");
			Plant plant = game.Plants()[0];
			float water = plant.water, growth = plant.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
			game.Do("wait 60");
			Assert.True(plant.water < water);
			Assert.True(plant.animator.GetCurrentAnimatorStateInfo(0).normalizedTime > growth);
			// The water lost over 60 seconds is bounded by THIRST_RATE per hour over 61 seconds,
			// with 20 percent slack: 1.2 × THIRST_RATE × 61 / 3600.
			Assert.InRange(water - plant.water, 0, 1.2f * plant.THIRST_RATE * 61 / 3600f);
			// Jumping the Grow state to its end makes the plant mature. The animator then moves to
			// Die, yet isDead stays false.
			plant.animator.Play("Grow", 0, 0.99999f);
			game.Do("wait 0.1");
			Assert.True(plant.hasMatured);
			Assert.True(plant.animator.GetCurrentAnimatorStateInfo(0).IsName("Die"));
			Assert.False(plant.isDead);
		}
	}

	[Fact]
	public void PlantDiesDryAtZeroAndDrownedAt98()
	{
		using (Game game = new Game())
		{
			game.NewPot("Fern");
			Plant[] plants = game.Plants();
			// Water at 0 kills a plant, 98.01 drowns one and 97.9 does not, so the drowning limit
			// lies between 97.9 and 98.01. Watering a dead plant back to 50 does not revive it.
			plants[0].water = 0;
			plants[1].water = 98.01f;
			plants[2].water = 97.9f;
			game.Do("wait 0.1");
			Assert.True(plants[0].isDead);
			Assert.True(plants[1].isDead);
			Assert.False(plants[2].isDead);
			plants[0].water = 50;
			game.Do("wait 0.1");
			Assert.True(plants[0].isDead);
		}
	}

	[Fact]
	public void TimeAwayUnderSixHoursPlaysBackAtOnce()
	{
		using (Game game = new Game())
		{
			game.NewPot("Fern");
			game.Do("wait 20");
			float growth = game.Plants()[0].animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
			// Backdating the saved time by 5 hours replays growth at once after the restart.
			// timeScale stays 1, the playback UI stays off, and the menu shows after the wait.
			SaveWriter.Change(Path.Combine(game.Folder, "planterInfo.dat"), "time", DateTime.Now.AddHours(-5));
			game.Restart();
			Assert.Equal(1, Time.timeScale);
			Assert.False(game.Find<DataManager>().playbackUI.enabled);
			game.Do("wait 4");
			Assert.True(game.Find<DataManager>().menu.gameObject.activeSelf);
			Assert.True(game.Plants()[0].animator.GetCurrentAnimatorStateInfo(0).normalizedTime > growth + 0.01f);
		}
	}

	[Fact]
	public void TimeAwayOverSixHoursWaitsForThePlaybackButton()
	{
		using (Game game = new Game())
		{
			game.NewPot("Fern");
			game.Do("wait 20");
			int grass = game.FindAll<Grass>().Length;
			// Backdating by 30 hours makes the restart pause, with timeScale near 0, the playback
			// UI shown and the menu hidden, and the day no longer on the system clock until
			// Playback is pressed.
			SaveWriter.Change(Path.Combine(game.Folder, "planterInfo.dat"), "time", DateTime.Now.AddHours(-30));
			game.Restart();
			game.Do("wait 5");
			Assert.True(Time.timeScale < 0.01f);
			Assert.True(game.Find<DataManager>().playbackUI.enabled);
			Assert.False(game.Find<DataManager>().menu.gameObject.activeSelf);
			float growth = game.Plants()[0].animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
			DayManager day = game.Find<DayManager>();
			Assert.False(day.useSystemClock);
			game.Do("press Playback.PlaybackPlantAnims", "wait 1.5");
			Assert.Equal(1, Time.timeScale);
			// Partway through playback the day should be near the time of day 15 hours ago, half
			// of the 30 hours away. off is folded with Min(off, 24 - off), so 23 hours apart
			// counts as 1, and up to 3 hours is allowed.
			float midway = (float)DateTime.Now.AddHours(-15).TimeOfDay.TotalHours;
			float off = Math.Abs(day.timeOfDay - midway) % 24;
			Assert.InRange(Math.Min(off, 24 - off), 0, 3);
			game.Do("wait 2");
			// Once playback ends the day is back on the system clock, the menu shows, and both the
			// plants and the grass have grown.
			Assert.True(day.useSystemClock);
			Assert.True(game.Find<DataManager>().menu.gameObject.activeSelf);
			Assert.True(game.Plants()[0].animator.GetCurrentAnimatorStateInfo(0).normalizedTime > growth + 0.1f);
			Assert.True(game.FindAll<Grass>().Length > grass);
		}
	}
}
