/*
 * Creates GameObjects under an optional parent and builds helpers on top of that. Make is the
 * base, Rect adds a RectTransform with a position and size, and Canvas, Label, Picture and Button
 * each add one component to such a rect. Every Picture, and so every Button, gets a blank sprite
 * named after it. The remaining helpers make materials and silent clips, create an inactive prefab
 * holder, and switch objects off while handing them back so they can be assigned inline.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scene builders use to make objects, UI elements and blank placeholder art.
/// </summary>
static class Build
{
	public static GameObject Make(string name, Transform parent, params Type[] types)
	{
		GameObject go = new GameObject(name, types);
		// With a null parent the new object stays at the scene root.
		if (parent != null) go.transform.SetParentLocal(parent);
		return go;
	}

	public static GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Make(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	public static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
	{
		RectTransform rt = (RectTransform)Make(name, parent, typeof(RectTransform)).transform;
		rt.anchoredPosition = new Vector2(x, y);
		rt.localPosition = new Vector3(x, y, 0);
		rt.sizeDelta = new Vector2(w, h);
		return rt;
	}

	public static Canvas Canvas(string name, Transform parent = null)
	{
		// The rect sits at (540, 960), half its 1080 by 1920 size, so with the default centre
		// pivot its lower-left corner lands on the origin.
		RectTransform rt = Rect(name, parent, 540, 960, 1080, 1920);
		return rt.gameObject.AddComponent<Canvas>();
	}

	public static Text Label(string name, Transform parent, string text, float x = 0, float y = 0)
	{
		Text t = Rect(name, parent, x, y, 600, 80).gameObject.AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Picture(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
	{
		Image i = Rect(name, parent, x, y, w, h).gameObject.AddComponent<Image>();
		i.sprite = Art(name);
		return i;
	}

	public static Button Button(string name, Transform parent, float x = 0, float y = 0)
	{
		return Picture(name, parent, x, y).gameObject.AddComponent<Button>();
	}

	public static Camera Camera(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Make(name, parent, localPosition);
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	/// <summary>An inactive holder: prefabs under it never run.</summary>
	public static Transform Holder()
	{
		GameObject go = Make("Prefabs", null);
		go.SetActive(false);
		return go.transform;
	}

	public static Sprite Art(string name) { return new Sprite { name = name }; }
	public static Material Mat(string name) { return new Material(name); }
	/// <summary>
	/// Makes a mono, non-streamed clip at 8000 samples per second, so 20 seconds gives 160000
	/// samples.
	/// </summary>
	public static AudioClip Silence(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false); }

	/// <summary>
	/// Switches the component's whole object off and returns the component, so a field can be
	/// assigned and hidden in one expression.
	/// </summary>
	public static T Inactive<T>(T c) where T : Component
	{
		c.gameObject.SetActive(false);
		return c;
	}

	public static GameObject Inactive(GameObject go)
	{
		go.SetActive(false);
		return go;
	}
}
