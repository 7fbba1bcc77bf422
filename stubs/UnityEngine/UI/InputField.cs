// Part of the stand-in for the Unity engine (UI module): a text entry control.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>A control the player types a text into; a change of <see cref="text"/> raises <see cref="onValueChanged"/>.</summary>
	public class InputField : Selectable
	{
		#region Types

		/// <summary>The event of a change, with the new text.</summary>
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		#endregion

		#region Fields

		[SerializeField]
		private string m_Text = string.Empty;

		[SerializeField]
		private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		#endregion

		#region Properties

		/// <summary>The text; setting another one (as the player's typing does) raises onValueChanged.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				string newText = value ?? string.Empty;
				if (m_Text == newText)
				{
					return;
				}
				m_Text = newText;
				m_OnValueChanged.Invoke(newText);
			}
		}

		/// <summary>Raised with the new text when it changes.</summary>
		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}

		#endregion
	}
}
