// Stand-in for the Unity engine's parts that the scripts use: maths, camera and ray casts,
// renderers, text, sound, input and the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static bool operator ==(Vector3 a, Vector3 b) { return Distance(a, b) < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }

		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float d = Distance(current, target);
			if (d <= maxDistanceDelta || d == 0) return target;
			Vector3 v = target - current;
			float k = maxDistanceDelta / d;
			return current + new Vector3(v.x * k, v.y * k, v.z * k);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		// The upper bound is excluded.
		public static int Range(int min, int max) { return min < max ? random.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public struct Ray
	{
		public Vector3 origin;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public class Collider : Component { }
	public class BoxCollider : Collider { }

	public class Camera : Component
	{
		// World units a pixel spans.
		public const float SCALE = 0.05f;
		public float fieldOfView = 60;

		/// <summary>
		/// Any Camera found is returned here, while Unity's Camera.main returns the first enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return (Camera)FindObjectOfType(typeof(Camera)); } }
		public static Camera mainCamera { get { return main; } }

		// The ray from a pixel, through the camera's position, looking along z.
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 c = transform.position;
			// The field of view is ignored and a pixel always spans SCALE units; in Unity the ray
			// follows the camera's projection.
			return new Ray { origin = new Vector3(c.x + (pos.x - Screen.width / 2f) * SCALE, c.y + (pos.y - Screen.height / 2f) * SCALE, c.z) };
		}
	}

	public static class Physics
	{
		// Hits the nearest box in z whose object is active and not on layer 2 (ignore raycast).
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float near = float.MaxValue;
			foreach (BoxCollider b in Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				Vector3 p = b.transform.position, s = b.transform.localScale;
				// Only the box's x and y extent, taken from its transform's scale, is tested, and
				// the ray's direction plays no part; Unity casts along the ray against the
				// collider's real bounds.
				if (b.gameObject.layer == 2 || Math.Abs(ray.origin.x - p.x) > s.x / 2 || Math.Abs(ray.origin.y - p.y) > s.y / 2 || p.z >= near) continue;
				near = p.z;
				hit.collider = b;
			}
			return hit.collider != null;
		}
	}

	public class Material
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		float _volume = 1;
		double started = -1;

		// Stays within 0 and 1.
		public float volume { get { return _volume; } set { _volume = Math.Clamp(value, 0, 1); } }
		public bool isPlaying { get { return started >= 0 && clip != null && Engine.time - started < clip.length; } }
		public void Play() { started = Engine.time; }
		public void Stop() { started = -1; }
		/// <summary>
		/// Pausing forgets the position just as Stop does, whereas a paused Unity source can resume
		/// where it stopped.
		/// </summary>
		public void Pause() { started = -1; }
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public enum KeyCode { Escape, Menu }

	public static class Input
	{
		static bool pressed, was_pressed;
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), was_held = new HashSet<KeyCode>();
		public static Vector3 mousePosition;

		// The start presses the screen and holds keys for the frames that follow.
		public static void Set(bool press, Vector3 pos, KeyCode? key)
		{
			pressed = press;
			mousePosition = pos;
			held.Clear();
			if (key != null) held.Add(key.Value);
		}

		// At a frame's end what was held is kept to tell presses and releases apart.
		internal static void Step()
		{
			was_pressed = pressed;
			was_held = new HashSet<KeyCode>(held);
		}

		/// <summary>
		/// The button number is ignored, while Unity tells buttons 0, 1 and 2 apart.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return pressed && !was_pressed; }
		public static bool GetMouseButton(int button) { return pressed; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && was_held.Contains(key); }
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
	}
}
