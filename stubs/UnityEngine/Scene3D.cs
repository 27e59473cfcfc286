// Stand-in for Unity's camera, sphere physics, renderers, materials, animator and audio.
// Nothing is drawn or heard: cameras compute rays and screen points, physics only answers overlap
// queries against SphereColliders, Animators only advance a state's normalized time, and
// AudioSources only keep time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public delegate void CameraCallback(Camera cam);
		public static CameraCallback onPreCull;
		public static CameraCallback onPreRender;
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Color backgroundColor;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}

		public void Render()
		{
			if (onPreCull != null) onPreCull(this);
			if (onPreRender != null) onPreRender(this);
		}
		public void ResetWorldToCameraMatrix() { }
		public void ResetProjectionMatrix() { }

		float aspect { get { return (float)Screen.width / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 pos)
		{
			float nx = 2 * pos.x / Screen.width - 1, ny = 2 * pos.y / Screen.height - 1;
			if (orthographic)
			{
				Vector3 o = transform.position + transform.rotation * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0);
				return new Ray(o, transform.forward);
			}
			float t = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			// The ray starts at the camera position, whereas Unity's ScreenPointToRay starts the
			// ray on the near clip plane.
			return new Ray(transform.position, transform.rotation * new Vector3(nx * t * aspect, ny * t, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float nx, ny;
			if (orthographic)
			{
				nx = v.x / (orthographicSize * aspect);
				ny = v.y / orthographicSize;
			}
			else
			{
				float t = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
				nx = v.x / (v.z * t * aspect);
				ny = v.y / (v.z * t);
			}
			return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, v.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }
		internal float worldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		static IEnumerable<SphereCollider> Spheres()
		{
			foreach (SphereCollider s in Object.FindObjectsOfType<SphereCollider>()) if (s.enabled) yield return s;
		}

		static float SegmentDistance(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float t = ab.sqrMagnitude < 1E-12f ? 0 : Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude);
			return (a + ab * t - p).magnitude;
		}

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius)
		{
			foreach (SphereCollider s in Spheres()) if (SegmentDistance(start, end, s.worldCenter) < radius + s.worldRadius) return true;
			return false;
		}

		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity)
		{
			// Sweeps are capped at 1000 units even when maxDistance is larger, which Unity does
			// not do.
			Vector3 d = direction.normalized * Mathf.Min(maxDistance, 1000f);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (SphereCollider s in Spheres())
			{
				Vector3 c = s.worldCenter;
				float r = radius + s.worldRadius;
				if (SegmentDistance(point1, point2 + d, c) >= r && SegmentDistance(point1 + d, point2, c) >= r) continue;
				bool overlapsAtStart = SegmentDistance(point1, point2, c) < r;
				// The reported distance is the sphere centre projected on the sweep direction, not
				// the travel to first contact as in Unity. For example, a sphere centred 5 units
				// ahead gives 5 whatever its radius.
				float along = Mathf.Max(0, Vector3.Dot(c - (point1 + point2) / 2, direction.normalized));
				hits.Add(new RaycastHit { collider = s, distance = overlapsAtStart ? 0 : along });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}
	}

	public class Shader
	{
		public string name;
		internal static Dictionary<string, Color> globals = new Dictionary<string, Color>();
		/// <summary>
		/// Any name yields a new Shader, unlike Unity, which returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material(string name) { this.name = name; color = Color.white; }
		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string n) { Color c; return colors.TryGetValue(n, out c) ? c : new Color(0, 0, 0, 0); }
		public void SetColor(string n, Color c) { colors[n] = c; }
		public void SetFloat(string n, float f) { floats[n] = f; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Rendering.ShadowCastingMode shadowCastingMode;
		public bool receiveShadows = true;
		Material[] mats = new Material[0];
		bool owned;
		public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); owned = false; } }
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { sharedMaterials = new[] { value }; } }
		public Material[] materials
		{
			get
			{
				if (!owned)
				{
					for (int i = 0; i < mats.Length; i++) if (mats[i] != null) mats[i] = new Material(mats[i]);
					owned = true;
				}
				return (Material[])mats.Clone();
			}
			set { mats = (Material[])value.Clone(); owned = true; }
		}
		public Material material { get { Material[] m = materials; return m.Length > 0 ? m[0] : null; } set { materials = new[] { value }; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public bool updateWhenOffscreen;
	}

	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		internal string state;
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) { return state == name; }
	}

	public class Animator : MonoBehaviour
	{
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		AnimatorStateInfo info;

		/// <summary>
		/// The layer is ignored, and there is one state shared by all layers.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			info.state = stateName;
			info.normalizedTime = normalizedTime;
		}
		public void StopPlayback() { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return info; }
		internal void Advance(float dt)
		{
			// Time advances by speed times seconds, not divided by the clip length as Unity's
			// normalized time is. So at speed 1, normalizedTime reaches 1 after one second,
			// whatever the clip.
			if (info.state != null) info.normalizedTime += speed * dt;
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : MonoBehaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		float endTime = -1;
		public bool isPlaying { get { return endTime >= 0 && Time.time < endTime; } }
		public void Play() { endTime = Time.time + (clip != null ? clip.length : 0); }
		public void Stop() { endTime = -1; }
		internal void Advance() { if (endTime >= 0 && Time.time >= endTime) endTime = -1; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogDensity;
		public static Material skybox;
	}

	public static class Resources
	{
		/// <summary>
		/// This returns null, whereas Unity returns an AsyncOperation that callers can wait on.
		/// </summary>
		public static object UnloadUnusedAssets() { return null; }
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
