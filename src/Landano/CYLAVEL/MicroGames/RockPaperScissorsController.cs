/*
 * Rock-paper-scissors built on the memory-sequence controller. The sequence holds the opponent's
 * picks as key values 1 to 3, and the layout shows the first one. A single button press is judged
 * against the current sequence entry, reported to the play state as a win or a loss, and followed
 * by disabling the buttons either way.
 */
using UnityEngine;
using TelraTia.Extensions;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameScene;
using System;

namespace Landano.CYLAVEL.MicroGames
{
	public class RockPaperScissorsController : MemorySequenceController
	{
		public enum eRockPaperScissorsKeys : int
		{
			ROCK      = 1,
			PAPER     = 2,
			SCISSORS  = 3
		}

		private const string RPS_BUTTON_FORMAT = "";
		private const int NUMBER_OF_BUTTONS = 1;
		[SerializeField]
		private RockPaperScissorsLayout m_Layout;
		[SerializeField]
		private InGameGenericBackground m_Background;
		[SerializeField]
		private MultiAspectAssetLink m_MultiAspect;
		private readonly Type SEQUENCE_TYPE = typeof(eRockPaperScissorsKeys);

		protected override Type SequenceType
		{
			get
			{
				return SEQUENCE_TYPE;
			}
		}

		protected override string ButtonFormat
		{
			get
			{
				return string.Empty;
			}
		}

		protected override int NumberOfButtons
		{
			get
			{
				return NUMBER_OF_BUTTONS;
			}
		}

		public override Vector3 GetFirstSequenceButtonPosition()
		{
			if (m_Sequence.Count > 0)
			{
				// Modulo 3 maps key values 1, 2 and 3 to button indices 1, 2 and 0. Vector3.zero
				// is returned when there is no sequence or no such button.
				int buttonIndex = m_Sequence[0] % 3;
				if (m_Buttons.Count > buttonIndex)
				{
					return m_Buttons[buttonIndex].transform.position;
				}
			}
			return Vector3.zero;
		}

		protected override void AssignVisualReferences(AssetVisual visuals)
		{
			// Do nothing
		}

		protected override void SetLayout(AssetVisual visuals)
		{
			m_MultiAspect.Initialize(visuals);
			m_MultiAspect.RefreshMultiAspect();
			m_Layout.Set(m_Sequence, visuals);
			m_Background.Set(eCharacterName.GREEN_LANTERN, visuals);
		}

		protected override void OnButtonPressed(int button)
		{
			// The layout gets the 1-based button value, before the decrement below.
			m_Layout.SetGreenLanternSelection(button);
			// Both values become 0-based (rock 0, paper 1, scissors 2). The player wins only with
			// the pick one step ahead modulo 3: against scissors (2), (2+1)%3 = 0, so only rock
			// wins. A tie counts as a loss.
			int greenLanternButton = m_Sequence[m_CurrentSequenceIndex] - 1;
			button--;
			if (button == ((greenLanternButton + 1) % 3))
			{
				// Player wins
				m_PlayState.OnSuccess();
				SetButtonsEnable(false);
			}
			else
			{
				// Player loses
				m_PlayState.OnFail();
				SetButtonsEnable(false);
			}
		}
	}
}
