using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A save folder of its own and the start's command runner, driven as the player would.
/// </summary>
sealed class Game : IDisposable
{
	public readonly string Folder;
	public Runner Runner;
	readonly bool owned;

	public Game(string folder = null)
	{
		owned = folder == null;
		Folder = folder ?? Path.Combine(Path.GetTempPath(), "pot-" + Guid.NewGuid().ToString("N"));
		Runner = new Runner(Folder, null, 7);
	}

	/// <summary>Leaves the game and starts it again on the same folder.</summary>
	public void Restart() { Runner = new Runner(Folder, null, 7); }

	public void Do(params string[] commands)
	{
		foreach (string c in commands) Runner.Run(c);
		Assert.DoesNotContain(Runner.Output, l => l.Contains("Exception"));
	}

	public List<string> Show()
	{
		int from = Runner.Output.Count;
		Runner.Run("show");
		return Runner.Output.Skip(from).ToList();
	}

	public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

	public string Text(string name)
	{
		string line = Show().FirstOrDefault(l => l.StartsWith(name + ": "));
		return line == null ? null : line.Substring(name.Length + 2);
	}

	public T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
	public T[] FindAll<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }

	/// <summary>The "at X Y" of a show line, as a tap command.</summary>
	public static string TapOn(string showLine)
	{
		string[] w = showLine.Split(' ');
		return "tap " + w[w.Length - 2] + " " + w[w.Length - 1];
	}

	/// <summary>A new game with a new pot made.</summary>
	public static Game Pot()
	{
		Game game = new Game();
		game.NewPot("Fern");
		return game;
	}

	public Plant[] Plants() { return Find<DataManager>().plantParent.GetComponentsInChildren<Plant>(); }

	public string Tap(Plant plant) { return TapOn(Show().First(l => l.StartsWith("plant " + plant.variety + " "))); }

	public string TapSnail() { return TapOn(Show().First(l => l.StartsWith("snail "))); }

	/// <summary>A tap that lands a ghost (drawn 50 px up and left of the finger) on a world point.</summary>
	public static string TapFor(Vector3 world)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(world);
		return "tap " + (int)Math.Round(s.x + 50) + " " + (int)Math.Round(s.y - 50);
	}

	/// <summary>A spot in the pot where nothing lies within radius.</summary>
	public static Vector3 FreeSpot(float radius)
	{
		for (float r = 0.6f; r < 2.5f; r += 0.3f)
			for (int a = 0; a < 360; a += 5)
			{
				Vector3 p = Quaternion.AngleAxis(a, Vector3.up) * new Vector3(r, 0, 0) + new Vector3(0, 1, 0);
				if (!Physics.CheckCapsule(p + Vector3.up * 50, p - Vector3.up * 50, radius)) return p;
			}
		throw new InvalidOperationException("no free spot");
	}

	/// <summary>A new pot, as the README's example plays it: start button, a pot, a starter set, a name, then the Pot scene.</summary>
	public void NewPot(string name = "Fern", int pot = 1, int set = 1)
	{
		Do("press GotoScene.goToScene 2");
		for (int i = 0; i < pot; i++) Do("press SwipeToFocus.next");
		Do("press SwipeToFocus.SelectPressed");
		for (int i = 0; i < set; i++) Do("press SwipeToFocus.next");
		Do("press SwipeToFocus.SelectPressed", "press Keyboard.startTyping", "type " + name, "press Keyboard.saveName", "wait 1");
	}

	public void Dispose()
	{
		if (owned && Directory.Exists(Folder)) Directory.Delete(Folder, true);
	}
}
