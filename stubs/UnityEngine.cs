// Stand-in for the Unity engine: objects live in memory and nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}
	}

	public class GameObject
	{
		public string name;
		public bool activeSelf = true;
		public readonly RectTransform transform;
		List<Component> m_components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<RectTransform>();
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return Attach(new T());
		}

		public T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			m_components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return m_components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Unlike Unity, whose clone gets "(Clone)" after its name and copies of its children, this
		/// keeps the name and copies no children.
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			GameObject copy = new GameObject(original.name);
			copy.activeSelf = original.activeSelf;
			copy.transform.anchoredPosition = original.transform.anchoredPosition;
			foreach (Component c in original.m_components.Skip(1))
			{
				copy.Attach(c.Copy());
			}
			return copy;
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }

		public RectTransform transform
		{
			get { return gameObject.transform; }
		}

		public string name
		{
			get { return gameObject.name; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal Component Copy()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public class Transform : Component
	{
		public Transform parent { get; private set; }
		public readonly List<Transform> children = new List<Transform>();

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			parent?.children.Remove(this);
			parent = newParent;
			parent?.children.Add(this);
		}

		public void SetAsLastSibling()
		{
			SetParent(parent, false);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}

	public class Sprite
	{
		public string name;
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			Console.WriteLine("Open URL: " + url);
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite;

		public RectTransform rectTransform
		{
			get { return transform; }
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static event Action<string> sceneLoaded;

		/// <summary>
		/// This raises sceneLoaded at once, inside this call, passing only the name; Unity finishes
		/// the load on a later frame.
		/// </summary>
		public static void LoadScene(string name)
		{
			sceneLoaded?.Invoke(name);
		}
	}
}
