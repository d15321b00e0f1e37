// Stand-in for the Unity engine, the host that is not here: only the members that src/ and stubs/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }
		public static implicit operator bool(Object o) => !(o is null || o.destroyed);
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override string ToString() => name + " (" + GetType().Name + ")";
		public static void Destroy(GameObject obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));
		/// <summary>
		/// Empty in this stub, which has no scene loading; Unity keeps the object alive across a
		/// scene load.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {}
		public static Object FindObjectOfType(Type type) => Engine.Live<Component>().FirstOrDefault(type.IsInstanceOfType);
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new();
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public GameObject(string name) {
			this.name = name;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}
		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			(c as MonoBehaviour)?.Call("Awake");
			return c;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		/// <summary>
		/// Calls the method on every MonoBehaviour that has it and silently skips the rest; Unity
		/// by default logs an error when no component receives the message.
		/// </summary>
		public void SendMessage(string method, object value) {
			foreach (var b in GetComponents<MonoBehaviour>()) b.Call(method, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
	}

	public class MonoBehaviour : Component {
		internal bool started;
		public static void print(object message) => Debug.Log(message);
		public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
		internal void Call(string method, params object[] args) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
	}

	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new();
		Transform parentTransform;
		/// <summary>
		/// A plain world position: unlike Unity, setting parent does not make children follow their
		/// parent's position or rotation.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 up => rotation * Vector3.up;
		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Matches only direct children by exact name; Unity's Find also takes slash-separated
		/// paths to deeper children.
		/// </summary>
		public Transform Find(string n) => children.Find(c => c.name == n);
		public IEnumerator GetEnumerator() => children.GetEnumerator();
		public void Rotate(float x, float y, float z) => rotation *= Quaternion.Euler(x, y, z);
	}

	// The frame loop and the scene, driven by the host.
	public static class Engine {
		public static readonly List<GameObject> objects = new();
		internal static readonly List<(GameObject o, float t)> destroys = new();
		static readonly List<(MonoBehaviour b, IEnumerator e, float t)> routines = new();
		internal static IEnumerable<T> Live<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<T>());
		internal static void Step(MonoBehaviour b, IEnumerator e) {
			if (e.MoveNext()) routines.Add((b, e, Time.time + ((e.Current as WaitForSeconds)?.seconds ?? 0)));
		}
		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (var b in Live<MonoBehaviour>().ToList()) {
				if (!b.started) {
					b.started = true;
					b.Call("Start");
				}
				b.Call("Update");
			}
			var due = routines.FindAll(r => r.t < Time.time);
			routines.RemoveAll(due.Contains);
			foreach (var r in due) if (r.b) Step(r.b, r.e);
			var gone = destroys.FindAll(d => d.t <= Time.time);
			destroys.RemoveAll(gone.Contains);
			foreach (var d in gone) Kill(d.o);
		}
		internal static void Kill(GameObject o) {
			o.destroyed = true;
			objects.Remove(o);
			o.transform.parent = null;
			foreach (var c in o.components) c.destroyed = true;
			foreach (var c in o.transform.children.ToArray()) Kill(c.gameObject);
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public enum RuntimePlatform { WindowsPlayer, WindowsEditor, Android, LinuxPlayer }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// Unlike Unity, where quitting ends the player, this calls OnApplicationQuit and then
		/// destroys every object, so the host can go on building a new scene.
		/// </summary>
		public static void Quit() {
			foreach (var b in Engine.Live<MonoBehaviour>().ToList()) b.Call("OnApplicationQuit");
			foreach (var o in Engine.objects.ToArray()) Engine.Kill(o);
		}
	}

	public static class PlayerPrefs {
		public static string path = "playerprefs.txt";
		static Dictionary<string, string> Load() => File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new();
		public static bool HasKey(string key) => Load().ContainsKey(key);
		public static string GetString(string key, string defaultValue) => Load().TryGetValue(key, out var v) ? v : defaultValue;
		/// <summary>
		/// Each call rereads and rewrites the whole file; Unity keeps changes in memory and writes
		/// them on Save or at quit.
		/// </summary>
		public static void SetString(string key, string value) {
			var prefs = Load();
			prefs[key] = value;
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public class Ping {
		public string ip { get; }
		public bool isDone { get; }
		/// <summary>
		/// Pings synchronously with a one-second timeout inside the constructor and sets isDone
		/// only on success, so a failed or non-IP address never becomes done; Unity's Ping runs in
		/// the background.
		/// </summary>
		public Ping(string address) {
			ip = address;
			if (IPAddress.TryParse(address, out var a)) isDone = new System.Net.NetworkInformation.Ping().Send(a, 1000).Status == IPStatus.Success;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) {}
		internal N.Vector3 n => new(x, y, z);
		public static Vector3 zero => new();
		public static Vector3 up => new(0, 1, 0);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.n - b.n);
		public static Vector3 operator -(Vector3 a) => new(-a.n);
		public static Vector3 operator *(Vector3 a, float d) => new(a.n * d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).n.LengthSquared() < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	}

	public struct Quaternion {
		N.Quaternion q;
		Quaternion(N.Quaternion q) => this.q = q;
		public static Quaternion identity => new(N.Quaternion.Identity);
		public static Quaternion Euler(float x, float y, float z) => new(N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection) {
			N.Vector3 f = N.Vector3.Normalize(fromDirection.n), t = N.Vector3.Normalize(toDirection.n);
			return new(N.Quaternion.Normalize(new N.Quaternion(N.Vector3.Cross(f, t), 1 + N.Vector3.Dot(f, t))));
		}
		public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
		public static Vector3 operator *(Quaternion a, Vector3 v) => new(N.Vector3.Transform(v.n, a.q));
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
	}

	public class Material {
		public Color color = new(1, 1, 1, 1);
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new();
	}

	public class Collider : Component {}

	public struct RaycastHit {
		public Vector3 normal;
	}

	// Each Collider is a flat surface through its object's position, facing its up.
	public static class Physics {
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
			hitInfo = default;
			float nearest = float.MaxValue;
			foreach (var c in Engine.Live<Collider>()) {
				var normal = c.transform.up;
				float t = N.Vector3.Dot((c.transform.position - origin).n, normal.n) / N.Vector3.Dot(direction.n, normal.n);
				if (t >= 0 && t < nearest) {
					nearest = t;
					hitInfo.normal = normal;
				}
			}
			return nearest < float.MaxValue;
		}
	}

	public enum AudioRolloffMode { Logarithmic }

	public class AudioClip : Object {
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new() { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		public float pitch = 1, volume = 1;
		public AudioRolloffMode rolloffMode;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Only sets a flag: isPlaying stays true until Stop, whereas Unity clears it when a
		/// non-looping clip ends.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	// A plain Android device: the host sets its display metrics.
	public class AndroidJavaObject {
		public static readonly Dictionary<string, object> displayMetrics = new();
		readonly Dictionary<string, object> fields = new();
		public AndroidJavaObject(string className) {}
		/// <summary>
		/// Any call with a result returns a new empty object whatever the method; only a void
		/// getMetrics call has an effect, copying the host's metrics into the argument, unlike
		/// Unity, which calls into Java.
		/// </summary>
		public T Call<T>(string methodName) => (T)(object)new AndroidJavaObject(methodName);
		public void Call(string methodName, params object[] args) {
			if (methodName == "getMetrics") foreach (var m in displayMetrics) ((AndroidJavaObject)args[0]).fields[m.Key] = m.Value;
		}
		public T Get<T>(string fieldName) => (T)fields[fieldName];
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {}
		public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(fieldName);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Random {
		static readonly System.Random random = new();
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Mathf {
		public static float Sqrt(float f) => MathF.Sqrt(f);
	}
}
