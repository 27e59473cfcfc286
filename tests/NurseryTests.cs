/*
 * Drives the game through its nursery scene with scripted presses, drags, typing and waits. It
 * checks the carousel, the weekly free plant, declined and paid purchases, repotting, locked
 * places, vacation and links, and also builds Goal and InAppPurchases directly. Most tests start
 * from Nursery(), which makes a pot named Fern and opens the nursery. Tests share static state
 * such as SeedPasser.instance and the paid switch on UnityPurchasing, so anything a test turns on
 * must be turned back off. Seed counts are checked both in memory through Seeds() and on disk
 * through Saves, so a grant has to reach sc.dat as well as the live dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The nursery, the free plant, buying, places, vacation and links, Goal, InAppPurchases.</summary>
public class NurseryTests
{
	/// <summary>
	/// Each caller owns the returned game and disposes it with using. The half-second wait gives
	/// the scene switch time to finish before callers read game.Scene or look up nursery objects.
	/// </summary>
	static Game Nursery()
	{
		Game game = new Game();
		game.NewPot("Fern");
		game.Do("press UIManager.gotoNursery", "wait 0.5");
		return game;
	}

	/// <summary>
	/// Returns the live seedCount dictionary itself, so writing through it changes the game's
	/// counts, as the paid test does. Tests that need a before-snapshot copy it into a new
	/// dictionary first.
	/// </summary>
	static Dictionary<PlantType, int> Seeds() { return SeedPasser.instance.seedCount; }

	[Fact]
	public void NurseryOpensOnRandomAndShowsEachPlant()
	{
		using (Game game = Nursery())
		{
			Assert.Equal("Nursery", game.Scene);
			Assert.Equal("Random", game.Text("ItemName"));
			// The carousel opens on Random. One step right shows Aeonium, and the next plant's
			// cost line starts with the 10-count prefix instead of the 5-count one, so the number
			// of steps decides which product is on screen.
			game.Do("press Nursery.goRight", "wait 1");
			Assert.Equal(Scenes.ScientificName(PlantType.AEONIUM), game.Text("ItemName"));
			Assert.StartsWith("买5个花费", game.Text("Cost"));
			game.Do("press Nursery.goRight", "wait 1");
			Assert.StartsWith("买10个花费", game.Text("Cost"));
			game.Do("press Nursery.goLeft", "wait 1");
			// The stored-seed text has a trailing space unless the count is exactly 1, so the
			// expected string is built from the live count: 1 gives no space, while 0 or 3 give
			// one.
			Assert.Equal("你有" + Seeds()[PlantType.AEONIUM] + "个种子" + (Seeds()[PlantType.AEONIUM] == 1 ? "" : " "), game.Text("StoredSeeds"));
			// The description box is hidden until switchDescriptionBox is pressed, so its text
			// reads as null.
			Assert.Null(game.Text("Description"));
			game.Do("press Nursery.switchDescriptionBox");
			Assert.StartsWith("Aeonium: ", game.Text("Description"));
			// Pressing the switch again hides the description. Two steps left from Aeonium pass
			// Random and land on Apartment.
			game.Do("press Nursery.switchDescriptionBox", "press Nursery.goLeft", "press Nursery.goLeft", "wait 1");
			Assert.Equal("Apartment", game.Text("ItemName"));
			// A leftward drag across the screen has to move the carousel off Apartment, the same
			// as a button press would.
			game.Do("drag 900 960 300 960", "wait 1");
			Assert.NotEqual("Apartment", game.Text("ItemName"));
			// buyCount starts at 1, so two adds give 3. Four subs then bring it back to 1 rather
			// than to -1, so it never drops below 1.
			game.Do("press Nursery.add", "press Nursery.add");
			Assert.Equal(3, game.Find<Nursery>().buyCount);
			for (int i = 0; i < 4; i++) game.Do("press Nursery.sub");
			Assert.Equal(1, game.Find<Nursery>().buyCount);
			game.Do("press BackToLoadLevel.loadPotScene", "wait 0.5");
			Assert.Equal("Pot", game.Scene);
		}
	}

	[Fact]
	public void FreePlantOfTheWeekIsGivenOnceAWeek()
	{
		using (Game game = Nursery())
		{
			// The first nursery visit grants one seed of plantOfTheWeek, both in memory and in
			// sc.dat, and names that plant in the popup.
			PlantType week = WeeklyPlant.plantOfTheWeek;
			Assert.Equal(1, Seeds()[week]);
			Assert.Equal(Scenes.ScientificName(week), game.Text("FreeSeedlingPopupPlant"));
			Assert.Equal(1, Saves.Seeds(game.Folder)[week]);
			game.Do("press TurnOff.turnOff FreeSeedlingPopup");
			Assert.Null(game.Text("FreeSeedlingPopupPlant"));
			// The grant time is stored under lfs in l.dat. It must be within a minute of now, and
			// that recent time is what makes the same-week visit below skip the grant.
			DateTime granted = (DateTime)Saves.Read(Path.Combine(game.Folder, "l.dat"))["lfs"];
			Assert.True((DateTime.Now - granted).TotalMinutes < 1);
			// A second visit in the same week leaves the count at 1, keeps the popup inactive and
			// shows no NoConnection text.
			game.Do("press BackToLoadLevel.loadPotScene", "wait 0.5", "press UIManager.gotoNursery", "wait 0.5");
			Assert.Equal(1, Seeds()[week]);
			Assert.False(game.Find<Nursery>().freeSeedlingPopup.gameObject.activeSelf);
			Assert.Null(game.Text("NoConnection"));
			DataPasser passer = game.Find<DataPasser>();
			// Moving lastFreeSeedling back eight days and saving it through SaveLocks before
			// reloading makes the next visit count as a new week, so the count goes from 1 to 2.
			passer.lastFreeSeedling = DateTime.Now.Date.AddDays(-8);
			DataManager.SaveLocks(passer);
			game.Do("press BackToLoadLevel.loadPotScene", "wait 0.5", "press UIManager.gotoNursery", "wait 0.5");
			Assert.Equal(2, Seeds()[week]);
		}
	}

	[Fact]
	public void UnpaidPurchasesGrantNothing()
	{
		using (Game game = Nursery())
		{
			// The counts are copied before any purchase, so the final equality compares against
			// the untouched values.
			Dictionary<PlantType, int> before = new Dictionary<PlantType, int>(Seeds());
			Nurseries.Select(game, "AEONIUM");
			game.Do("press Nursery.purchaseBabies");
			// While payment is declined, each purchase logs OnPurchaseFailed with the product id
			// in lower case.
			Assert.Contains("log: OnPurchaseFailed: FAIL. Product: 'aeonium', PurchaseFailureReason: PaymentDeclined", game.Runner.Output);
			// Random is pressed too, but its log line is not checked. Only the seed comparison
			// below covers it.
			Nurseries.Select(game, "Random");
			game.Do("press Nursery.purchaseBabies");
			Nurseries.Select(game, "CATHOUSE");
			game.Do("press Nursery.purchaseBabies", "wait 0.1");
			Assert.Contains("log: OnPurchaseFailed: FAIL. Product: 'cathouse', PurchaseFailureReason: PaymentDeclined", game.Runner.Output);
			// None of the declined purchases leaves the nursery, changes seeds in memory or on
			// disk, sets hasCatKey or opens the bought popup.
			Assert.Equal("Nursery", game.Scene);
			Assert.Equal(before, Seeds());
			Assert.Equal(before, Saves.Seeds(game.Folder));
			Assert.False(game.Find<DataPasser>().hasCatKey);
			Assert.False(game.Find<Nursery>().boughtSeedlingPopup.gameObject.activeSelf);
		}
	}

	[Fact]
	public void PaidPurchasesGrantSeedsBundlesAndKeys()
	{
		using (Game game = Nursery())
		{
			// SetStandInPaid(true) makes the purchases below go through. The finally block sets it
			// back to false so that later tests again see declined payments.
			UnityPurchasing.SetStandInPaid(true);
			try
			{
				// Starting from 4 shows that the purchase adds to the count rather than replacing
				// it: 4 plus a bundle of 10 gives 14, in memory and in sc.dat.
				Seeds()[PlantType.CHEIRIDOPSIS_DENTICULATA] = 4;
				Nurseries.Select(game, "CHEIRIDOPSIS_DENTICULATA");
				game.Do("press Nursery.purchaseBabies", "wait 0.1");
				Assert.Equal(14, Seeds()[PlantType.CHEIRIDOPSIS_DENTICULATA]);
				Assert.Equal(14, Saves.Seeds(game.Folder)[PlantType.CHEIRIDOPSIS_DENTICULATA]);
				Assert.Equal("Cheiridopsis denticulata x 10", game.Text("BoughtSeedlingPopupPlant"));
				Assert.Equal("你有14个种子 ", game.Text("StoredSeeds"));

				Dictionary<PlantType, int> before = new Dictionary<PlantType, int>(Seeds());
				Nurseries.Select(game, "Random");
				game.Do("press Nursery.purchaseBabies", "wait 0.1");
				// A random bundle adds 9 seeds in total spread over exactly 6 plant types. Gains
				// are found by comparing every type against the snapshot.
				var gained = EnumPlantValues.allPlantTypes.Where(t => Seeds()[t] != before[t]).ToList();
				Assert.Equal(6, gained.Count);
				Assert.Equal(9, gained.Sum(t => Seeds()[t] - before[t]));
				Assert.True(game.Find<Nursery>().boughtRandomSeedlingPopup.gameObject.activeSelf);

				// Buying CATHOUSE sets hasCatKey, writes ck as true into l.dat and keeps the
				// player in the nursery.
				Nurseries.Select(game, "CATHOUSE");
				game.Do("press Nursery.purchaseBabies", "wait 0.1");
				Assert.True(game.Find<DataPasser>().hasCatKey);
				Assert.True((bool)Saves.Read(Path.Combine(game.Folder, "l.dat"))["ck"]);
				Assert.Equal("Nursery", game.Scene);
			}
			finally
			{
				UnityPurchasing.SetStandInPaid(false);
			}
		}
	}

	[Fact]
	public void RepotKeepsThePlantsWithANewPotAndName()
	{
		using (Game game = Nursery())
		{
			string[] plants = game.FindAll<Plant>().Select(p => p.variety.ToString()).ToArray();
			game.Do("press BackToLoadLevel.loadPotScene", "wait 0.5");
			// Each plant is keyed by variety and position and the list is sorted, so the
			// before/after comparison ignores the order in which plants are found.
			Func<string[]> layout = () => game.Plants().Select(p => p.variety + " " + p.transform.position).OrderBy(s => s).ToArray();
			string[] before = layout();
			game.Do("press UIManager.gotoNursery", "wait 0.5");
			Nurseries.Select(game, "REPOT");
			// REPOT opens pot selection. Three next presses land on the pot that is saved as
			// potType 2, and select then moves on to name selection.
			game.Do("press Nursery.purchaseBabies", "wait 0.1", "press SwipeToFocus.next", "press SwipeToFocus.next", "press SwipeToFocus.next", "wait 1",
				"press SwipeToFocus.SelectPressed", "wait 0.1");
			Assert.Equal("NameSelection", game.Scene);
			game.Do("press Keyboard.startTyping", "type Agave", "press Keyboard.saveName", "wait 1");
			Assert.Equal("Pot", game.Scene);
			Assert.Equal(2, game.Find<PotAnimator>().potType);
			Assert.Equal("Agave", game.Find<UIManager>().potName.text);
			string[] after = layout();
			// The repot keeps every plant's variety and position. Only the pot type and name
			// change, both in the scene and in planterInfo.dat.
			Assert.Equal(before, after);
			Dictionary<string, object> saved = Saves.Read(Path.Combine(game.Folder, "planterInfo.dat"));
			Assert.Equal(2, (int)saved["potType"]);
			Assert.Equal("Agave", (string)saved["potName"]);
		}
	}

	[Fact]
	public void LockedPlaceNeedsItsKeyAndWithItStartsANewEnvironment()
	{
		using (Game game = Nursery())
		{
			// Buying APARTMENT without its key stays in the nursery. The CATHOUSE item's key
			// object is active while hasCatKey is false.
			Nurseries.Select(game, "APARTMENT");
			game.Do("press Nursery.purchaseBabies", "wait 0.1");
			Assert.Equal("Nursery", game.Scene);
			Assert.True(game.FindAll<notPlantInNursery>().Single(n => n.product == notPlantInNursery.Product.CATHOUSE).key.gameObject.activeSelf);

			DataPasser passer = game.Find<DataPasser>();
			// Setting hasCatKey, saving it and reloading the nursery hides that key object.
			passer.hasCatKey = true;
			DataManager.SaveLocks(passer);
			game.Do("press BackToLoadLevel.loadPotScene", "wait 0.5", "press UIManager.gotoNursery", "wait 0.5");
			Assert.False(game.FindAll<notPlantInNursery>().Single(n => n.product == notPlantInNursery.Product.CATHOUSE).key.gameObject.activeSelf);
			Nurseries.Select(game, "CATHOUSE");
			// With the key, buying CATHOUSE starts a new place through the pot, plant and name
			// scenes instead of staying in the nursery.
			game.Do("press Nursery.purchaseBabies", "wait 0.1");
			Assert.Equal("PotSelection", game.Scene);
			game.Do("press SwipeToFocus.next", "wait 0.5", "press SwipeToFocus.SelectPressed", "wait 0.1");
			Assert.Equal("PlantSelection", game.Scene);
			game.Do("press SwipeToFocus.next", "press SwipeToFocus.next", "wait 0.5", "press SwipeToFocus.SelectPressed", "wait 0.1",
				"press Keyboard.startTyping", "type Kitty", "press Keyboard.saveName", "wait 1");
			Assert.Equal("Pot", game.Scene);
			// The second place saves to planterInfo2.dat, while the first pot keeps
			// planterInfo.dat and its name Fern. Every type in Scenes.Sets[1] must then be growing
			// there.
			Assert.Equal("Kitty", (string)Saves.Read(Path.Combine(game.Folder, "planterInfo2.dat"))["potName"]);
			Assert.Equal("Fern", (string)Saves.Read(Path.Combine(game.Folder, "planterInfo.dat"))["potName"]);
			Assert.Contains(game.FindAll<Transform>(), t => t.name == "CatHouse(Clone)");
			foreach (PlantType t in Scenes.Sets[1]) Assert.Contains(game.FindAll<Plant>(), p => p.variety == t);

			game.Do("press UIManager.gotoNursery", "wait 0.5");
			// ORIGINAL switches back to the first pot: its name Fern returns and the CatHouse
			// clone is gone.
			Nurseries.Select(game, "ORIGINAL");
			game.Do("press Nursery.purchaseBabies", "wait 0.5");
			Assert.Equal("Fern", game.Find<UIManager>().potName.text);
			Assert.DoesNotContain(game.FindAll<Transform>(), t => t.name == "CatHouse(Clone)");
		}
	}

	[Fact]
	public void VacationWritesItsFileAndLinksOpen()
	{
		using (Game game = Nursery())
		{
			// startVacation must create vacay.dat. Both link presses can only be seen through the
			// OpenURL lines in the runner output: one with the given address and one with a store
			// details page.
			game.Do("press StartVacation.startVacation", "press GoToURL.goToURL https://example.org/", "press GoToURL.rateThisApp");
			Assert.True(File.Exists(Path.Combine(game.Folder, "vacay.dat")));
			Assert.Contains("OpenURL: https://example.org/", game.Runner.Output);
			Assert.Contains(game.Runner.Output, l => l.StartsWith("OpenURL: https://play.google.com/store/apps/details?id="));
		}
	}

	[Fact]
	public void GoalIsMetOnlyWhenEveryRequirementAddsUp()
	{
		using (Game game = new Game())
		{
			// The text starts inactive so that the later asserts can show canBeAttempted switching
			// it on and off.
			Text text = new GameObject("GoalText", typeof(RectTransform)).AddComponent<Text>();
			text.gameObject.SetActive(false);
			// The constructor writes the description straight into the text.
			Goal goal = new Goal(text, new List<PlantType> { PlantType.AEONIUM }, "Grow three rosettes");
			Assert.Equal("Grow three rosettes", text.text);
			// A requirement over several types is met by their sum. Glauca 1 plus Lola 1 is 2 of 3
			// and fails; Lola 2 makes 3, and with one Aloe vera both requirements hold.
			goal.addRequirement(new List<PlantType> { PlantType.ECHEVERIA_GLAUCA, PlantType.ECHEVERIA_LOLA }, 3);
			goal.addRequirement(new List<PlantType> { PlantType.ALOE_VERA }, 1);
			Dictionary<PlantType, int> record = new Dictionary<PlantType, int> { { PlantType.ECHEVERIA_GLAUCA, 1 }, { PlantType.ECHEVERIA_LOLA, 1 }, { PlantType.ALOE_VERA, 1 } };
			Assert.False(goal.isAccomplished(record));
			record[PlantType.ECHEVERIA_LOLA] = 2;
			Assert.True(goal.isAccomplished(record));
			// Glauca alone covers only the first requirement, so the goal can't be attempted and
			// the text stays hidden. Glauca with Aloe vera covers both, which is enough without
			// the constructor's Aeonium.
			Assert.False(goal.canBeAttempted(new List<PlantType> { PlantType.ECHEVERIA_GLAUCA }));
			Assert.False(text.gameObject.activeSelf);
			Assert.True(goal.canBeAttempted(new List<PlantType> { PlantType.ECHEVERIA_GLAUCA, PlantType.ALOE_VERA }));
			Assert.True(text.gameObject.activeSelf);
		}
	}

	[Fact]
	public void InAppPurchasesAreAnsweredUnpaidAndRestoreIsNotSupported()
	{
		using (Game game = new Game())
		{
			// The store is added to a fresh object and given a short wait before any call.
			InAppPurchases store = new GameObject("Store").AddComponent<InAppPurchases>();
			game.Do("wait 0.1");
			store.BuyConsumable();
			store.BuyNonConsumable();
			store.RestorePurchases();
			// Both buy calls are declined with PaymentDeclined, and restoring reports that it is
			// not supported on Android.
			Assert.Contains("log: OnPurchaseFailed: FAIL. Product: 'com.unity3d.test.services.purchasing.consumable', PurchaseFailureReason: PaymentDeclined", game.Runner.Output);
			Assert.Contains("log: OnPurchaseFailed: FAIL. Product: 'com.unity3d.test.services.purchasing.nonconsumable', PurchaseFailureReason: PaymentDeclined", game.Runner.Output);
			Assert.Contains("log: RestorePurchases FAIL. Not supported on this platform. Current = Android", game.Runner.Output);
		}
	}
}
