using System;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// A range of floats, set in the inspector or in code.
	/// </summary>
	[Serializable]
	public struct MinMaxFloat
	{
		#region Public fields
		/// <summary>
		/// The low end of the range.
		/// </summary>
		public float Min;

		/// <summary>
		/// The high end of the range.
		/// </summary>
		public float Max;
		#endregion

		#region Constructors
		/// <summary>
		/// A range from min to max.
		/// </summary>
		/// <param name="min">The low end</param>
		/// <param name="max">The high end</param>
		public MinMaxFloat(float min, float max)
		{
			Min = min;
			Max = max;
		}
		#endregion
	}
}
