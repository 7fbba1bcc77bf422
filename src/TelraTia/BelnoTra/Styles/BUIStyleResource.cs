using System;
using UnityEngine;

namespace TelraTia.BelnoTra.Styles
{
	/// <summary>
	/// A style of the toolkit: the colors its elements take, and the mask that tells a button which of its parts the
	/// style recolors.
	/// </summary>
	public class BUIStyleResource : ScriptableObject
	{
		#region Types

		/// <summary>
		/// The parts of an element a style recolors, as flags.
		/// </summary>
		[Flags]
		public enum eStyleMask
		{
			Background = 1 << 0
		}

		#endregion


		#region Inspector Variables

		[SerializeField]
		private Color m_BackgroundColor = Color.white;

		#endregion


		#region Properties

		/// <summary>
		/// The color of backgrounds.
		/// </summary>
		public Color BackgroundColor
		{
			get
			{
				return m_BackgroundColor;
			}
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Whether the mask lets the style recolor the background.
		/// </summary>
		public static bool ShouldStyleBackground(eStyleMask mask)
		{
			return (mask & eStyleMask.Background) != 0;
		}

		#endregion
	}
}
