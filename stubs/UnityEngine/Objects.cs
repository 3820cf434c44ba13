// Stand-in for Unity's scene objects and assets (UnityEngine): Object, GameObject, Component, Transform,
// Behaviour, Camera, Light, AudioSource, Material, Texture, Shader, AudioClip, TextAsset. Nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }
	public enum LightType { Spot, Directional, Point }

	public class Object
	{
		public string name = string.Empty;

		/// <summary>
		/// Destruction is immediate here, and destroying a component destroys its whole GameObject,
		/// while Unity waits until the end of the frame and removes only that component.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go == null && obj is Component)
				go = ((Component)obj).gameObject;
			if (go != null)
				go.destroy();
		}

		public static void DontDestroyOnLoad(Object target) { }

		/// <summary>
		/// Only the name, the active flag, the position and the rotation are copied, and no
		/// components, while Unity clones the object with all its components; the original must be
		/// a GameObject here.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = new GameObject(original.name + "(Clone)");
			copy.active = ((GameObject)original).active;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Components on inactive objects are found too, while Unity's FindObjectOfType skips
		/// inactive objects.
		/// </summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in GameObject.s_alive)
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c))
						return c;
			return null;
		}


		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.isDestroyed;
			bool bNull = ReferenceEquals(b, null) || b.isDestroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		internal virtual bool isDestroyed { get { return false; } }
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_alive = new List<GameObject>();
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_destroyed;
		public bool active = true;

		public Transform transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.attach(this);
			m_components.Add(transform);
			s_alive.Add(this);
		}

		internal override bool isDestroyed { get { return m_destroyed; } }


		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }

		public Component AddComponent(string className)
		{
			Type t = Type.GetType("UnityEngine." + className);
			if (t == null)
				foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					if ((t = a.GetType(className)) != null)
						break;
			return t == null ? null : AddComponent(t);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.attach(this);
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
				PlayerLoop.register(mb);
			return c;
		}


		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in m_components)
				if (c is T)
					return (T)c;
			return null;
		}

		/// <summary>
		/// When no component has the method, nothing happens here, while Unity by default logs an
		/// error that the message has no receiver.
		/// </summary>
		public void SendMessage(string methodName)
		{
			foreach (Component c in m_components.ToArray())
			{
				System.Reflection.MethodInfo m = c.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m != null)
					m.Invoke(c, null);
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in s_alive)
				if (go.name == name && go.active)
					return go;
			return null;
		}

		internal void destroy()
		{
			if (m_destroyed)
				return;
			m_destroyed = true;
			s_alive.Remove(this);
			foreach (Component c in m_components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (!ReferenceEquals(mb, null))
				{
					// OnDisable is called here but OnDestroy never is, while Unity calls both.
					PlayerLoop.call(mb, "OnDisable");
					PlayerLoop.unregister(mb);
				}
			}
		}

		public static void DestroyAll()
		{
			foreach (GameObject go in s_alive.ToArray())
				go.destroy();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		internal void attach(GameObject go) { gameObject = go; name = go.name; }
		internal override bool isDestroyed { get { return !ReferenceEquals(gameObject, null) && gameObject.m_destroyed; } }

		public Transform transform { get { return gameObject.transform; } }
		public Camera camera { get { return gameObject.camera; } }
		public Light light { get { return gameObject.light; } }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		public Transform parent;


		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public void Translate(Vector3 translation)
		{
			position += rotate(rotation.eulerAngles, translation);
		}

		internal static Vector3 rotate(Vector3 euler, Vector3 v)
		{
			float cx = Mathf.Cos(euler.x * Mathf.Deg2Rad), sx = Mathf.Sin(euler.x * Mathf.Deg2Rad);
			float cy = Mathf.Cos(euler.y * Mathf.Deg2Rad), sy = Mathf.Sin(euler.y * Mathf.Deg2Rad);
			float cz = Mathf.Cos(euler.z * Mathf.Deg2Rad), sz = Mathf.Sin(euler.z * Mathf.Deg2Rad);
			Vector3 a = new Vector3(v.x * cz - v.y * sz, v.x * sz + v.y * cz, v.z);
			Vector3 b = new Vector3(a.x, a.y * cx - a.z * sx, a.y * sx + a.z * cx);
			return new Vector3(b.x * cy + b.z * sy, b.y, -b.x * sy + b.z * cy);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float fieldOfView = 60f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = Color.black;
		public Rect pixelRect;

		/// <summary>
		/// Camera rotation is ignored, and the camera is taken to look along +z with the depth
		/// simply added to its z, while Unity maps the point through the full camera transform.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect rect = pixelRect.width > 0f ? pixelRect : new Rect(0f, 0f, Screen.width, Screen.height);
			float viewHeight = orthographic ? orthographicSize * 2f : 2f * p.z * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float unitsPerPixel = viewHeight / rect.height;
			Vector3 cam = transform.position;
			return new Vector3(cam.x + (p.x - rect.x - rect.width * 0.5f) * unitsPerPixel, cam.y + (p.y - rect.y - rect.height * 0.5f) * unitsPerPixel, cam.z + p.z);
		}
	}

	public class Light : Behaviour
	{
		public float range = 10f;
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public class AudioSource : Behaviour
	{
		public static Action<AudioSource, bool> s_onPlayStop;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		private float m_startTime = -1f;

		public bool isPlaying
		{
			get
			{
				if (m_startTime < 0f || clip == null)
					return false;
				return loop || Time.time - m_startTime < clip.length;
			}
		}

		public void Play()
		{
			m_startTime = Time.time;
			if (s_onPlayStop != null)
				s_onPlayStop(this, true);
		}

		public void PlayDelayed(float delay)
		{
			Play();
			m_startTime += delay;
		}

		public void Stop()
		{
			bool wasPlaying = isPlaying;
			m_startTime = -1f;
			if (wasPlaying && s_onPlayStop != null)
				s_onPlayStop(this, false);
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;

		public Texture(int width, int height) { this.width = width; this.height = height; }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class TextAsset : Object
	{
		public string text;
	}
}
