/*
 * Checks the seeded Random: equal seeds give equal draws and equal Shuffle results, and
 * GetRandomInstance gives each owner a reproducible generator that depends on its seed offset. It
 * also checks that integer Range excludes its maximum and that AddRangeUnique appends only new
 * items. Every test builds fresh generators, so no state passes between tests.
 */
using System.Collections.Generic;
using System.Linq;
using Landano.CYLAVEL.CYLAVELExtentions;
using TelraTia.SeededRandom;
using Xunit;
using Random = TelraTia.SeededRandom.Random;

namespace Game.Tests
{
	/// <summary>
	/// The seeded random generators, which the micro game bag is shuffled with and the micro games draw from.
	/// </summary>
	public class SeededRandomTests
	{
		/// <summary>
		/// An owner of a generator, as the micro game controllers are.
		/// </summary>
		private class Owner : ISeed
		{
			/// <summary>
			/// The value GetSeedOffset returns; owners with different offsets get different
			/// generators from the same seeded Random.
			/// </summary>
			public int Offset;

			public void SeedRandom(Random random) { }
			public int GetSeedOffset() => Offset;
		}

		private static List<int> ShuffledBag(int seed)
		{
			List<int> bag = Enumerable.Range(0, 20).ToList();
			// Shuffle permutes the list in place, so the seed-7 result differs from 0..19 but
			// sorts back to it.
			bag.Shuffle(new Random(seed));
			return bag;
		}

		private static List<float> Draws(Random random)
		{
			return new List<float> { random.Range(0, 100), random.Range(-1f, 1f), random.value };
		}

		[Fact]
		public void SameSeedGivesTheSameSequenceAndTheSameBagShuffle()
		{
			Assert.Equal(Draws(new Random(42)), Draws(new Random(42)));
			Assert.NotEqual(Draws(new Random(42)), Draws(new Random(43)));

			List<int> bag = ShuffledBag(7);
			Assert.Equal(bag, ShuffledBag(7));
			Assert.NotEqual(Enumerable.Range(0, 20), bag);
			Assert.Equal(Enumerable.Range(0, 20), bag.OrderBy(x => x));
		}

		[Fact]
		public void OwnersGetTheirOwnReproducibleGenerators()
		{
			Owner owner = new Owner();
			Owner offsetOwner = new Owner { Offset = 5 };

			Assert.Equal(Draws(new Random(1).GetRandomInstance(owner)), Draws(new Random(1).GetRandomInstance(owner)));
			Assert.NotEqual(Draws(new Random(1).GetRandomInstance(owner)), Draws(new Random(1).GetRandomInstance(offsetOwner)));
		}

		[Fact]
		public void WholeRangeExcludesItsMaximum()
		{
			Random random = new Random(3);
			List<int> draws = Enumerable.Range(0, 1000).Select(i => random.Range(0, 4)).ToList();

			Assert.Equal(new[] { 0, 1, 2, 3 }, draws.Distinct().OrderBy(x => x));
			// With min equal to max the range is empty and Range returns min, here 2.
			Assert.Equal(2, random.Range(2, 2));
		}

		[Fact]
		public void ReshuffledBagIsAppendedWithoutRepeats()
		{
			List<string> bag = new List<string> { "A", "B" };

			// The existing A and the second C are skipped, so only C and D are appended, in their
			// given order.
			bag.AddRangeUnique(new[] { "C", "A", "D", "C" });

			Assert.Equal(new[] { "A", "B", "C", "D" }, bag);
		}
	}
}
