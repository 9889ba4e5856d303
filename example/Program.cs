// The host example: it plays the engine's part from typed commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Norvelix.Core;
using Norvelix.UI;
using Norvelix.Audio;
using Norvelix.Monetization;
using Norvelix.Serialization;
using Dravatia.Pretend;
using Dravatia.IceCream;

namespace Dravatia
{
	public static class Program
	{
		/// <summary>
		/// Order matters: entry 0 builds the menu, any other entry builds the ice cream scene,
		/// entry 2 is the locked one, and the index that Array.IndexOf finds is what OnChangeScene
		/// receives.
		/// </summary>
		static readonly string[] m_scenes = { "Menu", "IceCream", "IceCreamParty" };
		static readonly string[] m_flavours = { "vanilla", "chocolate", "strawberry" };

		public static void Main(string[] args)
		{
			CavEngine engine = new CavEngine();
			engine.AddSystem(new StoreManager());
			engine.AddSystem(new AdSystem());
			engine.AddSystem(new AudioSystem());
			// The first command-line argument names the folder that GamePersisters reads and
			// writes, so runs given the same folder share saved state.
			engine.AddSystem(new GamePersisters(args.Length > 0 ? args[0] : "save"));
			NordetorPtdSystem system = new GameObject("PtdSystem").AddComponent<NordetorPtdSystem>();
			system.m_iapOn = true;
			system.m_iapProds = new[] { new StoreProductData { m_id = "unlock_all" } };
			system.m_lockedScenes = new[] { m_scenes[2] };
			system.m_kidozData = new KidozData { m_shouldLoad = true };
			system.m_interstitialAdmob = new InterstitialAdmobData { m_shouldLoad = true };
			system.m_interstitialFacebook = new InterstitialFBData { m_shouldLoad = true };
			system.m_unityData = new UnityAdData { m_shouldLoad = true };
			// Unlike the other ad data set here, the AppLovin data keeps m_shouldLoad at its
			// default of false.
			system.m_interstitialAppLovin = new InterstitialAppLovinData();
			engine.AddSystem(system);
			system.StartSystem(engine);

			// The load handler below shares these three and replaces them on each load; the loop's
			// first pass runs "open Menu", so they are set before any typed command.
			SceneStarter scene = null;
			NordetorPtdMenu menu = null;
			IceCreamCloner cloner = null;
			// The stub SceneManager raises sceneLoaded from inside LoadScene, so this handler runs
			// before LoadScene returns.
			Action<string> onSceneLoaded = (name) =>
			{
				// These are cleared first so that the menu commands and tap do nothing, through
				// the null-conditional calls, in a scene that lacks that object.
				menu = null;
				cloner = null;
				if (name == m_scenes[0])
				{
					menu = new GameObject(name).AddComponent<NordetorPtdMenu>();
					menu.m_soundOffBtn = new GameObject("SoundOff");
					menu.m_storeBtns = new[] { new GameObject("Store1"), new GameObject("Store2") };
					menu.m_defaultPlayScene = m_scenes[1];
					scene = new SceneStarter(engine, menu);
				}
				else
				{
					RectTransform container = new GameObject("Container").transform;
					container.anchoredPosition = new Vector2(0, 300);
					cloner = new GameObject(name).AddComponent<IceCreamCloner>();
					cloner.m_creamRef = new GameObject("Cream").AddComponent<Image>();
					cloner.m_creamRef.transform.SetParent(container, false);
					cloner.m_creamContainer = container;
					cloner.m_maxItem = 4;
					cloner.m_sprites = m_flavours.Select(f => new SpriteData { m_id = f, m_sprite = new Sprite { name = f } }).ToArray();
					// The receiver ids match the flavour ids and keep the default scope,
					// EventScope.Scene, so "event vanilla", for example, passes
					// BaseReceiverEv.Matches.
					cloner.m_cloneEvs = m_flavours.Select(f => new BaseReceiverEv { m_eventId = f }).ToArray();
					PtdAdCounter counter = new GameObject("AdCounter").AddComponent<PtdAdCounter>();
					counter.m_incrementEvs = new[] { new BaseReceiverEv { m_eventId = "done" } };
					scene = new SceneStarter(engine, null, cloner, counter);
				}
				scene.Start();
				// Each listed name maps to 0, 1 or 2, and the open command accepts only listed
				// names.
				system.OnChangeScene(Array.IndexOf(m_scenes, name));
				Console.WriteLine("Scene: " + name);
			};
			SceneManager.sceneLoaded += onSceneLoaded;

			string line = "open Menu";
			do
			{
				string[] words = line.Split(' ');
				// Words after the second are ignored, and a bare command gets an empty argument.
				string arg = words.Length > 1 ? words[1] : "";
				switch (words[0])
				{
					case "play": menu?.ToGame(); break;
					case "sound": menu?.ToggleSound(); break;
					case "more": menu?.OnMoreGames1(); break;
					case "restore": menu?.RestorePurchase(); break;
					case "removeads": menu?.RemoveAds(); break;
					// An unknown scene name fails the guard and falls through to the help text; a
					// refused scene prints nothing here.
					case "open" when m_scenes.Contains(arg):
						if (system.CanOpenScene(arg))
							SceneManager.LoadScene(arg);
						break;
					case "event": scene.SendEvent(new BaseSenderEv { m_eventId = arg }, EventScope.Scene); break;
					case "tap": cloner?.GetComponent<CGestureHandler>().Tap(new Vector2(0, 0)); break;
					case "update" when float.TryParse(arg, out float dt): scene.Update(dt); break;
					default:
						Console.WriteLine("Commands: play, sound, more, restore, removeads, open NAME, event ID, tap, update DT");
						break;
				}

				if (menu != null)
				{
					Console.WriteLine("Menu: sound " + (menu.m_soundOffBtn.activeSelf ? "off" : "on")
						+ ", store buttons " + (menu.m_storeBtns[0].activeSelf ? "shown" : "hidden"));
				}
				foreach (Transform t in cloner?.m_creamContainer.children.Where(c => c.gameObject.activeSelf) ?? new Transform[0])
				{
					Vector2 p = ((RectTransform)t).anchoredPosition;
					Console.WriteLine($"{t.name} {t.GetComponent<Image>().sprite.name} ({p.x}, {p.y})");
				}
			}
			while ((line = Console.ReadLine()) != null);

			// sceneLoaded is static, so without this line any later call of Main, such as the one
			// each test makes, would also run this handler.
			SceneManager.sceneLoaded -= onSceneLoaded;
		}
	}
}
