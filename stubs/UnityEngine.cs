// Stand-in for the Unity engine, which can't be had here: only what the game's files call, plus the
// player loop that the host runs. It is not the engine: a scene is a list of objects, nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		private string _name;
		public virtual string name { get { return _name; } set { _name = value; } }

		/// <summary>Copies a prefab with its children, component types and transform values into the scene.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject Clone = Copy((GameObject)original, null);
			Clone.name = original.name + "(Clone)";
			return Clone;
		}

		private static GameObject Copy(GameObject Source, Transform Parent)
		{
			GameObject Clone = new GameObject(Source.name);
			Clone.SetActive(Source.activeSelf);
			Clone.transform.parent = Parent;
			Clone.transform.localPosition = Source.transform.localPosition;
			Clone.transform.localRotation = Source.transform.localRotation;
			Clone.transform.localScale = Source.transform.localScale;
			foreach(Component Part in Source.components.Where(c => !(c is Transform)))
				Clone.AddComponent(Part.GetType());
			foreach(Transform Child in Source.transform)
				Copy(Child.gameObject, Clone.transform);
			return Clone;
		}

		/// <summary>Takes a GameObject and all its children out of the scene and off its parent.</summary>
		public static void Destroy(Object obj)
		{
			GameObject Target = (GameObject)obj;
			foreach(Transform Child in Target.transform.children.ToArray())
				Destroy(Child.gameObject);
			Target.transform.parent = null;
			GameObject.Scene.Remove(Target);
		}
	}

	public class GameObject : Object {
		/// <summary>The objects in the scene, in the order they came in.</summary>
		public static List<GameObject> Scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		public GameObject gameObject { get { return this; } }

		public GameObject(string name) : this(name, true) {}

		internal GameObject(string name, bool InScene)
		{
			this.name = name;
			if(InScene)
				Scene.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { activeSelf = value; }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			Component Part = (Component)Activator.CreateInstance(type);
			Part.gameObject = this;
			components.Add(Part);
			if(Scene.Contains(this))
				MonoBehaviour.Call(Part, "Awake");
			return Part;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		/// <summary>This object's and its active children's components, itself included.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			return components.OfType<T>().Concat(transform.children.Where(c => c.gameObject.activeSelf).SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		/// <summary>The first object of that name that is active in the scene, else null.</summary>
		public static GameObject Find(string name) { return Scene.Find(g => g.name == name && g.activeInHierarchy); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component, IEnumerable {
		private Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get { return _parent; }
			set {
				_parent?.children.Remove(this);
				_parent = value;
				_parent?.children.Add(this);
			}
		}

		public IEnumerator GetEnumerator() { return children.GetEnumerator(); }
	}

	public class MonoBehaviour : Component {
		internal bool Started;

		public static void print(object message) { Console.WriteLine(message); }

		internal static void Call(Component Target, string Method)
		{
			Target.GetType().GetMethod(Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(Target, null);
		}
	}

	/// <summary>The host's part: one call runs one frame of the scene.</summary>
	public static class PlayerLoop {
		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			foreach(GameObject Target in GameObject.Scene.ToArray())
				foreach(MonoBehaviour Behaviour in Target.components.OfType<MonoBehaviour>().ToArray()){
					if(!Target.activeInHierarchy || !GameObject.Scene.Contains(Target))
						break;
					if(!Behaviour.Started){
						Behaviour.Started = true;
						MonoBehaviour.Call(Behaviour, "Start");
					}
					MonoBehaviour.Call(Behaviour, "Update");
				}
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
	}

	public class Texture : Object {}

	public class AudioClip : Object {}

	/// <summary>The sound device's stand-in: it keeps what it last played and whether it plays.</summary>
	public class AudioSource : Component {
		public AudioClip clip;
		public bool isPlaying;
		public void PlayOneShot(AudioClip Clip) { clip = Clip; isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AsyncOperation {
		public bool isDone = true;
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Resources {
		/// <summary>
		/// Reads Resources/PATH.* beside the build: a .prefab gives a GameObject outside the scene, a .png
		/// a Texture, a .wav an AudioClip. A .prefab is one object a line: tabs for its depth, then its
		/// name and the names of its components.
		/// </summary>
		public static Object Load(string path)
		{
			string File_Path = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if(File.Exists(File_Path + ".png"))
				return new Texture { name = Path.GetFileName(path) };
			if(File.Exists(File_Path + ".wav"))
				return new AudioClip { name = Path.GetFileName(path) };
			if(!File.Exists(File_Path + ".prefab"))
				return null;
			GameObject[] Level = new GameObject[16];
			foreach(string Line in File.ReadAllLines(File_Path + ".prefab")){
				int Depth = Line.Length - Line.TrimStart('\t').Length;
				string[] Words = Line.Trim().Split(' ');
				Level[Depth] = new GameObject(Words[0], false);
				if(Depth > 0)
					Level[Depth].transform.parent = Level[Depth - 1].transform;
				foreach(string Part in Words.Skip(1))
					Level[Depth].AddComponent(typeof(Resources).Assembly.GetTypes().First(t => t.Name == Part));
			}
			return Level[0];
		}

		/// <summary>The stand-in holds nothing to unload, so the operation is already done.</summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
