/*
 * Advances the interstitial ad counter whenever an event matches one of m_incrementEvs while the
 * component is active.
 */
using UnityEngine;
using Norvelix.Monetization;
using Norvelix.Pretend;
using Norvelix.Core;

namespace Dravatia.Pretend
{
	/// <summary>
	/// Increment ad counter for interstitial
	/// </summary>
	public class PtdAdCounter : PtdComponentActive
	{
		public BaseReceiverEv[] m_incrementEvs;

		public override void InitComponent(ISceneStarter sceneStarter, IGameController gameController)
		{
			base.InitComponent(sceneStarter, gameController);

			m_adManager = sceneStarter.Engine.GetSystem<AdSystem>().GetManager<AdInterstitialManager>();
		}

		#region IEventReceiver
		public override bool OnReceiveEvent(BaseSenderEv ev, EventScope scope)
		{
			base.OnReceiveEvent(ev, scope);

			if (IsActive)
			{
				for (int i = 0; i < m_incrementEvs.Length; i++)
				{
					// Stops at the first match, so one event adds one interval and returns true;
					// unmatched or inactive events return false.
					if (m_incrementEvs[i].Matches(ev, scope))
					{
						m_adManager.AddInterval();

						return true;
					}
				}
			}

			return false;
		}
		#endregion

		#region Private
		AdInterstitialManager m_adManager;
		#endregion
	}
}
