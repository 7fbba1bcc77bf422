// Part of the stand-in for the Unity engine (UI module): an on/off control.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>A control that is on or off; a change of <see cref="isOn"/> raises <see cref="onValueChanged"/>.</summary>
	public class Toggle : Selectable
	{
		#region Types

		/// <summary>The event of a change, with the new state.</summary>
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		#endregion

		#region Fields

		[SerializeField]
		private bool m_IsOn;

		[SerializeField]
		private ToggleEvent m_OnValueChanged = new ToggleEvent();

		#endregion

		#region Properties

		/// <summary>Whether the toggle is on; setting another state (as the player's tap does) raises onValueChanged.</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
				{
					return;
				}
				m_IsOn = value;
				m_OnValueChanged.Invoke(value);
			}
		}

		/// <summary>Raised with the new state when it changes.</summary>
		public ToggleEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}

		#endregion
	}
}
