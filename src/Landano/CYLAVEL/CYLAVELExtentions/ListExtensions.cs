using System.Collections.Generic;
using Random = TelraTia.SeededRandom.Random;

namespace Landano.CYLAVEL.CYLAVELExtentions
{
	/// <summary>
	/// List helpers of the game.
	/// </summary>
	public static class ListExtensions
	{
		#region Public Methods
		/// <summary>
		/// Puts the items in a random order drawn from the given seeded generator, so a seed gives the same order.
		/// </summary>
		/// <param name="list">The list</param>
		/// <param name="random">The seeded generator</param>
		public static void Shuffle<T>(this List<T> list, Random random)
		{
			for(int i = list.Count - 1; i > 0; --i)
			{
				int j = random.Range(0, i + 1);
				T item = list[i];
				list[i] = list[j];
				list[j] = item;
			}
		}

		/// <summary>
		/// Appends, in order, the items the list does not hold yet.
		/// </summary>
		/// <param name="list">The list</param>
		/// <param name="items">The items</param>
		public static void AddRangeUnique<T>(this List<T> list, IEnumerable<T> items)
		{
			foreach(T item in items)
			{
				if(!list.Contains(item))
				{
					list.Add(item);
				}
			}
		}
		#endregion
	}
}
