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

	/// <summary>Job 2: start button, pot 1, starter set 1, a name, then the Pot scene.</summary>
	public void NewPot(string name = "Fern", int pot = 1, int set = 1)
	{
		Do("press GotoScene.goToScene 2", "wait 0.1");
		for (int i = 0; i < pot; i++) Do("press SwipeToFocus.next");
		Do("wait 1", "press SwipeToFocus.SelectPressed", "wait 0.1");
		for (int i = 0; i < set; i++) Do("press SwipeToFocus.next");
		Do("wait 1", "press SwipeToFocus.SelectPressed", "wait 0.1");
		Do("press Keyboard.startTyping", "type " + name, "press Keyboard.saveName", "wait 0.5");
	}

	public void Dispose()
	{
		if (owned && Directory.Exists(Folder)) Directory.Delete(Folder, true);
	}
}
