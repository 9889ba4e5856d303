/*
 * Runs Program.Main with the console redirected: Run points output at a string writer and feeds
 * the input lines, and the tests check the printed scene, menu, store, ad and scoop lines. Each
 * run gets its own temporary save folder unless a test passes one, which lets two runs share
 * persisted state. RunPaid sets the static StoreManager.PaysForTests flag for one run so that
 * purchases succeed in it. The last two tests skip Program and wire up the engine, system, menu or
 * cloner by hand.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using UnityEngine;
using Norvelix.Core;
using Norvelix.Audio;
using Norvelix.Monetization;
using Norvelix.Serialization;
using Dravatia.Pretend;
using Dravatia.IceCream;
using UnityEngine.UI;

namespace Dravatia.Tests
{
	// One class, so that no two tests share the console at once.
	public class GameTests
	{
		static string NewFolder()
		{
			// Each call makes a fresh GUID folder, so no run reads JSON saved by another; nothing
			// deletes it afterwards.
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		}

		static string Run(string input, string folder = null)
		{
			// NewLine is set to "\n" so that WriteLine output matches the expected strings on any
			// platform.
			StringWriter output = new StringWriter { NewLine = "\n" };
			Console.SetOut(output);
			// The reader returns null after its last line, which ends Program's loop; with "" only
			// the built-in "open Menu" runs.
			Console.SetIn(new StringReader(input));
			Program.Main(new[] { folder ?? NewFolder() });
			return output.ToString();
		}

		static string RunPaid(string input, string folder)
		{
			// The flag is static, so it is set only for this run and cleared afterwards.
			StoreManager.PaysForTests = true;
			string output = Run(input, folder);
			StoreManager.PaysForTests = false;
			return output;
		}

		[Fact]
		public void StartPlaysMusicOnceAndLoadsBanner()
		{
			Assert.StartsWith("Sound: background\nAd: Kidoz banner TOP\nScene: Menu\n", Run(""));
		}

		[Fact]
		public void MenuShowsSoundOnAndStoreButtons()
		{
			Assert.EndsWith("Scene: Menu\nMenu: sound on, store buttons shown\n", Run(""));
		}

		[Fact]
		public void SoundTogglesOffAndOn()
		{
			Assert.EndsWith("Menu: sound off, store buttons shown\nMenu: sound on, store buttons shown\n", Run("sound\nsound"));
		}

		[Fact]
		public void MoreOpensAndroidStoreLink()
		{
			Assert.Contains("Open URL: https://play.google.com/store/apps/", Run("more"));
		}

		[Fact]
		public void RemoveAdsUnpaidKeepsPartyLocked()
		{
			string output = Run("removeads\nopen IceCreamParty");
			Assert.Contains("Store: buy unlock_all: not paid", output);
			Assert.DoesNotContain("Scene: IceCreamParty", output);
		}

		[Fact]
		public void RemoveAdsPaidUnlocksPartyAcrossRuns()
		{
			string folder = NewFolder();
			// The second run shares the folder but is unpaid, so the party can open there only
			// through state read back from that folder.
			Assert.Contains("Scene: IceCreamParty", RunPaid("removeads\nopen IceCreamParty", folder));
			Assert.Contains("Scene: IceCreamParty", Run("open IceCreamParty", folder));
		}

		[Fact]
		public void RestorePaidUnlocksParty()
		{
			string output = RunPaid("restore\nopen IceCreamParty", NewFolder());
			Assert.Contains("Store: restore unlock_all: paid", output);
			Assert.Contains("Scene: IceCreamParty", output);
		}

		[Fact]
		public void LockedSceneIsRefusedAndOffersPurchase()
		{
			string output = Run("open IceCreamParty\nopen IceCream");
			Assert.DoesNotContain("Scene: IceCreamParty", output);
			// The refused open still prints the menu status line, and the next command, which
			// opens IceCream, succeeds.
			Assert.EndsWith("Store: buy unlock_all: not paid\nMenu: sound on, store buttons shown\nScene: IceCream\n", output);
		}

		[Fact]
		public void PlayOpensIceCream()
		{
			Assert.EndsWith("Scene: IceCream\n", Run("play"));
		}

		[Fact]
		public void EveryThirdSceneChangeShowsNextInterstitial()
		{
			// Counting the opening Menu, this input makes six scene changes, and two interstitials
			// are expected, shown in turn.
			string[] ads = Run("play\nopen Menu\nplay\nopen Menu\nplay").Split('\n').Where(l => l.EndsWith("Interstitial")).ToArray();
			Assert.Equal(new[] { "Ad: KidozInterstitial", "Ad: AdMobInterstitial" }, ads);
		}

		[Fact]
		public void FlavourEventsStackUpToMaxNewestLast()
		{
			string output = Run("play\nevent vanilla\nevent mint\nevent chocolate\nevent strawberry\nevent vanilla\nevent chocolate");
			// mint matches no receiver event, so its command reprints the single vanilla scoop.
			Assert.Contains("Scene: IceCream\nCream3 vanilla (0, 0)\nCream3 vanilla (0, 0)\nCream3 vanilla (0, 0)\nCream2 chocolate (0, 0)\n", output);
			// With m_maxItem at 4, the sixth event reprints the same four scoops, so the tail is
			// the end of one listing followed by an identical one.
			Assert.EndsWith("\nCream vanilla (0, 0)\nCream3 vanilla (0, 0)\nCream2 chocolate (0, 0)\nCream1 strawberry (0, 0)\nCream vanilla (0, 0)\n", output);
		}

		[Fact]
		public void TapTakesOffFirstScoop()
		{
			string output = Run("play\ntap\nevent vanilla\nevent chocolate\ntap");
			// The first tap comes before any scoop and prints nothing; the second tap leaves only
			// the chocolate scoop.
			Assert.EndsWith("Scene: IceCream\nCream3 vanilla (0, 0)\nCream3 vanilla (0, 0)\nCream2 chocolate (0, 0)\nCream2 chocolate (0, 0)\n", output);
		}

		[Fact]
		public void UpdateMovesScoopsToSlots()
		{
			string output = Run("play\nevent vanilla\nevent chocolate\nupdate 0.1\nupdate 0.1");
			// The positions after the second 0.1 s update are double those after the first, so the
			// scoops are halfway after one update.
			Assert.EndsWith("Cream3 vanilla (0, 150)\nCream2 chocolate (0, 100)\nCream3 vanilla (0, 300)\nCream2 chocolate (0, 200)\n", output);
		}

		[Fact]
		public void DoneEventsCountTowardsInterstitial()
		{
			Assert.EndsWith("Scene: IceCream\nAd: KidozInterstitial\n", Run("play\nevent done"));
		}

		[Fact]
		public void PaidBuildHidesStoreAndLocksNothing()
		{
			CavEngine engine = new CavEngine();
			engine.AddSystem(new StoreManager());
			engine.AddSystem(new AdSystem());
			engine.AddSystem(new AudioSystem());
			engine.AddSystem(new GamePersisters(NewFolder()));
			NordetorPtdSystem system = new GameObject("PtdSystem").AddComponent<NordetorPtdSystem>();
			system.m_lockedScenes = new[] { "IceCreamParty" };
			// Unlike in Program, m_iapOn stays false and no products are given.
			engine.AddSystem(system);
			system.StartSystem(engine);
			NordetorPtdMenu menu = new GameObject("Menu").AddComponent<NordetorPtdMenu>();
			menu.m_soundOffBtn = new GameObject("SoundOff");
			menu.m_storeBtns = new[] { new GameObject("Store") };
			new SceneStarter(engine, menu).Start();
			Assert.False(menu.m_storeBtns[0].activeSelf);
			Assert.True(system.CanOpenScene("IceCreamParty"));
		}

		[Fact]
		public void InactiveClonerIgnoresFlavourEvents()
		{
			IceCreamCloner cloner = new GameObject("IceCream").AddComponent<IceCreamCloner>();
			cloner.m_creamRef = new GameObject("Cream").AddComponent<Image>();
			cloner.m_sprites = new[] { new SpriteData { m_id = "vanilla" } };
			cloner.m_cloneEvs = new[] { new BaseReceiverEv { m_eventId = "vanilla" } };
			SceneStarter scene = new SceneStarter(new CavEngine(), null, cloner);
			scene.Start();
			// The cloner is deactivated only after Start, so its initialisation has run while it
			// was active before the event arrives.
			cloner.IsActive = false;
			scene.SendEvent(new BaseSenderEv { m_eventId = "vanilla" }, EventScope.Scene);
			Assert.False(cloner.m_creamRef.gameObject.activeSelf);
		}
	}
}
