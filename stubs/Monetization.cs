// Stand-in for the store, the ad networks and the Kidoz SDK: no payment or ad service is reached.
using System;
using System.Collections.Generic;
using Norvelix.Generic;

namespace Norvelix.Monetization
{
	public enum StoreType
	{
		Unity
	}

	public class StoreProductData
	{
		public string m_id;
	}

	public class PostPurchaseSuccessEv
	{
	}

	public class StoreManager
	{
		// Unpaid unless a test's own call sets it.
		public static bool PaysForTests;

		public Messenger Messenger { get; } = new Messenger();
		public bool HasInitialized { get; private set; }
		public Dictionary<string, StoreProductData> StoreProducts { get; } = new Dictionary<string, StoreProductData>();

		public void InitStore(StoreProductData[] prods, StoreType type)
		{
			foreach (StoreProductData p in prods)
			{
				StoreProducts.Add(p.m_id, p);
			}
			HasInitialized = true;
		}

		public void PurchaseProduct(string id)
		{
			Answer("buy", id);
		}

		public void RestorePurchase()
		{
			foreach (string id in StoreProducts.Keys)
			{
				Answer("restore", id);
			}
		}

		void Answer(string action, string id)
		{
			Console.WriteLine("Store: " + action + " " + id + ": " + (PaysForTests ? "paid" : "not paid"));
			if (PaysForTests)
			{
				Messenger.Send(new PostPurchaseSuccessEv());
			}
		}
	}

	public class AdData
	{
		public bool m_shouldLoad;
	}

	public class KidozData : AdData
	{
		public string m_publisherId;
		public string m_securityToken;
		public int m_showOrder;
	}

	public class InterstitialAdmobData : AdData
	{
	}

	public class InterstitialFBData : AdData
	{
	}

	public class UnityAdData : AdData
	{
	}

	public class InterstitialAppLovinData : AdData
	{
	}

	public class Interstitial
	{
		public void Show()
		{
			Console.WriteLine("Ad: " + GetType().Name);
		}
	}

	public class KidozInterstitial : Interstitial
	{
		public KidozInterstitial(int showOrder)
		{
		}
	}

	public class AdMobInterstitial : Interstitial
	{
		public AdMobInterstitial(InterstitialAdmobData data)
		{
		}
	}

	public class FBAdsInterstitial : Interstitial
	{
		public FBAdsInterstitial(InterstitialFBData data, AdInterstitialManager manager)
		{
		}
	}

	public class AppLovinInterstitial : Interstitial
	{
		public AppLovinInterstitial(InterstitialAppLovinData data)
		{
		}
	}

	public class UnityAdInterstitial : Interstitial
	{
		public UnityAdInterstitial(UnityAdData data)
		{
		}
	}

	public class AdInterstitialManager
	{
		List<Interstitial> m_interstitials = new List<Interstitial>();
		int m_interval;
		int m_count;
		int m_next;

		public bool HasInitialized { get; private set; }

		public void Init(int interval)
		{
			m_interval = interval;
			HasInitialized = true;
		}

		public void Add(Interstitial interstitial)
		{
			m_interstitials.Add(interstitial);
		}

		public void AddInterval()
		{
			if (!HasInitialized || m_interstitials.Count == 0 || ++m_count < m_interval)
			{
				return;
			}
			m_count = 0;
			m_interstitials[m_next++ % m_interstitials.Count].Show();
		}
	}

	public class AdSystem
	{
		AdInterstitialManager m_interstitialManager = new AdInterstitialManager();

		public T GetManager<T>() where T : class
		{
			return m_interstitialManager as T;
		}
	}
}

namespace KidozSDK
{
	public static class Kidoz
	{
		public enum BANNER_POSITION
		{
			TOP
		}

		static bool m_initialized;
		static Action<string> m_initSuccess;

		// A listener added after init hears of its success at once.
		public static event Action<string> initSuccess
		{
			add
			{
				m_initSuccess += value;
				if (m_initialized)
				{
					value("initialized");
				}
			}
			remove
			{
				m_initSuccess -= value;
			}
		}

		public static void Create()
		{
		}

		public static void init(string publisherId, string securityToken)
		{
			if (!m_initialized)
			{
				m_initialized = true;
				m_initSuccess?.Invoke("initialized");
			}
		}

		public static void loadBanner(bool autoShow, BANNER_POSITION position)
		{
			Console.WriteLine("Ad: Kidoz banner " + position);
		}
	}
}
