/*
 * Keeps a fixed pool of copies of m_creamRef and shows one, with a sprite chosen by event id, for
 * each matching event. InitComponent builds the sprite lookup and the pool and registers a tap
 * handler, and each tap returns the oldest shown image to the pool. Every add or remove rebuilds
 * m_stacker over the shown images, and UpdateComponent runs its Arrange each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Norvelix;
using Norvelix.Core;
using Norvelix.Pretend;
using Norvelix.UI;
using Norvelix.Audio;

namespace Dravatia.IceCream
{
	public class IceCreamCloner : PtdComponentActive, IUpdateableComponent
	{
		#region Data
		public Image m_creamRef;
		public SpriteData[] m_sprites;
		public BaseReceiverEv[] m_cloneEvs;
		public RectTransform m_creamContainer;
		#endregion

		#region Public
		public int m_maxItem = 10;
		#endregion

		public override void InitComponent(ISceneStarter sceneStarter, IGameController gameController)
		{
			base.InitComponent(sceneStarter, gameController);

			for (int i = 0; i < m_sprites.Length; i++)
			{
				// Dictionary.Add throws on a duplicate key, so each m_id must be unique.
				m_spriteCollections.Add(m_sprites[i].m_id, m_sprites[i].m_sprite);
			}

			m_gestureHandler = new CGestureHandler(gameObject);
			m_gestureHandler.SetTappable();
			m_gestureHandler.OnTapListeners += OnTap;

			// Slot 0 reuses m_creamRef itself, so m_maxItem 10 gives the reference plus 9 clones;
			// at zero or less the pool stays empty and nothing is ever shown.
			for (int i = 0; i < m_maxItem; i++)
			{
				Image c = null;

				if (i == 0)
				{
					c = m_creamRef;
				}
				else
				{
					GameObject g = GameObject.Instantiate(m_creamRef.gameObject);
					g.name = m_creamRef.name + i.ToString();
					g.transform.SetParent(m_creamContainer, false);
					c = g.GetComponent<Image>();
				}
				
				c.gameObject.SetActive(false);
				m_pools.Push(c);
			}
		}

		#region IEventReceiver
		public override bool OnReceiveEvent(BaseSenderEv ev, EventScope scope)
		{
			base.OnReceiveEvent(ev, scope);

			if (IsActive)
			{
				for (int i = 0; i < m_cloneEvs.Length; i++)
				{
					// An event matching two entries stacks two images.
					if (m_cloneEvs[i].Matches(ev, scope) && m_spriteCollections.ContainsKey(ev.m_eventId))
					{
						StackNew(m_spriteCollections[ev.m_eventId]);
					}
				}
			}

			return false;
		}
		#endregion

		#region IUpdateableComponent
		public void UpdateComponent(float dt)
		{
			if (m_stacker != null)
			{
				m_stacker.Arrange(dt);
			}
		}
		#endregion

		#region Private
		Dictionary<string, Sprite> m_spriteCollections = new Dictionary<string, Sprite>();
		Stack<Image> m_pools = new Stack<Image>();
		List<Image> m_stacking = new List<Image>();
		CGestureHandler m_gestureHandler;
		CStacker m_stacker;

		void StackNew(Sprite sprite)
		{
			// With the pool empty the event is dropped.
			if (m_pools.Count > 0)
			{
				Image im = m_pools.Pop();
				im.sprite = sprite;
				// Makes the new image draw above those already shown.
				im.transform.SetAsLastSibling();
				im.gameObject.SetActive(true);

				m_stacking.Add(im);

				Restack();

			}
		}

		void OnTap(Vector2 pos)
		{
			if (IsActive)
			{
				if (m_stacking.Count > 0)
				{
					// Index 0 holds the earliest added image, so taps remove images in arrival
					// order.
					int targetPos = 0;

					m_stacking[targetPos].gameObject.SetActive(false);
					m_pools.Push(m_stacking[targetPos]);
					m_stacking.RemoveAt(targetPos);

					Restack();
				}
			}
		}

		void Restack()
		{
			List<RectTransform> rects = new List<RectTransform>();
			for (int i = 0; i < m_stacking.Count; i++)
			{
				rects.Add(m_stacking[i].rectTransform);
			}

			// Replaces the previous stacker, built from the current order of m_stacking.
			m_stacker = new CStacker(rects, m_creamContainer.Pos(), 1, 1, -100f, 0.2f);
		}

		#endregion
	}
}
