// Stand-in for Unity's touch and key input, the phone's on-screen keyboard and the UI event system.
// The host sets touches, keys and keyboard text; there is no device, no mouse of its own and no UI
// hit testing (a touch is over UI only when the host says so).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Space = 32, Escape = 27, P = 112, Z = 122 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static bool released;

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButton(int button)
		{
			return button == 0 && touches.Exists(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
		}
		public static bool GetMouseButtonUp(int button) { return button == 0 && released; }

		/// <summary>Host: the touches of the coming frame.</summary>
		public static void SetTouches(params Touch[] list)
		{
			touches.Clear();
			touches.AddRange(list);
			released = touches.Exists(t => t.phase == TouchPhase.Ended);
		}
		/// <summary>Host: a key that goes down in the coming frame.</summary>
		public static void PressKey(KeyCode key) { keysDown.Add(key); }
		/// <summary>Host: whether the current touch lies on a UI element.</summary>
		public static bool pointerOverUI;

		internal static void EndFrame() { keysDown.Clear(); }
		internal static void Clear() { touches.Clear(); keysDown.Clear(); released = false; pointerOverUI = false; }
	}

	public enum TouchScreenKeyboardType { Default }

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard current;
		public string text;
		public bool done;

		public static bool visible { get { return current != null && !current.done; } }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default)
		{
			current = new TouchScreenKeyboard { text = text };
			return current;
		}
		/// <summary>Host: the player types text into the open keyboard and presses done.</summary>
		public static bool Type(string text)
		{
			if (current == null) return false;
			current.text = text;
			current.done = true;
			return true;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }
		public bool alreadySelecting { get { return false; } }
		public GameObject currentSelectedGameObject { get { return null; } }
		void OnEnable() { current = this; }
		public bool IsPointerOverGameObject(int pointerId) { return Input.pointerOverUI; }
	}

	public class PointerEventData { }
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
}
