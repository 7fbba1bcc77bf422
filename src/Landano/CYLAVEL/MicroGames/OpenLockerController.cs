/*
 * Memory sequence controller for the locker game. It supplies the color enum and four pad buttons
 * named PadButton_N, and it displays the sequence through the layout. Each pad press also plays a
 * sound.
 */
using System;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;

namespace Landano.CYLAVEL.MicroGames
{
	public class OpenLockerController : MemorySequenceController
	{
		private const string PAD_BUTTON_PRESSED = "PAD_BUTTON_PRESSED";
		private const string LOCK_PAD_BUTTON_FORMAT = "PadButton_{0}";
		private const int NUMBER_OF_BUTTONS = 4;

		public enum eLockerColorKeys
		{
			RED = 1,
			BLUE,
			YELLOW,
			GREEN
		}

		private readonly Type SEQUENCE_TYPE = typeof(eLockerColorKeys);

		[UnityEngine.SerializeField]
		private OpenLockerCombinationLayout m_Layout;

		protected override Type SequenceType { get => SEQUENCE_TYPE; }
		protected override string ButtonFormat { get => LOCK_PAD_BUTTON_FORMAT; }
		protected override int NumberOfButtons { get => NUMBER_OF_BUTTONS; }

		protected override void SetLayout(AssetVisual visuals)
		{
			// Each sequence value N selects the Paper_N sprite in the layout.
			m_Layout.Set(m_Sequence, visuals);
		}

		protected override void OnButtonPressed(int button)
		{
			base.OnButtonPressed(button);

			// The sound is dispatched after the base has handled the press.
			GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
			{
				Key = PAD_BUTTON_PRESSED
			});
		}
	}
}
