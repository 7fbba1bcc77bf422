// Part of the stand-in for the Unity engine: the metrics of one glyph of a font.
namespace UnityEngine
{
	/// <summary>Metrics of one glyph.</summary>
	public struct CharacterInfo
	{
		#region Properties

		/// <summary>Pixels from this glyph's origin to the next glyph's.</summary>
		public int advance { get; set; }

		#endregion
	}
}
