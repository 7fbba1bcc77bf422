using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The play of a memory micro game without sequence: the request is learnt for the controller's time to learn,
	/// then the tray opens, with the hand hint on an item asked for, and the play timer gives the time to pick. Every
	/// item asked for picked wins (the pass ratio reaches 1); a wrong item, or the timer running out, loses.
	/// </summary>
	public abstract class MemoryNoSequencePlayingState : MicroGamePlayState
	{
		#region Vars
		[SerializeField]
		protected MemoryNoSequenceController m_Controller;

		/// <summary>
		/// The sprites of the items as placed once picked, one for each value of the items' enumeration.
		/// </summary>
		protected LandanoSprite[] m_PlacedItems;

		private Timer m_MemorizeTimer = new Timer(0f, false);
		#endregion

		#region Protected properties
		/// <summary>
		/// The name of a placed item's sprite in the visuals, from the item's asset name.
		/// </summary>
		protected abstract string PlacedSpriteNameFormat { get; }
		#endregion

		#region Public Methods
		/// <summary>
		/// Finds the placed items' sprites in the visuals.
		/// </summary>
		public abstract void SetupVisuals(AssetVisual visuals);

		/// <summary>
		/// Hides every placed item.
		/// </summary>
		public void HidePlacedItems()
		{
			foreach (LandanoSprite placedItem in m_PlacedItems)
			{
				if (placedItem != null)
				{
					placedItem.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Shows the item as placed.
		/// </summary>
		public void PlaceItem(int item)
		{
			if (m_PlacedItems[item] != null)
			{
				m_PlacedItems[item].gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// An item asked for was picked; the ratio is of the items asked for picked so far.
		/// </summary>
		public void OnItemRemembered(float rememberedRatio)
		{
			m_MicroGameContext.StopHandHint();
			PassRatio = rememberedRatio;
		}

		/// <summary>
		/// A wrong item was picked: the game is lost.
		/// </summary>
		public void OnFail()
		{
			OnMicroGameFailed();
		}

		public override void OnBegin()
		{
			base.OnBegin();
			m_MemorizeTimer.Start(m_Controller.TimeToLearn);
		}

		public override void UpdateState()
		{
			base.UpdateState();
			m_MemorizeTimer.Update();
		}

		public override void OnEnd()
		{
			base.OnEnd();
			m_MemorizeTimer.Stop();
			m_Controller.SetTrayEnabled(false);
			m_MicroGameContext.StopHandHint();
		}

		public override void ResetState()
		{
			base.ResetState();
			m_MemorizeTimer.Reset();
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// The time to pick runs only once the request is learnt.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			m_WillStartTimerOnBegin = false;
			m_MemorizeTimer.m_OnDone = OnMemorizeComplete;
		}

		/// <summary>
		/// The request is learnt: the tray opens, the hand hint shows where the context placed it (on an item asked for),
		/// and the time to pick runs.
		/// </summary>
		protected virtual void OnMemorizeComplete()
		{
			m_Controller.SetTrayEnabled(true);
			m_MicroGameContext.StartHandHint();
			m_StateTimer.Start(m_Controller.TimeToEnter);
		}
		#endregion
	}
}
