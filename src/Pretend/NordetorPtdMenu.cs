/*
 * Menu scene controller that works through the scene's NordetorPtdSystem: it shows the sound-off
 * marker while sound is muted, hides store buttons when in-app purchase is off, and passes play,
 * link, sound and purchase requests on.
 */
using UnityEngine;
using Norvelix.Pretend;
using Norvelix.Monetization;
using Norvelix.Core;

namespace Dravatia.Pretend 
{
	public class NordetorPtdMenu : MonoBehaviour, ISceneController
	{
		public GameObject m_soundOffBtn;
		public GameObject[] m_storeBtns;
		public string m_defaultPlayScene;

		#region Private
		private NordetorPtdSystem m_ptdSystem;
		#endregion

		#region ISceneController
		public void InitSceneController(ISceneStarter sceneStarter)
		{

		}

		public void StartSceneController(ISceneStarter sceneStarter)
		{
			// Every handler below uses this reference, which is set only here.
			m_ptdSystem = sceneStarter.Engine.GetSystem<NordetorPtdSystem>();

			RenderSoundBtn();

			if (m_ptdSystem.IsPaidVersion)
			{
				for(int i = 0; i < m_storeBtns.Length; i++)
				{
					m_storeBtns[i].SetActive(false);
				}
			}
		}

		public void UpdateSceneController(float dt)
        {

        }
        #endregion
		
		public void ToGame()
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(m_defaultPlayScene);
		}	

		public void OnMoreGames1()
		{
			Application.OpenURL(m_ptdSystem.MoreGameLink);
		}

		public void ToggleSound()
		{
			m_ptdSystem.IsSoundOn = !m_ptdSystem.IsSoundOn;
			RenderSoundBtn();
		}

		public void RestorePurchase()
		{
			m_ptdSystem.Store.RestorePurchase();
		}

		public void RemoveAds()
		{
			m_ptdSystem.UnlockAll();
		}

		private void RenderSoundBtn()
		{
			m_soundOffBtn.SetActive(!m_ptdSystem.IsSoundOn);
		}
	}
}
