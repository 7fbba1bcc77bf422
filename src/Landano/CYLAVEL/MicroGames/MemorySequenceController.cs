using System;
using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using TelraTia.SeededRandom;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The rules of a memory micro game with sequence: a sequence of keys (values of the game's enumeration, each drawn
	/// at random) is shown to learn, then the player repeats it on the buttons, in order; button n gives the key n.
	/// The sequence repeated to its end wins, a wrong key loses. The sequence's length and the times to learn and to
	/// repeat come from the game's entry of the memory configurations, at the difficulty.
	/// </summary>
	public abstract class MemorySequenceController : MonoBehaviour, ISeed
	{
		#region Vars
		/// <summary>
		/// The buttons, in the order of their keys; found in the visuals by ButtonFormat unless a game has its own.
		/// </summary>
		[SerializeField]
		protected List<UIButton> m_Buttons = new List<UIButton>();

		[SerializeField]
		protected MemorySequencePlayingState m_PlayState;

		/// <summary>
		/// The sequence to repeat.
		/// </summary>
		protected List<int> m_Sequence = new List<int>();

		/// <summary>
		/// The place in the sequence of the next key to give.
		/// </summary>
		protected int m_CurrentSequenceIndex;

		private float m_TimeToLearn;
		private float m_TimeToEnter;
		private TelraTia.SeededRandom.Random m_Random;
		private readonly List<UIButton> m_ListenedButtons = new List<UIButton>();
		private readonly List<Action> m_ButtonHandlers = new List<Action>();
		#endregion

		#region Public properties
		/// <summary>
		/// Seconds the sequence is shown to learn.
		/// </summary>
		public float TimeToLearn
		{
			get { return m_TimeToLearn; }
		}

		/// <summary>
		/// Seconds given to repeat the sequence.
		/// </summary>
		public float TimeToEnter
		{
			get { return m_TimeToEnter; }
		}

		/// <summary>
		/// True once a key was given in this play.
		/// </summary>
		public bool HasStartedSequence
		{
			get { return m_CurrentSequenceIndex > 0; }
		}
		#endregion

		#region Protected properties
		/// <summary>
		/// The enumeration the keys are values of.
		/// </summary>
		protected abstract Type SequenceType { get; }

		/// <summary>
		/// The name of a button in the visuals, from its number (the first is 1).
		/// </summary>
		protected abstract string ButtonFormat { get; }

		/// <summary>
		/// How many buttons the visuals hold.
		/// </summary>
		protected abstract int NumberOfButtons { get; }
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
		/// Readies a new play from the game's entry of the memory configurations at the difficulty: draws the sequence,
		/// lays it out in the visuals and listens to the buttons, disabled until the sequence is learnt.
		/// </summary>
		public virtual void Initialize(AssetVisual visuals, string configKey, int difficultyIndex)
		{
			Configurations.MemoryNoSequenceConfig.MemoryNoSequenceConfigData config = Singleton<ConfigLoader>.Instance.MemoryNoSequenceConfiguration[configKey];
			m_TimeToLearn = config.TimeToLearn[difficultyIndex];
			m_TimeToEnter = config.TimeToEnter[difficultyIndex];

			Array keys = Enum.GetValues(SequenceType);
			m_Sequence = new List<int>();
			for (int i = 0; i < config.NumberOfItemsToRemember[difficultyIndex]; i++)
			{
				m_Sequence.Add((int)keys.GetValue(m_Random.Range(0, keys.Length)));
			}
			m_CurrentSequenceIndex = 0;

			AssignVisualReferences(visuals);
			ListenToButtons();
			SetButtonsEnable(false);
			SetLayout(visuals);
		}

		/// <summary>
		/// Where the button of the sequence's first key is.
		/// </summary>
		public virtual Vector3 GetFirstSequenceButtonPosition()
		{
			return m_Buttons[m_Sequence[0] - 1].transform.position;
		}

		/// <summary>
		/// Lets the buttons give their keys, or stops them.
		/// </summary>
		public void SetButtonsEnable(bool isEnabled)
		{
			foreach (UIButton button in m_Buttons)
			{
				button.SetEnabled(isEnabled);
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Finds the buttons in the visuals: ButtonFormat numbered from 1 to NumberOfButtons.
		/// </summary>
		protected virtual void AssignVisualReferences(AssetVisual visuals)
		{
			m_Buttons = new List<UIButton>();
			for (int number = 1; number <= NumberOfButtons; number++)
			{
				m_Buttons.Add(visuals.GetAsset<UIButton>(string.Format(ButtonFormat, number)));
			}
		}

		/// <summary>
		/// Shows the sequence to learn in the visuals.
		/// </summary>
		protected abstract void SetLayout(AssetVisual visuals);

		/// <summary>
		/// The player gave a key: the next of the sequence moves on, and wins at its end; any other loses.
		/// </summary>
		protected virtual void OnButtonPressed(int button)
		{
			if (button != m_Sequence[m_CurrentSequenceIndex])
			{
				SetButtonsEnable(false);
				m_PlayState.OnFail();
				return;
			}

			m_CurrentSequenceIndex++;
			if (m_CurrentSequenceIndex == m_Sequence.Count)
			{
				SetButtonsEnable(false);
				m_PlayState.OnSuccess();
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Has each button give its key, the buttons of an earlier play let go.
		/// </summary>
		private void ListenToButtons()
		{
			for (int i = 0; i < m_ListenedButtons.Count; i++)
			{
				m_ListenedButtons[i].ButtonFiredResponse -= m_ButtonHandlers[i];
			}
			m_ListenedButtons.Clear();
			m_ButtonHandlers.Clear();

			for (int i = 0; i < m_Buttons.Count; i++)
			{
				int key = i + 1;
				Action handler = () => OnButtonPressed(key);
				m_Buttons[i].ButtonFiredResponse += handler;
				m_ListenedButtons.Add(m_Buttons[i]);
				m_ButtonHandlers.Add(handler);
			}
		}
		#endregion
	}
}
