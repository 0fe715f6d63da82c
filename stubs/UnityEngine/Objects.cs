// Stand-in for the Unity engine: its objects and components, with only the members this project
// calls. What the engine would draw or play is printed as a line on the console instead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		internal virtual bool alive => !destroyed;

		/// <summary>False when null or destroyed.</summary>
		public static implicit operator bool (Object obj) => (object)obj != null && obj.alive;

		public static bool operator == (Object a, Object b) => (object)a == null ? !b : (object)b == null ? !a : ReferenceEquals(a, b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public override bool Equals (object other) => ReferenceEquals(this, other);
		public override int GetHashCode () => base.GetHashCode();

		public static void Destroy (Object obj) {
			obj.destroyed = true;
			Engine.objects.Remove(obj as GameObject);
		}

		/// <summary>Destroys obj once t seconds of scaled time have passed.</summary>
		public static void Destroy (Object obj, float t) => Engine.destroys.Add((obj, Engine.time + t));
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		bool isActive = true;
		internal List<Component> components = new List<Component>();

		public GameObject () : this("New Game Object") {}

		public GameObject (string name) {
			this.name = name;
			Engine.objects.Add(this);
			AddComponent<Transform>();
		}

		public bool active {
			get => isActive;
			set {
				if (value != isActive) Console.WriteLine(name + (value ? " shown" : " hidden"));
				isActive = value;
			}
		}

		public Transform transform => (Transform)GetComponent(typeof(Transform));
		public Animation animation => (Animation)GetComponent(typeof(Animation));
		public Collider collider => (Collider)GetComponent(typeof(Collider));

		public Component GetComponent (Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		/// <summary>
		/// As the serializer does for scene objects, each public field of a [Serializable] class
		/// type (not an engine object, not an array) that is null gets a new instance.
		/// </summary>
		public T AddComponent<T> () where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				var type = field.FieldType;
				if (field.GetValue(component) == null && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null && !typeof(Object).IsAssignableFrom(type)) {
					field.SetValue(component, Activator.CreateInstance(type));
				}
			}
			return component;
		}

		/// <summary>
		/// Calls the named method (no parameter or one) on every MonoBehaviour of this object; one
		/// that returns IEnumerator is started as a coroutine.
		/// </summary>
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray()) {
				received |= Engine.Call(behaviour, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>The stand-in has no child objects, so this reaches this object alone.</summary>
		public void BroadcastMessage (string methodName, object value, SendMessageOptions options) => SendMessage(methodName, value, options);

		/// <summary>The first active object of that name.</summary>
		public static GameObject Find (string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.active);
	}

	public class Component : Object {
		public GameObject gameObject;

		internal override bool alive => !destroyed && gameObject;

		public Transform transform => gameObject.transform;
		public Collider collider => gameObject.collider;

		public string tag {
			get => gameObject.tag;
			set => gameObject.tag = value;
		}

		public void SendMessage (string methodName) => gameObject.SendMessage(methodName);
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		/// <summary>Runs the routine to its first yield at once; the frames resume it.</summary>
		public void StartCoroutine (IEnumerator routine) {
			var coroutine = new Engine.Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(coroutine);
			Engine.Step(coroutine);
		}
	}

	/// <summary>A position and a turn about the up axis, in degrees.</summary>
	public class Transform : Component {
		public Vector3 position;
		float angle;

		public void Rotate (float x, float y, float z) => angle += y;

		public void RotateAround (Vector3 axis, float degrees) => angle += degrees;

		public void LookAt (Transform target) {
			var way = target.position - position;
			angle = (float)(Math.Atan2(way.x, way.z) * 180 / Math.PI);
		}

		/// <summary>x to the right, z ahead.</summary>
		public Vector3 InverseTransformPoint (Vector3 point) {
			var way = point - position;
			double a = angle * Math.PI / 180;
			return new Vector3((float)(way.x * Math.Cos(a) - way.z * Math.Sin(a)), way.y, (float)(way.x * Math.Sin(a) + way.z * Math.Cos(a)));
		}
	}

	/// <summary>A box centred on the transform.</summary>
	public class Collider : Component {
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;

		public Bounds bounds => new Bounds(transform.position, size);
	}

	public class Animation : Behaviour {
		public bool isPlaying;

		public void Play (string animation) {
			isPlaying = true;
			Console.WriteLine(gameObject.name + ": animation " + animation + " played");
		}

		public void CrossFade (string animation) {
			isPlaying = true;
			Console.WriteLine(gameObject.name + ": animation " + animation + " cross-faded");
		}
	}

	public class AudioSource : Behaviour {
		public void Play () => Console.WriteLine(gameObject.name + ": sound played");
	}

	public class Camera : Behaviour {
		/// <summary>The scene's first camera.</summary>
		public static Camera mainCamera => Engine.objects.Select(o => o.GetComponent(typeof(Camera))).FirstOrDefault(c => c) as Camera;
	}

	public class GUITexture : Behaviour {
		public Rect pixelInset;
		Texture shown;

		public Texture texture {
			get => shown;
			set {
				shown = value;
				Console.WriteLine(gameObject.name + ": texture " + value.name);
			}
		}
	}

	public class GUIText : Behaviour {
		string shown;

		public string text {
			get => shown;
			set {
				if (value != shown) Console.WriteLine(gameObject.name + ": text " + value);
				shown = value;
			}
		}
	}

	/// <summary>Shows its text as a GUIText does; the stand-in draws neither.</summary>
	public class TextMesh : GUIText {}

	public class AnimationClip : Object {}

	public class Texture : Object {}

	public class Texture2D : Texture {}
}
