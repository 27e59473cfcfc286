using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;

/// <summary>Reads the game's save files back.</summary>
static class Saves
{
	public static object Load(string path)
	{
		using (FileStream f = File.OpenRead(path)) return new BinaryFormatter().Deserialize(f);
	}

	/// <summary>The dict (or keys, or sc) field of a saved object.</summary>
	public static Dictionary<string, object> Read(string path)
	{
		object o = Load(path);
		return (Dictionary<string, object>)o.GetType().GetFields().First(f => f.FieldType == typeof(Dictionary<string, object>)).GetValue(o);
	}

	public static Dictionary<PlantType, int> Seeds(string folder)
	{
		object o = Load(Path.Combine(folder, "sc.dat"));
		return (Dictionary<PlantType, int>)o.GetType().GetField("sc").GetValue(o);
	}
}

/// <summary>Moves the nursery carousel to an item by name.</summary>
static class Nurseries
{
	public static void Select(Game game, string item)
	{
		Nursery nursery = game.Find<Nursery>();
		UnityEngine.RectTransform[] items = nursery.plantName.GetComponentsInChildren<UnityEngine.RectTransform>(true);
		int index = System.Array.FindIndex(items, r => r.name == item) - 1;
		game.Do("press Nursery.setSelection " + index, "wait 1");
	}
}

/// <summary>Writes save files the way the game's own classes hold them.</summary>
static class SaveWriter
{
	public static void Write(string path, object o)
	{
		using (FileStream f = File.Create(path)) new BinaryFormatter().Serialize(f, o);
	}

	/// <summary>Changes one value of a saved pot and writes it back.</summary>
	public static void Change(string path, string key, object value)
	{
		object o = Saves.Load(path);
		Dictionary<string, object> d = (Dictionary<string, object>)o.GetType().GetField("dict").GetValue(o);
		d[key] = value;
		Write(path, o);
	}

	public static void Seeds(string folder, Dictionary<PlantType, int> seeds)
	{
		object sc = System.Activator.CreateInstance(typeof(DataManager).Assembly.GetType("SC"));
		sc.GetType().GetField("sc").SetValue(sc, seeds);
		Write(Path.Combine(folder, "sc.dat"), sc);
	}
}
