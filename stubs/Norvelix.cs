// Stand-in for the Norvelix game framework.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Norvelix.Core;
using Norvelix.Pretend;

namespace Norvelix
{
	public class ConditionalHideAttribute : Attribute
	{
		public ConditionalHideAttribute(string sourceField, bool hideInInspector)
		{
		}
	}

	public static class Extensions
	{
		public static bool IsEqual(this string a, string b)
		{
			return a == b;
		}

		public static Vector2 Pos(this RectTransform rect)
		{
			return rect.anchoredPosition;
		}
	}
}

namespace Norvelix.Generic
{
	public interface IObserver<T>
	{
		void ReceiveMessage(T message);
	}

	public class Messenger
	{
		List<object> m_observers = new List<object>();

		public void AddObserver<T>(IObserver<T> observer)
		{
			m_observers.Add(observer);
		}

		public void Send<T>(T message)
		{
			foreach (var observer in m_observers.OfType<IObserver<T>>())
			{
				observer.ReceiveMessage(message);
			}
		}
	}
}

namespace Norvelix.Core
{
	public class CavEngine
	{
		List<object> m_systems = new List<object>();

		public void AddSystem(object system)
		{
			m_systems.Add(system);
		}

		public T GetSystem<T>()
		{
			return m_systems.OfType<T>().FirstOrDefault();
		}
	}

	public interface ISceneStarter
	{
		CavEngine Engine { get; }
	}

	public interface IGameController
	{
	}

	public interface ISceneController
	{
		void InitSceneController(ISceneStarter sceneStarter);
		void StartSceneController(ISceneStarter sceneStarter);
		void UpdateSceneController(float dt);
	}

	public interface IUpdateableComponent
	{
		void UpdateComponent(float dt);
	}

	public enum EventScope
	{
		Scene
	}

	public class BaseSenderEv
	{
		public string m_eventId;
	}

	public class BaseReceiverEv
	{
		public string m_eventId;
		public EventScope m_scope;

		public bool Matches(BaseSenderEv ev, EventScope scope)
		{
			return ev.m_eventId.IsEqual(m_eventId) && scope == m_scope;
		}
	}

	public class SpriteData
	{
		public string m_id;
		public Sprite m_sprite;
	}

	public class SceneStarter : ISceneStarter, IGameController
	{
		ISceneController m_controller;
		PtdComponentActive[] m_components;

		public SceneStarter(CavEngine engine, ISceneController controller, params PtdComponentActive[] components)
		{
			Engine = engine;
			m_controller = controller;
			m_components = components;
		}

		public CavEngine Engine { get; private set; }

		public void Start()
		{
			m_controller?.InitSceneController(this);
			foreach (var c in m_components)
			{
				c.InitComponent(this, this);
			}
			m_controller?.StartSceneController(this);
		}

		public void SendEvent(BaseSenderEv ev, EventScope scope)
		{
			foreach (var c in m_components)
			{
				c.OnReceiveEvent(ev, scope);
			}
		}

		public void Update(float dt)
		{
			m_controller?.UpdateSceneController(dt);
			foreach (var c in m_components.OfType<IUpdateableComponent>())
			{
				c.UpdateComponent(dt);
			}
		}
	}
}

namespace Norvelix.Pretend
{
	public delegate bool OpenSceneCondition(string sceneId);

	public class PtdComponentActive : MonoBehaviour
	{
		public bool IsActive = true;

		public virtual void InitComponent(ISceneStarter sceneStarter, IGameController gameController)
		{
		}

		public virtual bool OnReceiveEvent(BaseSenderEv ev, EventScope scope)
		{
			return false;
		}
	}

	public class PtdSystem : MonoBehaviour
	{
		public event OpenSceneCondition OpenSceneConditions;

		public virtual void StartSystem(CavEngine gameEngine)
		{
		}

		public virtual void OnChangeScene(int index)
		{
		}

		public virtual bool CanOpenScene(string id)
		{
			return OpenSceneConditions == null
				|| OpenSceneConditions.GetInvocationList().Cast<OpenSceneCondition>().All(c => c(id));
		}
	}

	public class PtdPersister
	{
		public float SoundVolume { get; set; } = 1f;
		public bool IsAllUnlocked { get; set; }
	}
}

namespace Norvelix.Serialization
{
	public class GamePersisters
	{
		string m_folder;
		Dictionary<Type, object> m_persisters = new Dictionary<Type, object>();

		public GamePersisters(string folder)
		{
			m_folder = folder;
		}

		public T GetPersister<T>() where T : new()
		{
			if (!m_persisters.TryGetValue(typeof(T), out object persister))
			{
				string path = PathOf(typeof(T));
				persister = File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : new T();
				m_persisters[typeof(T)] = persister;
			}
			return (T)persister;
		}

		public void SaveAll()
		{
			Directory.CreateDirectory(m_folder);
			foreach (var pair in m_persisters)
			{
				File.WriteAllText(PathOf(pair.Key), JsonSerializer.Serialize(pair.Value, pair.Key));
			}
		}

		string PathOf(Type type)
		{
			return Path.Combine(m_folder, type.Name + ".json");
		}
	}
}

namespace Norvelix.Audio
{
	public class AudioSystem
	{
		SfxManager m_sfxManager = new SfxManager();

		public T GetManager<T>() where T : class
		{
			return m_sfxManager as T;
		}
	}

	public class SfxManager
	{
		List<string> m_playing = new List<string>();

		public float Volume = 1f;

		public void PlaySound(string name, int loops, float delay, bool oneShot)
		{
			Console.WriteLine("Sound: " + name);
			m_playing.Add(name);
		}

		public bool IsSoundPlaying(string name)
		{
			return m_playing.Contains(name);
		}
	}
}

namespace Norvelix.UI
{
	public class CGestureHandler : Component
	{
		bool m_tappable;

		public event Action<Vector2> OnTapListeners;

		public CGestureHandler(GameObject owner)
		{
			owner.Attach(this);
		}

		public void SetTappable()
		{
			m_tappable = true;
		}

		public void Tap(Vector2 pos)
		{
			if (m_tappable)
			{
				OnTapListeners?.Invoke(pos);
			}
		}
	}

	public class CStacker
	{
		List<RectTransform> m_rects;
		List<Vector2> m_starts;
		List<Vector2> m_slots;
		float m_duration;
		float m_time;

		public CStacker(List<RectTransform> rects, Vector2 origin, int columns, float spaceX, float spaceY, float duration)
		{
			m_rects = rects;
			m_starts = rects.Select(r => r.anchoredPosition).ToList();
			m_slots = rects.Select((r, i) => new Vector2(origin.x + i % columns * spaceX, origin.y + i / columns * spaceY)).ToList();
			m_duration = duration;
		}

		public void Arrange(float dt)
		{
			m_time += dt;
			for (int i = 0; i < m_rects.Count; i++)
			{
				m_rects[i].anchoredPosition = Vector2.Lerp(m_starts[i], m_slots[i], m_time / m_duration);
			}
		}
	}
}
