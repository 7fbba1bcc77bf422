// Part of the stand-in for the Unity engine (UI module): a control that picks one of a list of options.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// A control that shows the chosen one of its options in its caption text. Its list is not drawn; choosing an
	/// option (as the player's tap on an item of the list does) sets <see cref="value"/>, which raises
	/// <see cref="onValueChanged"/>.
	/// </summary>
	public class Dropdown : Selectable
	{
		#region Types

		/// <summary>One option of the list.</summary>
		[Serializable]
		public class OptionData
		{
			[SerializeField]
			private string m_Text;

			/// <summary>An option with the text.</summary>
			public OptionData(string text)
			{
				m_Text = text;
			}

			/// <summary>The option's text.</summary>
			public string text
			{
				get { return m_Text; }
			}
		}

		/// <summary>The event of a choice, with the index of the option chosen.</summary>
		public class DropdownEvent : UnityEvent<int>
		{
		}

		#endregion

		#region Fields

		[SerializeField]
		private Text m_CaptionText;

		[SerializeField]
		private int m_Value;

		[SerializeField]
		private List<OptionData> m_Options = new List<OptionData>();

		[SerializeField]
		private DropdownEvent m_OnValueChanged = new DropdownEvent();

		#endregion

		#region Properties

		/// <summary>The text that shows the option chosen.</summary>
		public Text captionText
		{
			get { return m_CaptionText; }
		}

		/// <summary>The options.</summary>
		public List<OptionData> options
		{
			get { return m_Options; }
		}

		/// <summary>
		/// The index of the option chosen. Choosing another (kept within the options) shows it in the caption and raises
		/// onValueChanged.
		/// </summary>
		public int value
		{
			get { return m_Value; }
			set
			{
				int chosen = Mathf.Clamp(value, 0, Mathf.Max(m_Options.Count - 1, 0));
				if (chosen == m_Value)
				{
					return;
				}
				m_Value = chosen;
				RefreshShownValue();
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		/// <summary>Raised with the index chosen when the choice changes.</summary>
		public DropdownEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}

		#endregion

		#region Methods

		/// <summary>Adds an option of each text, and shows the option chosen.</summary>
		public void AddOptions(List<string> options)
		{
			foreach (string option in options)
			{
				m_Options.Add(new OptionData(option));
			}
			RefreshShownValue();
		}

		/// <summary>Removes every option: the first is chosen, and the caption shows nothing.</summary>
		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}

		/// <summary>Shows the text of the option chosen (none without options) in the caption.</summary>
		private void RefreshShownValue()
		{
			if (m_CaptionText != null)
			{
				m_CaptionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text : string.Empty;
			}
		}

		#endregion
	}
}
