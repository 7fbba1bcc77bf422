namespace TelraTia.AgeGates.UI
{
	using System;
	using UnityEngine;
	using TelraTia.BelnoTra;

	/// <summary>
	/// The keypad of the age gate: number keys (each sends its digit, its index in the list), shape keys (each sends
	/// its index in the list), the OK button and the button that clears the answer.
	/// </summary>
	public class AgeGateKeypad : MonoBehaviour, IAgeGateKeypad
	{
		#region FIELDS

		[SerializeField] private BUIButton[] m_NumberButtons = new BUIButton[0];
		[SerializeField] private BUIButton[] m_ShapeButtons = new BUIButton[0];
		[SerializeField] private BUIButton m_OkButton = default;
		[SerializeField] private BUIButton m_ResetInputButton = default;

		private bool m_IsInteractable = true;
		private bool m_EnableOkButton = true;
		private bool m_EnableResetInputButton = true;

		#endregion


		#region PROPERTIES (PUBLIC)

		public Action<string> ButtonReleased { get; set; }

		public Action OKButtonReleased { get; set; }

		public Action ResetInputButtonReleased { get; set; }

		/// <summary>
		/// Sets every key's interactable state.
		/// </summary>
		public bool IsInteractable
		{
			get { return m_IsInteractable; }
			set
			{
				m_IsInteractable = value;
				foreach (BUIButton button in AllButtons())
				{
					button.Interactable = value;
				}
			}
		}

		/// <summary>
		/// Shows or hides the button that clears the answer.
		/// </summary>
		public bool EnableResetInputButton
		{
			get { return m_EnableResetInputButton; }
			set
			{
				m_EnableResetInputButton = value;
				if (m_ResetInputButton != null)
				{
					m_ResetInputButton.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// Shows or hides the OK button.
		/// </summary>
		public bool EnableOkButton
		{
			get { return m_EnableOkButton; }
			set
			{
				m_EnableOkButton = value;
				if (m_OkButton != null)
				{
					m_OkButton.gameObject.SetActive(value);
				}
			}
		}

		#endregion


		#region METHODS (UNITY)

		void OnEnable()
		{
			foreach (BUIButton button in AllButtons())
			{
				button.Released += OnButtonReleased;
			}
		}

		void OnDisable()
		{
			foreach (BUIButton button in AllButtons())
			{
				button.Released -= OnButtonReleased;
			}
		}

		#endregion


		#region METHODS (CALLBACKS)

		private void OnButtonReleased(IBUIButton button)
		{
			BUIButton released = button as BUIButton;
			int index = Array.IndexOf(m_NumberButtons, released);
			if (index < 0)
			{
				index = Array.IndexOf(m_ShapeButtons, released);
			}

			if (index >= 0)
			{
				Raise(ButtonReleased, index.ToString());
			}
			else if (released == m_OkButton)
			{
				Raise(OKButtonReleased);
			}
			else if (released == m_ResetInputButton)
			{
				Raise(ResetInputButtonReleased);
			}
		}

		#endregion


		#region METHODS (PRIVATE)

		private BUIButton[] AllButtons()
		{
			BUIButton[] buttons = new BUIButton[m_NumberButtons.Length + m_ShapeButtons.Length + 2];
			m_NumberButtons.CopyTo(buttons, 0);
			m_ShapeButtons.CopyTo(buttons, m_NumberButtons.Length);
			buttons[buttons.Length - 2] = m_OkButton;
			buttons[buttons.Length - 1] = m_ResetInputButton;
			return Array.FindAll(buttons, button => button != null);
		}

		private static void Raise(Action<string> action, string value)
		{
			if (action != null)
			{
				action(value);
			}
		}

		private static void Raise(Action action)
		{
			if (action != null)
			{
				action();
			}
		}

		#endregion
	}
}
