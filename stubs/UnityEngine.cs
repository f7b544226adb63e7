// Plain stand-in for the Unity engine: the members that the scripts call and what a host needs to drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using StbImageSharp;

namespace UnityEngine
{
	public class Object
	{
		internal bool persistent;
		public static void DontDestroyOnLoad(Object target) => target.persistent = true;
		/// <summary>
		/// Only deactivates a GameObject and ignores components; Unity removes the object, or the
		/// component, at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) => (obj as GameObject)?.SetActive(false);
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		List<Component> components = new List<Component>();
		public bool activeSelf = true;
		public GameObject(string name) => all.Add(this);
		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			Call(component, "Awake", null);
			return component;
		}
		/// <summary>
		/// A method missing from a component is skipped silently; Unity's SendMessage logs an error
		/// when no component receives the message.
		/// </summary>
		public void SendMessage(string methodName, object value = null) => components.ForEach(c => Call(c, methodName, value));
		static void Call(Component c, string methodName, object value)
		{
			MethodInfo method = c.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			try { method?.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (Exception e) { Debug.Log(e.InnerException ?? e); } // logged, as the engine does
		}
	}

	public class Component : Object { public GameObject gameObject; }

	public class MonoBehaviour : Component
	{
		/// <summary>
		/// Runs the routine to its end at once, within this call; Unity resumes it across frames.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			try { while (routine.MoveNext()) { } }
			catch (Exception e) { Debug.Log(e); }
		}
	}

	public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

	public enum KeyCode { None, Escape }
	public static class Input
	{
		public static KeyCode keyDown; // set by the host for one frame
		public static bool GetKeyDown(KeyCode key) => key == keyDown;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static event Action quitting;
		public static void Quit() { Debug.Log("Application.Quit"); quitting?.Invoke(); }
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
	}

	public static class Screen { public static int width = 1080, height = 1920; }

	public class AudioSource : Component
	{
		public bool isPlaying;
		public void Play() => isPlaying = true;
		public void Pause() => isPlaying = false;
	}

	public enum TextAnchor { LowerCenter }
	public enum TextureFormat { ATC_RGB4 }
	public class Sprite { }

	public class WWWForm
	{
		List<string> fields = new List<string>();
		public void AddField(string fieldName, string value) => fields.Add(fieldName + "=" + value);
		public override string ToString() => string.Join("&", fields);
	}

	public class WWW
	{
		public string text, error;
		public byte[] bytes;
		/// <summary>
		/// Answers at once from the file at WWW_ROOT plus the URL's path and never reaches the
		/// network; Unity's WWW downloads asynchronously.
		/// </summary>
		public WWW(string url, WWWForm form = null)
		{
			Debug.Log("WWW " + url + " " + form);
			ArgumentNullException.ThrowIfNull(url);
			string root = Environment.GetEnvironmentVariable("WWW_ROOT");
			if (root != null && Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && File.Exists(root + uri.AbsolutePath))
				text = Encoding.UTF8.GetString(bytes = File.ReadAllBytes(root + uri.AbsolutePath));
			else error = "no answer for " + url;
		}
		public void Dispose() { }
	}

	public class Texture2D
	{
		public int width, height;
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
		public bool LoadImage(byte[] data)
		{
			try
			{
				ImageResult image = ImageResult.FromMemory(data);
				(width, height) = (image.Width, image.Height);
			}
			catch (Exception) { return false; }
			return true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene { public string name; }
	public static class SceneManager
	{
		static Scene active;
		public static Scene GetActiveScene() => active;
		/// <summary>
		/// Takes effect at once and only deactivates objects; Unity switches scenes on a later
		/// frame and destroys them.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			active.name = sceneName;
			GameObject.all.ForEach(o => { if (!o.persistent) Object.Destroy(o); });
		}
	}
}
