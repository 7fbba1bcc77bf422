using System;

namespace TelraTia.SeededRandom
{
	/// <summary>
	/// The root generator of a run of the app, from which the seeded generators of its owners come.
	/// </summary>
	public static class Root
	{
		#region Vars
		/// <summary>
		/// The root generator, seeded from the clock when first used.
		/// </summary>
		private static Random s_Random;
		#endregion

		#region Public Methods
		/// <summary>
		/// A new generator for the given owner, seeded from the root generator.
		/// </summary>
		/// <param name="seed">The owner of the new generator</param>
		public static Random GetRandomInstance(ISeed seed)
		{
			if(s_Random == null)
			{
				s_Random = new Random(Environment.TickCount);
			}
			return s_Random.GetRandomInstance(seed);
		}
		#endregion
	}
}
