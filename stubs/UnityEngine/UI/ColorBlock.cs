// Part of the stand-in for the Unity engine (UI module): the colors of a control's states.
namespace UnityEngine.UI
{
	/// <summary>The tint of each state of a Selectable, and how long a change of tint takes.</summary>
	public struct ColorBlock
	{
		#region Fields

		private Color m_NormalColor;
		private Color m_HighlightedColor;
		private Color m_PressedColor;
		private Color m_DisabledColor;
		private float m_FadeDuration;

		#endregion

		#region Properties

		/// <summary>Tint when nothing touches or selects the control.</summary>
		public Color normalColor
		{
			get { return m_NormalColor; }
			set { m_NormalColor = value; }
		}

		/// <summary>Tint while the pointer is over the control or it is selected.</summary>
		public Color highlightedColor
		{
			get { return m_HighlightedColor; }
			set { m_HighlightedColor = value; }
		}

		/// <summary>Tint while the control is pressed.</summary>
		public Color pressedColor
		{
			get { return m_PressedColor; }
			set { m_PressedColor = value; }
		}

		/// <summary>Tint while the control is not interactable.</summary>
		public Color disabledColor
		{
			get { return m_DisabledColor; }
			set { m_DisabledColor = value; }
		}

		/// <summary>Seconds a change of tint takes.</summary>
		public float fadeDuration
		{
			get { return m_FadeDuration; }
			set { m_FadeDuration = value; }
		}

		#endregion

		#region Internal

		/// <summary>The block a new Selectable starts with, as Unity's.</summary>
		internal static ColorBlock Default
		{
			get
			{
				ColorBlock block = new ColorBlock();
				block.m_NormalColor = new Color(1f, 1f, 1f, 1f);
				block.m_HighlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f);
				block.m_PressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f);
				block.m_DisabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5019608f);
				block.m_FadeDuration = 0.1f;
				return block;
			}
		}

		#endregion
	}
}
