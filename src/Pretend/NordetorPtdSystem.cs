/*
 * Game-wide system that ties together the store, ads, saved settings and background sound.
 * StartSystem looks up those systems, applies the saved volume and starts the background track;
 * when m_iapOn is set it also initializes the store, locks the listed scenes and registers each
 * enabled interstitial provider. Until a purchase succeeds, locked scenes start a purchase instead
 * of opening and scene changes advance the interstitial counter; a successful purchase sets and
 * saves the unlocked flag.
 */
using UnityEngine;
using Norvelix;
using Norvelix.Audio;
using Norvelix.Core;
using Norvelix.Generic;
using Norvelix.Monetization;
using Norvelix.Serialization;
using Norvelix.Pretend;

namespace Dravatia.Pretend
{
	public class NordetorPtdSystem : PtdSystem, IObserver<PostPurchaseSuccessEv>
    {
    	#region Data
    	public bool m_iapOn;

		[ConditionalHide("m_iapOn", true)]
		public StoreProductData[] m_iapProds;

		[ConditionalHide("m_iapOn", true)]
		public string[] m_lockedScenes;

		[ConditionalHide("m_iapOn", true)]
    	public KidozData m_kidozData;

    	[ConditionalHide("m_iapOn", true)]
    	public int m_interstitialInterval = 3;

    	[ConditionalHide("m_iapOn", true)]
    	public InterstitialAdmobData m_interstitialAdmob;

    	[ConditionalHide("m_iapOn", true)]
    	public InterstitialFBData m_interstitialFacebook;

    	[ConditionalHide("m_iapOn", true)]
    	public UnityAdData m_unityData;

    	[ConditionalHide("m_iapOn", true)]
    	public InterstitialAppLovinData m_interstitialAppLovin;

    	const string m_bgmName = "background";
    	#endregion

    	#region Public
    	public string MoreAndroid1 = "https://play.google.com/store/apps/details?id=com.example.moregames&hl=en";
    	public string MoreIOS1 = "https://itunes.apple.com/us/app/more-games/id000000000?mt=8";

    	public string MoreGameLink
    	{
    		get
    		{
    			return MoreAndroid1;
    		}
    	}

    	public bool IsPaidVersion
    	{
    		get
    		{
    			// With m_iapOn off the game counts as paid: no store, locked scenes or ads are set
    			// up.
    			return !m_iapOn;
    		}
    	}

    	public StoreManager Store
		{
			get; private set;
		}
    	#endregion
    	public override void StartSystem(CavEngine gameEngine)
		{
			base.StartSystem(gameEngine);

			Store = gameEngine.GetSystem<StoreManager>();
			Store.Messenger.AddObserver(this);

			m_adsSystem = gameEngine.GetSystem<AdSystem>();
			m_interstitialManager = m_adsSystem.GetManager<AdInterstitialManager>();

			m_persisters = gameEngine.GetSystem<GamePersisters>();
			m_ptdPersister = m_persisters.GetPersister<PtdPersister>();

			m_sfxManager = gameEngine.GetSystem<AudioSystem>().GetManager<SfxManager>();
			m_sfxManager.Volume = m_ptdPersister.SoundVolume;

			// Keeps an already playing track from being started a second time.
			if (!m_sfxManager.IsSoundPlaying(m_bgmName))
			{
				m_sfxManager.PlaySound(m_bgmName, -1, 0f, false);
			}

			if (m_iapOn)
			{
				InitStore(m_iapProds);

				if (NeedPurchase())
				{
					InitLockedScenes(m_lockedScenes);

					// Providers are added only when the manager is first initialized, so they are
					// not registered twice.
					if (!m_interstitialManager.HasInitialized)
					{
						m_interstitialManager.Init(m_interstitialInterval);
						
						if (m_kidozData.m_shouldLoad)
						{
							KidozSDK.Kidoz.Create();
							KidozSDK.Kidoz.init(m_kidozData.m_publisherId, m_kidozData.m_securityToken);
							KidozSDK.Kidoz.initSuccess += (x) =>
							{
								KidozSDK.Kidoz.loadBanner(true, KidozSDK.Kidoz.BANNER_POSITION.TOP);
							};
							m_interstitialManager.Add(new KidozInterstitial(m_kidozData.m_showOrder));
						}

						if (m_interstitialAdmob.m_shouldLoad)
							m_interstitialManager.Add(new AdMobInterstitial(m_interstitialAdmob));

						if (m_interstitialFacebook.m_shouldLoad)
						{
							m_interstitialManager.Add(new FBAdsInterstitial(m_interstitialFacebook, m_interstitialManager));
						}

						if (m_interstitialAppLovin.m_shouldLoad)
							m_interstitialManager.Add(new AppLovinInterstitial(m_interstitialAppLovin));

						if (m_unityData.m_shouldLoad)
							m_interstitialManager.Add(new UnityAdInterstitial(m_unityData));
					}
				}
			}
		}

		public override void OnChangeScene(int index)
		{
			base.OnChangeScene(index);

			// Unlocked or paid players never advance the ad counter.
			if (!NeedPurchase())
				return;

			if (IsPaidVersion)
				return;

			m_interstitialManager.AddInterval();
		}

		public override bool CanOpenScene(string id)
		{
			bool r = base.CanOpenScene(id);

			// A refused scene starts a purchase and stays closed only while a purchase is needed;
			// in every other case this returns true, even when the base check refused.
			if (!r)
			{
				if (NeedPurchase())
				{
					UnlockAll();

					return false;
				}
			}

			return true;
		}

		public void ReceiveMessage(PostPurchaseSuccessEv ev)
		{
			m_ptdPersister.IsAllUnlocked = true;
			m_persisters.SaveAll();
		}

		public bool NeedPurchase()
		{
			// m_shouldPurchase is set only by the InitStore call that initializes the store, so
			// with m_iapOn off this is always false.
			return !m_ptdPersister.IsAllUnlocked && m_shouldPurchase;
		}

		public bool IsSoundOn
		{
			get
			{
				return m_sfxManager.Volume > 0;
			}
			set
			{
				// True stores 1 and false stores 0, in both the live manager and the saved value.
				m_sfxManager.Volume = m_ptdPersister.SoundVolume = value ? 1.0f : 0.0f;
				m_persisters.SaveAll();
			}
		}

		public void UnlockAll()
		{
			// Requests only the first product the store enumerates; with no products nothing
			// happens.
			foreach (var pair in Store.StoreProducts)
			{
				Store.PurchaseProduct(pair.Value.m_id);
				break;
			}
		}

		void InitStore(StoreProductData[] prods)
		{
			if (!Store.HasInitialized)
			{
				m_shouldPurchase = true;
				Store.InitStore(prods, StoreType.Unity);
			}
		}

		void InitLockedScenes(string[] sceneIds)
		{
			// Rejects any listed scene id; each call adds another condition.
			OpenSceneConditions += (sceneId) =>
			{
				for (int i = 0; i < sceneIds.Length; i++)
				{
					if (sceneIds[i].IsEqual(sceneId))
						return false;
				}
				return true;
			};
		}

		#region Private
		AdSystem m_adsSystem;
		AdInterstitialManager m_interstitialManager;
		SfxManager m_sfxManager;
		GamePersisters m_persisters;
		PtdPersister m_ptdPersister;
		bool m_shouldPurchase;
		#endregion
	}
}
