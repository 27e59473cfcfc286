/*
 * Plays a freshly made pot through the runner's text commands and checks selection, watering,
 * renaming, lifting, deleting, the snail and weeding against show output, live components and the
 * saved planterInfo.dat. Every test opens its own Game with Game.Pot, so it starts on a new
 * temporary save folder that Dispose deletes. Taps are aimed from show lines (Tap, TapSnail,
 * TapOn) or at world points (TapFor). The bare "tap 540 100" serves as a tap on nothing, which the
 * first test shows clears the selection. Game.Do fails the test as soon as any runner output
 * mentions an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Select, spritz, rename, lift and move, delete, the snail, weeding.</summary>
public class CareTests
{
	[Fact]
	public void TappingSelectsAPlantOrTheSnailAndFarAwayDeselects()
	{
		using (Game game = Game.Pot())
		{
			Plant plant = game.Plants()[0];
			game.Do(game.Tap(plant));
			Assert.Equal(plant.scientificName, game.Text("PlantName"));
			Assert.Equal("喝饱了", game.Text("PlantStatus"));
			Vector3 pivot = Camera.main.transform.parent.position;
			game.Do("wait 2");
			// The camera's parent is the view pivot, and heights are dropped so only ground-plane
			// distance counts: after 2 seconds the pivot need only be nearer the plant than
			// before, not on it.
			Vector3 flat = new Vector3(plant.transform.position.x, 0, plant.transform.position.z);
			Vector3 eased = new Vector3(Camera.main.transform.parent.position.x, 0, Camera.main.transform.parent.position.z);
			Assert.True((eased - flat).magnitude < (new Vector3(pivot.x, 0, pivot.z) - flat).magnitude);
			game.Do(game.TapSnail());
			Assert.Equal("Gary", game.Text("PlantName"));
			game.Do("tap 540 100", "wait 0.1");
			Assert.Null(game.Text("PlantName"));
			Assert.False(game.Find<Selector>().selected);
		}
	}

	[Fact]
	public void StatusTextFollowsTheWaterBands()
	{
		using (Game game = Game.Pot())
		{
			Plant plant = game.Plants()[0];
			// One water level inside each band, wettest first; each round deselects with the far
			// tap and selects again before the status is read.
			var bands = new[] { (90f, "水太多啦"), (75f, "水有点多"), (50f, "喝饱了"), (20f, "口渴"), (5f, "极口渴") };
			foreach (var (water, text) in bands)
			{
				plant.water = water;
				game.Do("tap 540 100", game.Tap(plant));
				Assert.Equal(text, game.Text("PlantStatus"));
			}
			plant.water = 0;
			game.Do("wait 0.1", "tap 540 100", game.Tap(plant));
			Assert.Equal("Dessicated (已死)", game.Text("PlantStatus"));
		}
	}

	[Fact]
	public void SpritzWatersShowsTwoPuffsAndSaves()
	{
		using (Game game = Game.Pot())
		{
			Plant plant = game.Plants()[0];
			game.Do(game.Tap(plant), "press UIManager.spritzPlant");
			// The range leaves room for a little drying between the press and the read.
			Assert.InRange(plant.water, 74.9f, 75f);
			Assert.Equal("水有点多", game.Text("PlantStatus"));
			Assert.False(game.Find<UIManager>().spritz.enabled);
			// Puffs are counted by their (Clone) name: 1 at once, 2 after 0.4 s, none once both
			// are gone.
			Func<int> puffs = () => game.FindAll<Transform>().Count(t => t.name == "SpritzGraphic(Clone)");
			Assert.Equal(1, puffs());
			game.Do("wait 0.4");
			Assert.Equal(2, puffs());
			Assert.True(game.Find<UIManager>().spritz.enabled);
			game.Do("wait 1");
			Assert.Equal(0, puffs());
			// _plants holds objects whose values sit in a field named dict, reached by reflection
			// so the test needs no type for them.
			var saved = ((Array)Saves.Read(Path.Combine(game.Folder, "planterInfo.dat"))["_plants"]).Cast<object>()
				.Select(p => (Dictionary<string, object>)p.GetType().GetField("dict").GetValue(p));
			Assert.Contains(saved, d => (PlantType)d["variety"] == plant.variety && (float)d["water"] > 74.9f);
		}
	}

	[Fact]
	public void SpritzCapsAt95Or100AndDeadPlantsTakeNoWater()
	{
		using (Game game = Game.Pot())
		{
			Plant[] plants = game.Plants();
			// 80 shows the cap of 95, 91 shows a plant pushed to 100 and expected to die, and 0 is
			// a dead plant that must stay at exactly 0.
			plants[0].water = 80;
			plants[1].water = 91;
			plants[2].water = 0;
			game.Do("wait 0.1");
			game.Do(game.Tap(plants[0]), "press UIManager.spritzPlant", "wait 0.5");
			Assert.InRange(plants[0].water, 94.9f, 95f);
			game.Do(game.Tap(plants[1]), "press UIManager.spritzPlant", "wait 0.5");
			Assert.InRange(plants[1].water, 99.9f, 100f);
			Assert.True(plants[1].isDead);
			game.Do(game.Tap(plants[2]), "press UIManager.spritzPlant", "wait 0.5");
			Assert.Equal(0, plants[2].water);
		}
	}

	[Fact]
	public void RenameNamesThePlantOrTheSnailAndIsSaved()
	{
		using (Game game = Game.Pot())
		{
			Plant plant = game.Plants()[0];
			game.Do(game.Tap(plant), "press RenameKeyBoard.startTyping", "type Bob", "wait 0.1");
			Assert.Equal("Bob", plant.personalName);
			Assert.Equal("Bob", game.Text("RenameText"));
			// Twenty-one characters are refused and Bob stays; where the limit lies below that is
			// not probed.
			game.Do(game.Tap(plant), "press RenameKeyBoard.startTyping", "type " + new string('x', 21), "wait 0.1");
			Assert.Equal("Bob", plant.personalName);
			game.Do("press RenameKeyBoard.stopTyping", game.TapSnail(), "press RenameKeyBoard.startTyping", "type Speedy", "wait 0.1");
			Assert.Equal("Speedy", game.Find<Selector>().sNames[0]);
			// No save is asked for; the test relies on one happening within 16 seconds of game
			// time.
			game.Do("wait 16");
			Dictionary<string, object> saved = Saves.Read(Path.Combine(game.Folder, "planterInfo.dat"));
			Assert.Equal("Speedy", ((string[])saved["sNames"])[0]);
			Assert.Contains("\"Bob\"", string.Join("|", game.Show()));
		}
	}

	[Fact]
	public void BlankNameShowsLilBud()
	{
		using (Game game = Game.Pot())
		{
			game.Do(game.TapSnail(), "press RenameKeyBoard.startTyping", "type    ", "wait 0.1", "tap 540 100", game.TapSnail());
			Assert.Equal("lil bud", game.Text("PlantName"));
		}
	}

	[Fact]
	public void LiftAndDropMovesThePlantAndATakenSpotSendsItBack()
	{
		using (Game game = Game.Pot())
		{
			Plant[] plants = game.Plants();
			Plant plant = plants[0];
			Vector3 start = plant.transform.position;
			game.Do(game.Tap(plant), "press UIManager.liftPlant", "wait 2");
			PlantMover mover = game.Find<UIManager>().GetComponent<PlantMover>();
			Assert.True(mover.enabled);
			Assert.Contains(game.FindAll<Plant>(), p => p.isGhosted());
			Vector3 taken = plants[1].transform.position;
			game.Do(Game.TapFor(taken));
			// A taken spot tints the ghost red, with 65/255 (about 0.255) in green, blue and
			// alpha; the free spot below gives white at the same alpha.
			Assert.Equal(new Color(1f, 65 / 255f, 65 / 255f, 65 / 255f), mover.ghostMats[0].color);
			Assert.True((plant.transform.position - start).magnitude < 0.01f);
			Assert.False(mover.enabled);
			Assert.DoesNotContain(game.FindAll<Plant>(), p => p.isGhosted());

			// Clearance is the collider radius times the x scale plus 0.1, e.g. radius 0.5 at
			// scale 1.2 gives 0.7; FreeSpot searches rings from 0.6 outward in steps of 0.3, every
			// 5 degrees, at height 1.
			Vector3 free = Game.FreeSpot(0.1f + plant.GetComponent<SphereCollider>().radius * plant.transform.localScale.x);
			game.Do(game.Tap(plant), "press UIManager.liftPlant", "wait 2", Game.TapFor(free));
			Assert.True((plant.transform.position - free).magnitude < 0.05f);
			Assert.Equal(new Color(1, 1, 1, 65 / 255f), mover.ghostMats[0].color);
		}
	}

	[Fact]
	public void LiftTwiceAsksToDeleteAndConfirmingRemovesAndSaves()
	{
		using (Game game = Game.Pot())
		{
			Plant[] plants = game.Plants();
			// The second plant is dried first so that its later delete prompt shows the dead-plant
			// text; the third liftPlant press below confirms the first deletion.
			plants[1].water = 0;
			game.Do("wait 0.1", game.Tap(plants[0]), "press UIManager.liftPlant", "press UIManager.liftPlant");
			UIManager ui = game.Find<UIManager>();
			Assert.True(ui.confirmDelete.activeSelf);
			Assert.Equal(plants[0].scientificName, game.Text("DeletePlantName"));
			Assert.Equal("你确定要扔掉它吗?", game.Text("DeleteDescription"));
			game.Do("press UIManager.liftPlant", "wait 0.5");
			Assert.Equal(2, game.Plants().Length);
			Assert.DoesNotContain(game.FindAll<Plant>(), p => p.isGhosted());
			Assert.Equal(2, ((Array)Saves.Read(Path.Combine(game.Folder, "planterInfo.dat"))["_plants"]).Length);

			game.Do(game.Tap(plants[1]), "press UIManager.liftPlant", "press UIManager.liftPlant");
			Assert.Equal("这有助于施肥", game.Text("DeleteDescription"));
		}
	}

	[Fact]
	public void LiftedSnailMovesAroundTheRimAndCrawlsOn()
	{
		using (Game game = Game.Pot())
		{
			Transform snail = game.Find<Selector>().sTransforms[0];
			game.Do(game.TapSnail(), "press UIManager.liftPlant", "wait 2");
			Assert.False(snail.GetComponent<Snail>().enabled);
			float radius = new Vector3(snail.position.x, 0, snail.position.z).magnitude;
			// The target is two units out on the opposite side at height 1; the snail must keep
			// its rim distance and end within 15 degrees of the target's direction.
			Vector3 target = -new Vector3(snail.position.x, 0, snail.position.z).normalized * 2 + new Vector3(0, 1, 0);
			game.Do(Game.TapFor(target));
			Vector3 flat = new Vector3(snail.position.x, 0, snail.position.z);
			Assert.InRange(flat.magnitude, radius - 0.01f, radius + 0.01f);
			Assert.True(Vector3.Angle(flat, target - new Vector3(0, 1, 0)) < 15);
			Assert.True(snail.GetComponent<Snail>().enabled);
			Vector3 before = snail.position;
			game.Do("wait 1");
			Assert.True((snail.position - before).magnitude > 0.1f);

			// The snail's deletion is confirmed by a tap at 540 900 rather than a third press, and
			// plants can still be selected afterwards.
			game.Do(game.TapSnail(), "press UIManager.liftPlant", "press UIManager.liftPlant", "tap 540 900", "wait 0.5");
			Assert.Empty(game.FindAll<Snail>());
			Plant plant = game.Plants()[0];
			game.Do(game.Tap(plant));
			Assert.Equal(plant.scientificName, game.Text("PlantName"));
		}
	}

	[Fact]
	public void TapNearGrassWeedsItAndNearAPlantWeedsNothing()
	{
		using (Game game = Game.Pot())
		{
			int grass = game.FindAll<Grass>().Length;
			game.Do(game.Tap(game.Plants()[0]));
			Assert.Equal(grass, game.FindAll<Grass>().Length);
			game.Do("tap 540 100");
			// The first grass line of show names a blade, and its last two words give that blade's
			// screen point.
			string blade = game.Show().First(l => l.StartsWith("grass "));
			game.Do(Game.TapOn(blade));
			Assert.True(game.FindAll<Grass>().Length < grass);
			Assert.DoesNotContain(blade, game.Show());
			Assert.Contains(game.FindAll<Transform>(), t => t.name == "KillGraphic(Clone)");
		}
	}
}
