// A plain stand-in for the Unity engine, so that the scripts compile and run under the .NET SDK.
// It renders no pixels: cameras, blits and read-backs only move textures and the active slot.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None, DontSave }
	public enum RenderTextureFormat { RGB565, Default }
	public enum TextureFormat { RGB24, ARGB4444 }

	public class SerializeField : Attribute { }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class ContextMenu : Attribute
	{
		public readonly string menuItem;
		public ContextMenu(string itemName) { menuItem = itemName; }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Resolution
	{
		public int width, height;
		public override string ToString() { return width + " x " + height; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	// A plain device that supports every format.
	public static class SystemInfo
	{
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
		public static bool SupportsTextureFormat(TextureFormat format) { return true; }
	}

	public class Object
	{
		// The scene: every component added, in the order it was created.
		internal static readonly List<Object> scene = new List<Object>();

		public string name { get; set; }
		public HideFlags hideFlags { get; set; }
		private bool destroyed;

		public static implicit operator bool(Object o) { return o is not null && !o.destroyed; }
		/// <summary>
		/// In this stub the object is only marked, so it tests false but stays in the scene list,
		/// and FindObjectOfType can still return it; Unity destroys it.
		/// </summary>
		public static void DestroyImmediate(Object obj) { obj?.destroyed = true; }
		public static T Instantiate<T>(T original) where T : Object { return (T)original.MemberwiseClone(); }
		public static T FindObjectOfType<T>() where T : Object { return scene.OfType<T>().FirstOrDefault(); }
	}

	public class GameObject : Object
	{
		private readonly List<Component> components = new List<Component>();

		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		// As in play mode, the new component's Awake runs at once.
		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			scene.Add(component);
			typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T GetComponentInParent<T>()
		{
			for (var parent = transform; parent; parent = parent.parent)
			{
				var component = parent.GetComponent<T>();
				if (component != null) return component;
			}
			return default;
		}
	}

	public class Transform : Component
	{
		public Transform parent { get; private set; }
		public void SetParent(Transform parent) { this.parent = parent; }
	}

	public class MonoBehaviour : Component { }
	public class Canvas : Component { public Camera worldCamera { get; set; } }

	public class Camera : Component
	{
		public RenderTexture targetTexture { get; set; }
		/// <summary>
		/// Render draws nothing in this stub, whereas Unity renders the camera's view into its
		/// target texture.
		/// </summary>
		public void Render() { }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
		}

		/// <summary>
		/// ReadPixels and Apply do nothing in this stub, so a Texture2D holds no pixels; Unity
		/// copies pixels from the active render texture and uploads them.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTextureFormat format { get; private set; }
		// Stand-in only: textures taken from the temporary pool and not yet given back.
		public static int temporariesInUse { get; private set; }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			temporariesInUse++;
			return new RenderTexture { width = width, height = height, format = format };
		}

		public static void ReleaseTemporary(RenderTexture temp) { temporariesInUse--; }
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
	}

	public static class Graphics
	{
		/// <summary>
		/// Blit only makes dest the active texture in this stub; Unity also draws source into dest
		/// through the material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { RenderTexture.active = dest; }
	}

	public static class Resources
	{
		// The asset at Resources/<path> with any extension beside the program, or null as in Unity.
		public static T Load<T>(string path) where T : Object, new()
		{
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			var directory = Path.GetDirectoryName(file);
			var found = Directory.Exists(directory) && Directory.EnumerateFiles(directory, Path.GetFileName(file) + ".*").Any();
			return found ? new T { name = Path.GetFileName(path) } : null;
		}
	}
}

namespace UnityEngine.UI
{
	public class RawImage : MonoBehaviour { public Texture texture { get; set; } }
}
