// Stand-in for the missing part of the UnityRandom asset (not the real asset): UnityRandom, URandom.ShuffleBagCollection
// and NPack.MersenneTwister, written from the game's calls and from src/URandom. MersenneTwister is MT19937.
using System;
using System.Collections.Generic;
using NPack;

/// <summary>Seeded random numbers.</summary>
public class UnityRandom
{
	readonly MersenneTwister rand;

	public UnityRandom(int seed)
	{
		rand = new MersenneTwister((uint)seed);
	}

	/// <summary>A bag holding each key as many times as its value says.</summary>
	public URandom.ShuffleBagCollection<float> ShuffleBag(Dictionary<float, int> weights)
	{
		URandom.ShuffleBagCollection<float> bag = new URandom.ShuffleBagCollection<float>(rand);
		foreach (KeyValuePair<float, int> w in weights)
			bag.Add(w.Key, w.Value);
		return bag;
	}
}

namespace URandom
{
	/// <summary>
	/// Draws its items in random order without putting them back; once every item has been drawn, all go back in.
	/// </summary>
	public class ShuffleBagCollection<T>
	{
		readonly List<T> items = new List<T>();
		readonly MersenneTwister rand;
		/// <summary>Items not drawn yet this round: items[0..left).</summary>
		int left;

		public ShuffleBagCollection() : this(new MersenneTwister())
		{
		}

		internal ShuffleBagCollection(MersenneTwister rand)
		{
			this.rand = rand;
		}

		/// <summary>Number of items in the bag, drawn or not.</summary>
		public int Size
		{
			get { return items.Count; }
		}

		internal void Add(T item, int amount)
		{
			for (int i = 0; i < amount; i++)
				items.Add(item);
			left = items.Count;
		}

		public T Next()
		{
			if (items.Count == 0)
				throw new InvalidOperationException("The shuffle bag is empty");
			if (left == 0)
				left = items.Count;
			int i = (int)(rand.NextUInt32() * (ulong)left >> 32);
			left--;
			T item = items[i];
			items[i] = items[left];
			items[left] = item;
			return item;
		}
	}
}

namespace NPack
{
	/// <summary>MT19937: the 32-bit Mersenne Twister (period 2^19937 - 1).</summary>
	public class MersenneTwister
	{
		const int N = 624;
		const int M = 397;
		const uint MatrixA = 0x9908B0DFu;
		const uint UpperMask = 0x80000000u;
		const uint LowerMask = 0x7FFFFFFFu;

		readonly uint[] mt = new uint[N];
		int index;

		/// <summary>Seeded with 5489, the generator's standard default seed.</summary>
		internal MersenneTwister() : this(5489u)
		{
		}

		internal MersenneTwister(uint seed)
		{
			mt[0] = seed;
			for (int i = 1; i < N; i++)
				mt[i] = 1812433253u * (mt[i - 1] ^ (mt[i - 1] >> 30)) + (uint)i;
			index = N;
		}

		internal uint NextUInt32()
		{
			if (index >= N)
				Twist();
			uint y = mt[index++];
			y ^= y >> 11;
			y ^= (y << 7) & 0x9D2C5680u;
			y ^= (y << 15) & 0xEFC60000u;
			y ^= y >> 18;
			return y;
		}

		/// <summary>A float in (0, 1] when includeOne is true, else in [0, 1); 24 random bits, every step 2^-24.</summary>
		public float NextSingle(bool includeOne)
		{
			return ((NextUInt32() >> 8) + (includeOne ? 1u : 0u)) / 16777216f;
		}

		void Twist()
		{
			for (int i = 0; i < N; i++)
			{
				uint x = (mt[i] & UpperMask) | (mt[(i + 1) % N] & LowerMask);
				uint xA = x >> 1;
				if ((x & 1u) != 0)
					xA ^= MatrixA;
				mt[i] = mt[(i + M) % N] ^ xA;
			}
			index = 0;
		}
	}
}
