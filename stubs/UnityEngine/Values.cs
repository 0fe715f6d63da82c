// Stand-in for the Unity engine: its value types and static services, with only the members this
// project calls.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up => new Vector3(0, 1, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		/// <summary>
		/// A zero vector gives NaN components here, unlike Unity, which returns the zero vector.
		/// </summary>
		public Vector3 normalized => this * (1 / magnitude);
		internal float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;

		/// <summary>current moved toward target by at most maxDistanceDelta, not past it.</summary>
		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta) {
			var way = target - current;
			return way.magnitude <= maxDistanceDelta ? target : current + way.normalized * maxDistanceDelta;
		}

		public override string ToString () => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
	}

	public struct Bounds {
		public Vector3 center, size;

		public Bounds (Vector3 center, Vector3 size) {
			this.center = center;
			this.size = size;
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString () => string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Time {
		public static float timeScale = 1;
		/// <summary>The frame's seconds times timeScale.</summary>
		public static float deltaTime;
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 800 by 600 in this stub, unlike Unity, where these follow the current window.
		/// </summary>
		public const int width = 800, height = 600;
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs {
		internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt (string key) => values.TryGetValue(key, out var value) ? value : 0;
		public static void SetInt (string key, int value) => values[key] = value;
	}

	public static class Debug {
		public static void Log (object message) => Console.WriteLine(message);
		public static void LogError (object message) => Console.WriteLine("Error: " + message);
	}

	public static class Physics {
		/// <summary>True when the ray meets a collider's box within distance; a box that holds the origin doesn't count.</summary>
		public static bool Raycast (Vector3 origin, Vector3 direction, float distance) {
			direction = direction.normalized;
			foreach (var collider in Engine.Colliders()) {
				var box = collider.bounds;
				if (Engine.Overlap(box, new Bounds(origin, default))) continue;
				float near = 0, far = distance;
				for (int axis = 0; axis < 3; axis++) {
					float from = origin[axis] - box.center[axis], half = box.size[axis] / 2, step = direction[axis];
					if (step == 0) {
						if (Math.Abs(from) > half) far = -1;
					} else {
						float t1 = (-half - from) / step, t2 = (half - from) / step;
						near = Math.Max(near, Math.Min(t1, t2));
						far = Math.Min(far, Math.Max(t1, t2));
					}
				}
				if (near <= far) return true;
			}
			return false;
		}
	}

	public static class Random {
		/// <summary>
		/// Seed 1 repeats the same draws on every run, unlike Unity, whose seed differs from run to
		/// run.
		/// </summary>
		internal static System.Random generator = new System.Random(1);

		public static Vector3 onUnitSphere {
			get {
				Vector3 point;
				do {
					point = new Vector3(Next(), Next(), Next());
				} while (point.magnitude > 1 || point.magnitude < 0.01f);
				return point.normalized;
			}
		}

		static float Next () => (float)(generator.NextDouble() * 2 - 1);
	}

	public static class Gizmos {
		public static Color color;

		public static void DrawCube (Vector3 center, Vector3 size) => Console.WriteLine("gizmo cube at " + center + ", size " + size + ", " + color);
	}
}
