namespace TelraTia.SeededRandom
{
	/// <summary>
	/// A random number generator whose sequence is fixed by its seed, so a seed replays the same choices.
	/// </summary>
	public class Random
	{
		#region Vars
		/// <summary>
		/// The seeded generator.
		/// </summary>
		private readonly System.Random m_Random;
		#endregion

		#region Constructors
		/// <summary>
		/// A generator whose sequence is fixed by the given seed.
		/// </summary>
		/// <param name="seed">The seed</param>
		public Random(int seed)
		{
			m_Random = new System.Random(seed);
		}
		#endregion

		#region Public properties
		/// <summary>
		/// The next number from 0 to 1.
		/// </summary>
		public float value
		{
			get { return (float)m_Random.NextDouble(); }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// The next whole number from min, included, to max, excluded; min when max is min.
		/// </summary>
		/// <param name="min">The lowest number</param>
		/// <param name="max">One past the highest number</param>
		public int Range(int min, int max)
		{
			return min + (int)(m_Random.NextDouble() * (max - min));
		}

		/// <summary>
		/// The next number from min to max.
		/// </summary>
		/// <param name="min">The lowest number</param>
		/// <param name="max">The highest number</param>
		public float Range(float min, float max)
		{
			return min + (float)m_Random.NextDouble() * (max - min);
		}

		/// <summary>
		/// A new generator for the given owner, seeded from this one's sequence and the owner's seed offset, so that
		/// the owners of one seeded generator replay their own sequences.
		/// </summary>
		/// <param name="owner">The owner of the new generator</param>
		public Random GetRandomInstance(ISeed owner)
		{
			return new Random(m_Random.Next() + owner.GetSeedOffset());
		}
		#endregion
	}
}
