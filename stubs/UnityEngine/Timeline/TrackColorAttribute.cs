// Part of the stand-in for the Unity engine: the Timeline TrackColor attribute.
using System;

namespace UnityEngine.Timeline
{
	/// <summary>
	/// Specifies the color used to display a track type in the Timeline editor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TrackColorAttribute : Attribute
	{
		#region Fields

		private Color m_Color;

		#endregion

		#region Construction

		/// <summary>Specifies the track color from red, green and blue components in [0, 1].</summary>
		public TrackColorAttribute(float r, float g, float b)
		{
			m_Color = new Color(r, g, b);
		}

		#endregion

		#region Properties

		/// <summary>The color of the track.</summary>
		public Color color { get { return m_Color; } }

		#endregion
	}
}
