using System;
using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Configurations;
using Landano.CYLAVEL.CYLAVELExtentions;
using TelraTia.SeededRandom;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The rules of a memory micro game without sequence: a customer asks for some items, which the player learns,
	/// then picks from a tray that also offers other items, in any order. Each item asked for that is picked counts
	/// towards the result (the playing state's pass ratio), and an item not asked for loses the game. How many items
	/// are asked for, how many others the tray adds, and the times to learn and to pick come from the game's entry of
	/// the MemoryNoSequenceConfig, at the difficulty.
	/// </summary>
	public abstract class MemoryNoSequenceController : MonoBehaviour, ISeed
	{
		#region Vars
		[SerializeField]
		protected MemoryNoSequenceRequestLayout m_RequestLayout;

		[SerializeField]
		protected MemoryNoSequenceTrayLayout m_TrayLayout;

		[SerializeField]
		protected MemoryNoSequencePlayingState m_PlayState;

		protected AssetVisual m_Visuals;

		/// <summary>
		/// The items asked for.
		/// </summary>
		protected List<int> m_ItemsToRemember = new List<int>();

		/// <summary>
		/// The items the tray offers: those asked for and the others, mixed.
		/// </summary>
		protected List<int> m_AvailableItems = new List<int>();

		/// <summary>
		/// Seconds the request is shown to learn.
		/// </summary>
		protected float m_TimeToLearn;

		/// <summary>
		/// Seconds given to pick the items.
		/// </summary>
		protected float m_TimeToEnter;

		private TelraTia.SeededRandom.Random m_Random;

		/// <summary>
		/// The items asked for that were picked.
		/// </summary>
		private readonly List<int> m_Result = new List<int>();
		#endregion

		#region Public properties
		/// <summary>
		/// The game's entry in the MemoryNoSequenceConfig.
		/// </summary>
		public abstract string ConfigDataID { get; }

		public float TimeToLearn
		{
			get { return m_TimeToLearn; }
		}

		public float TimeToEnter
		{
			get { return m_TimeToEnter; }
		}
		#endregion

		#region Protected properties
		/// <summary>
		/// The enumeration the items are values of.
		/// </summary>
		protected abstract Type SequenceType { get; }

		/// <summary>
		/// The most items the request shows.
		/// </summary>
		protected abstract int NumberOfItemsToShow { get; }
		#endregion

		#region Public Methods
		/// <summary>
		/// Takes a generator of the game's own from the run's, the first time.
		/// </summary>
		public void SeedRandom(TelraTia.SeededRandom.Random random)
		{
			if (m_Random == null)
			{
				m_Random = random.GetRandomInstance(this);
			}
		}

		public int GetSeedOffset()
		{
			return 0;
		}

		/// <summary>
		/// Readies a new play at the difficulty: reads the game's tuning, draws the items asked for and those the tray
		/// adds, and lays them out in the visuals.
		/// </summary>
		public virtual void Initialize(AssetVisual visuals, int difficultyIndex)
		{
			m_Visuals = visuals;
			MemoryNoSequenceConfig.MemoryNoSequenceConfigData config = Singleton<ConfigLoader>.Instance.MemoryNoSequenceConfiguration[ConfigDataID];
			m_TimeToLearn = config.TimeToLearn[difficultyIndex];
			m_TimeToEnter = config.TimeToEnter[difficultyIndex];

			List<int> items = new List<int>();
			foreach (int item in Enum.GetValues(SequenceType))
			{
				items.Add(item);
			}
			items.Shuffle(m_Random);
			int numberToRemember = Mathf.Min(config.NumberOfItemsToRemember[difficultyIndex], NumberOfItemsToShow);
			int numberAvailable = Mathf.Min(numberToRemember + config.NumberOfExtraItemsToShow[difficultyIndex], items.Count);
			m_ItemsToRemember = items.GetRange(0, numberToRemember);
			m_AvailableItems = items.GetRange(0, numberAvailable);
			m_AvailableItems.Shuffle(m_Random);

			ResetState();
			SetLayout(visuals);
			m_PlayState.SetupVisuals(visuals);
			m_PlayState.HidePlacedItems();
		}

		/// <summary>
		/// Where a hand hint can point without leading the player wrong: the tray slot of the first item asked for.
		/// </summary>
		public Vector3 FindSafeHintLocation()
		{
			return m_TrayLayout.GetItemPosition(m_ItemsToRemember[0]);
		}

		/// <summary>
		/// Lets the player pick from the tray, or stops it.
		/// </summary>
		public void SetTrayEnabled(bool isEnabled)
		{
			m_TrayLayout.SetEnabled(isEnabled);
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Shows the items asked for in the request, and the items offered in the tray.
		/// </summary>
		protected abstract void SetLayout(AssetVisual visuals);

		/// <summary>
		/// The player picked an item from the tray slot: placed, it counts towards the result when it was asked for and
		/// loses the game when it wasn't.
		/// </summary>
		protected virtual void AddItemToResult(int item, int buttonID)
		{
			m_PlayState.PlaceItem(item);

			int requestIndex = m_ItemsToRemember.IndexOf(item);
			if (requestIndex >= 0)
			{
				m_Result.Add(item);
				m_RequestLayout.ShowSuccessIndicator(requestIndex);
				m_PlayState.OnItemRemembered((float)m_Result.Count / m_ItemsToRemember.Count);
			}
			else
			{
				m_TrayLayout.SetEnabled(false);
				m_PlayState.OnFail();
			}
		}

		/// <summary>
		/// Forgets what was picked.
		/// </summary>
		protected virtual void ResetState()
		{
			m_Result.Clear();
		}

		protected virtual void Awake()
		{
			m_TrayLayout.OnItemSelected += AddItemToResult;
		}

		protected virtual void OnDestroy()
		{
			m_TrayLayout.OnItemSelected -= AddItemToResult;
		}
		#endregion
	}
}
