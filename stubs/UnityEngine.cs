// Stand-in for the Unity engine and the camera: what src/ and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Object
	{
		internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static T Instantiate<T>(T original) where T : Object
		{
			var map = new Dictionary<object, object>();
			GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
			Clone(source, null, map).name = source.name + "(Clone)";
			// Copy the fields; references into the original point into the clone.
			foreach (KeyValuePair<object, object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
			{
				// Transforms are skipped, so localPosition and sizeDelta keep their defaults in
				// the clone, unlike Unity, which copies them.
				for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(Members | BindingFlags.DeclaredOnly))
					{
						object value = field.GetValue(pair.Key);
						field.SetValue(pair.Value, value != null && map.TryGetValue(value, out object copy) ? copy : value);
					}
				}
			}
			return (T)map[original];
		}

		private static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var clone = new GameObject(source.name);
			clone.SetActive(source.activeSelf);
			clone.transform.SetParent(parent);
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component component in source.components)
			{
				map[component] = clone.AddComponent(component.GetType());
			}
			foreach (Transform child in source.transform)
			{
				Clone(child.gameObject, clone.transform, map);
			}
			return clone;
		}

		/// <summary>
		/// Only GameObjects are removed, after the frame's updates; a destroyed component stays
		/// attached, unlike Unity, which removes it.
		/// </summary>
		public static void Destroy(Object obj)
		{
			PlayerLoop.destroyed.Add(obj);
		}
	}

	public static class PlayerLoop
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyed = new List<Object>();
		internal static Action betweenFrames;
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
		private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

		public static IEnumerable<GameObject> roots => objects.Where(o => o.transform.parent == null);

		public static void NewScene()
		{
			objects.Clear();
			destroyed.Clear();
			behaviours.Clear();
			awoken.Clear();
			started.Clear();
			betweenFrames = null;
		}

		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			// Awake waits for the next frame, whereas Unity runs it during AddComponent or
			// Instantiate on an active object.
			Send("Awake", awoken.Add);
			Send("Start", b => awoken.Contains(b) && started.Add(b));
			Send("Update", started.Contains);
			foreach (GameObject gameObject in destroyed.OfType<GameObject>())
			{
				gameObject.transform.SetParent(null);
				Forget(gameObject);
			}
			destroyed.Clear();
			betweenFrames?.Invoke();
		}

		private static void Send(string message, Func<MonoBehaviour, bool> due)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour.gameObject.activeInHierarchy && due(behaviour))
				{
					behaviour.GetType().GetMethod(message, Object.Members)?.Invoke(behaviour, null);
				}
			}
		}

		private static void Forget(GameObject gameObject)
		{
			objects.Remove(gameObject);
			behaviours.RemoveAll(b => b.gameObject == gameObject);
			foreach (Transform child in gameObject.transform)
			{
				Forget(child.gameObject);
			}
		}
	}

	public class GameObject : Object
	{
		public string name;
		public readonly RectTransform transform;
		internal readonly List<Component> components = new List<Component>();

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = new RectTransform { gameObject = this };
			PlayerLoop.objects.Add(this);
		}

		/// <summary>
		/// Only sets the flag: no OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				PlayerLoop.behaviours.Add(behaviour);
			}
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public RectTransform transform => gameObject.transform;

		public T GetComponent<T>()
		{
			return gameObject.components.OfType<T>().FirstOrDefault();
		}
	}

	public class MonoBehaviour : Component
	{
		public static void print(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class Transform : Component, IEnumerable
	{
		private readonly List<Transform> children = new List<Transform>();
		public Vector2 localPosition;

		public Transform parent { get; private set; }

		// Nothing is drawn.
		public void Rotate(float x, float y, float z)
		{
		}

		public void SetParent(Transform newParent)
		{
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
		}

		public IEnumerator GetEnumerator()
		{
			return children.GetEnumerator();
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public record struct Vector2(float x, float y);

	public record struct Rect(float x, float y, float width, float height);

	public record struct Color(float r, float g, float b, float a);

	public static class Mathf
	{
		public static int RoundToInt(float f) => (int)Math.Round(f);

		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Application
	{
		public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();
	}

	public class AudioSource : Component
	{
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Only sets isPlaying, which never turns false again; Unity plays a clip and clears
		/// isPlaying when it ends.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
		}
	}

	public class Texture : Object
	{
		public int width, height;
		protected Color[] pixels;

		public Texture(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels() => pixels;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : base(width, height)
		{
		}

		public void SetPixels(Color[] colors) => colors.CopyTo(pixels, 0);

		// Nothing is drawn.
		public void Apply()
		{
		}

		public byte[] EncodeToPNG()
		{
			byte[] data = pixels.SelectMany(c => new[] { c.r, c.g, c.b, c.a }).Select(v => (byte)Math.Round(Math.Clamp(v, 0, 1) * 255)).ToArray();
			using var stream = new MemoryStream();
			new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
			return stream.ToArray();
		}
	}

	// The camera: from the end of the frame it starts in, it shows the image WEBCAM_IMAGE names; with none, there is no camera.
	public class WebCamTexture : Texture
	{
		public bool didUpdateThisFrame { get; private set; }

		public WebCamTexture() : base(16, 16)
		{
		}

		public void Play()
		{
			string path = Environment.GetEnvironmentVariable("WEBCAM_IMAGE");
			if (string.IsNullOrEmpty(path))
			{
				return;
			}
			ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(path), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			Color[] frame = image.Data.Chunk(4).Select(p => new Color(p[0] / 255f, p[1] / 255f, p[2] / 255f, p[3] / 255f)).ToArray();
			// didUpdateThisFrame then stays true on every later frame, unlike Unity, where it is
			// true only on frames that bring a new image.
			PlayerLoop.betweenFrames += () => (width, height, pixels, didUpdateThisFrame) = (image.Width, image.Height, frame, true);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;

		/// <summary>
		/// rect and pivot are ignored, unlike Unity, which uses them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture };
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public RectTransform rectTransform => transform;
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}
}
