/*
 * Drives the game from typed commands. The constructor resets the engine and sends its output to
 * Output and the echo callback. It then points the data paths at the save folder, registers the
 * scenes and runs frames until the first scene has handed over. Run parses one line into synthetic
 * touches, key presses, keyboard text, focus events or reflective button clicks, and advances
 * frames through Frames, which halts once quit is requested. Show prints the visible texts and,
 * with a main camera, the plants, grass and snail with screen positions in the form tap accepts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: loads the scenes, runs frames and plays the player's input, one
/// typed command at a time (see README.md for the commands).
/// </summary>
public class Runner
{
	public readonly List<string> Output = new List<string>();
	readonly Action<string> echo;

	public Runner(string saveFolder, Action<string> echo = null, int seed = -1)
	{
		Engine.Reset();
		this.echo = echo;
		Engine.output = Print;
		Directory.CreateDirectory(saveFolder);
		Application.persistentDataPath = Application.dataPath = Path.GetFullPath(saveFolder);
		// Only a seed of zero or more reseeds Unity's random state; the default of -1 leaves it
		// alone.
		if (seed >= 0) UnityEngine.Random.InitState(seed);
		Scenes.Register();
		Engine.LoadNow(0);
		// Frames run, at most ten, until the active scene is no longer index 0, and then one more
		// so the next scene has had its first frame.
		for (int i = 0; i < 10 && SceneManager.GetActiveScene().buildIndex == 0; i++) Engine.Frame();
		Engine.Frame();
	}

	public bool Done { get { return Engine.quitRequested; } }

	void Print(string line)
	{
		Output.Add(line);
		if (echo != null) echo(line);
	}

	public void Frames(int n)
	{
		// Stops early once quit is requested, so later commands of a script run no frames.
		for (int i = 0; i < n && !Done; i++) Engine.Frame();
	}

	static Touch Finger(int id, Vector2 position, Vector2 delta, TouchPhase phase)
	{
		return new Touch { fingerId = id, position = position, deltaPosition = delta, phase = phase, deltaTime = Engine.frameSeconds };
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Plays one command line.</summary>
	public void Run(string line)
	{
		string t = line.TrimStart(' ', '\t').TrimEnd('\r', '\n');
		int space = t.IndexOf(' ');
		string command = space < 0 ? t.Trim() : t.Substring(0, space);
		string rest = space < 0 ? "" : t.Substring(space + 1);
		string[] a = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (command)
			{
				case "": break;
				// Seconds become frames, rounded: if a frame lasts 0.02 s, wait 1 runs 50 frames.
				case "wait": Frames((int)Math.Round(F(a[0]) / Engine.frameSeconds)); break;
				case "tap":
					Vector2 p = new Vector2(F(a[0]), F(a[1]));
					// A tap is a Began frame and an Ended frame at one point, then the touches are
					// cleared so the finger does not linger into later frames.
					Input.SetTouches(Finger(0, p, Vector2.zero, TouchPhase.Began));
					Frames(1);
					Input.SetTouches(Finger(0, p, Vector2.zero, TouchPhase.Ended));
					Frames(1);
					Input.SetTouches();
					break;
				case "drag": Drag(new Vector2(F(a[0]), F(a[1])), new Vector2(F(a[2]), F(a[3]))); break;
				case "pinch": Pinch(F(a[0])); break;
				case "key":
					// Key names match KeyCode without regard to case; an unknown name throws
					// ArgumentException, which the catch below reports.
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true));
					Frames(1);
					break;
				case "press": Press(a); break;
				case "type":
					// The whole rest of the line is typed, spaces included, not just the first
					// argument.
					if (!TouchScreenKeyboard.Type(rest)) Print("error: no keyboard is open");
					Frames(1);
					break;
				case "focus":
					Engine.Broadcast("OnApplicationFocus", a[0] == "on");
					Frames(1);
					break;
				case "show": Show(); break;
				default: Print("error: unknown command " + command); break;
			}
			// A scene loaded by the command's last frame runs its first frame before the next command,
			// as no button of a scene can be clicked before then.
			if (Time.timeSinceLevelLoad == 0) Frames(1);
		}
		catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			// A missing argument surfaces as IndexOutOfRangeException and a bad number as
			// FormatException; both land here and the line is echoed with the message, while other
			// exception types propagate.
			Print("error: " + line + ": " + e.Message);
		}
	}

	void Drag(Vector2 from, Vector2 to)
	{
		// Takes twelve frames: Began at from, ten Moved steps each a tenth of the way with that
		// step as the delta, then Ended at to. Dragging from (0, 0) to (100, 0) moves 10 pixels a
		// frame.
		Input.SetTouches(Finger(0, from, Vector2.zero, TouchPhase.Began));
		Frames(1);
		Vector2 last = from;
		for (int i = 1; i <= 10; i++)
		{
			Vector2 now = from + (to - from) * (i / 10f);
			Input.SetTouches(Finger(0, now, now - last, TouchPhase.Moved));
			Frames(1);
			last = now;
		}
		Input.SetTouches(Finger(0, to, Vector2.zero, TouchPhase.Ended));
		Frames(1);
		Input.SetTouches();
	}

	void Pinch(float d)
	{
		Vector2 c = new Vector2(Screen.width / 2f, Screen.height / 2f);
		// The fingers start 200 pixels above and below the centre; for a negative d they start a
		// further -d/2 out, so pinching by -100 starts at 250 and ends at 200 without the fingers
		// crossing.
		Vector2 off = new Vector2(0, 200 + Math.Max(0, -d) / 2);
		Input.SetTouches(Finger(0, c - off, Vector2.zero, TouchPhase.Began), Finger(1, c + off, Vector2.zero, TouchPhase.Began));
		Frames(1);
		// Each finger moves d/20 a frame for ten frames, so their separation changes by d in
		// total; finger 0 moves the other way, hence its negated delta.
		Vector2 step = new Vector2(0, d / 20f);
		for (int i = 1; i <= 10; i++)
		{
			Vector2 o = off + step * i;
			Input.SetTouches(Finger(0, c - o, step * -1, TouchPhase.Moved), Finger(1, c + o, step, TouchPhase.Moved));
			Frames(1);
		}
		Vector2 end = off + step * 10;
		Input.SetTouches(Finger(0, c - end, Vector2.zero, TouchPhase.Ended), Finger(1, c + end, Vector2.zero, TouchPhase.Ended));
		Frames(1);
		Input.SetTouches();
	}

	/// <summary>A UI button whose click calls Type.method on the first active component of Type; a GameObject argument is named.</summary>
	void Press(string[] a)
	{
		// Without a dot, Substring gets a length of -1 and throws an ArgumentException subtype,
		// which Run reports.
		int dot = a[0].LastIndexOf('.');
		string typeName = a[0].Substring(0, dot), methodName = a[0].Substring(dot + 1);
		// The game's assembly is searched first with the name as given, then the engine's assembly
		// with a UnityEngine. prefix.
		Type type = typeof(DataManager).Assembly.GetType(typeName) ?? typeof(Engine).Assembly.GetType("UnityEngine." + typeName);
		if (type == null)
		{
			Print("error: no type " + typeName);
			return;
		}
		// The instance check accepts subclasses, and the first active match in search order is the
		// one used.
		Component target = Array.Find(UnityEngine.Object.FindObjectsOfType<Component>(), type.IsInstanceOfType);
		if (target == null)
		{
			Print("error: no active " + typeName);
			return;
		}
		int given = a.Length - 1;
		foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
		{
			ParameterInfo[] ps = m.GetParameters();
			int required = Array.FindAll(ps, x => !x.IsOptional).Length;
			// An overload fits when the argument count lies between its required and total
			// parameter counts; the first fitting method in reflection order is the one called.
			if (m.Name != methodName || given < required || given > ps.Length) continue;
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				args[i] = i >= given ? ps[i].DefaultValue : ps[i].ParameterType == typeof(GameObject) ? Named(a[i + 1])
					: Convert.ChangeType(a[i + 1], ps[i].ParameterType, CultureInfo.InvariantCulture);
			try
			{
				m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				// An exception thrown inside the called method is printed with its stack trace
				// instead of ending the run.
				Print(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
			}
			Frames(1);
			return;
		}
		Print("error: no method " + a[0] + " taking " + given + " argument(s)");
	}

	/// <summary>The active object a button's onClick names.</summary>
	static GameObject Named(string name)
	{
		// GameObject.Find sees only active objects; the thrown ArgumentException is reported by
		// Run's catch.
		GameObject go = GameObject.Find(name);
		if (go == null) throw new ArgumentException("no active object " + name);
		return go;
	}

	string At(Vector3 world)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(world);
		// Rounded to whole pixels in the form tap takes, so a printed position can be tapped as it
		// is.
		return "at " + (int)Math.Round(s.x) + " " + (int)Math.Round(s.y);
	}

	/// <summary>The screen: scene, texts, then plants, grass and the snail with tap positions.</summary>
	void Show()
	{
		Print("scene: " + SceneManager.GetActiveScene().name);
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			if (t.enabled && !string.IsNullOrEmpty(t.text) && t.GetComponentInParent<Canvas>() is Canvas c && c.enabled) Print(t.name + ": " + t.text.Replace("\n", " "));
		if (Camera.main == null) return;
		foreach (Plant p in UnityEngine.Object.FindObjectsOfType<Plant>())
		{
			if (p.isGhosted()) continue;
			// A blank or whitespace-only personal name falls back to the scientific name.
			string name = p.personalName.Trim().Length > 0 ? p.personalName : p.scientificName;
			// Water prints with no decimals, so 49.6 shows as 50.
			Print("plant " + p.variety + " \"" + name + "\" water " + p.water.ToString("F0", CultureInfo.InvariantCulture) + (p.isDead ? " dead " : " ") + At(p.transform.position));
		}
		foreach (Grass g in UnityEngine.Object.FindObjectsOfType<Grass>()) Print("grass " + At(g.transform.position));
		Selector selector = UnityEngine.Object.FindObjectOfType<Selector>();
		foreach (Snail s in UnityEngine.Object.FindObjectsOfType<Snail>())
			if (selector != null && Array.IndexOf(selector.sTransforms, s.transform) >= 0) Print("snail \"" + selector.sNames[0] + "\" " + At(s.transform.position));
	}
}
