using System;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The item types of the memory micro games without sequence, shared by each game's controller, layouts and
	/// playing state.
	/// </summary>
	public static class MemoryNoSequenceHelper
	{
		#region Constants
		/// <summary>
		/// The burrito fillings of BurritoBucket (BatGirlMemory).
		/// </summary>
		public static readonly Type BurritoBucketType = typeof(BatGirlMemoryController.eFoodOptions);

		/// <summary>
		/// The sundae toppings of MakeASundae.
		/// </summary>
		public static readonly Type MakeASundaeType = typeof(MakeASundaeController.eFoodOptions);
		#endregion
	}
}
