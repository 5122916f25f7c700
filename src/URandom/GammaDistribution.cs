using System;
using NPack;

namespace URandom
{
	/// <summary> 
	/// 	Contains methods to generate random numbers of gamma distribution. 
	/// </summary>
	public static class GammaDistribution
	{
		/// <summary> 
		/// 	Normalizes the random number in gamma distribution.
		/// </summary>
		/// <param name="_rand"> 
		/// 	Reference to instance of MersenneTwister.
		/// </param>
		/// <param name="ia"> 
		/// 	Integer order of the distribution, at least 1.
		/// </param>
		public static float Normalize(ref MersenneTwister _rand, int ia)
		{
			if(ia < 1) throw new ArgumentException("Error in Gamma Distribution. Argument ia should be an integer > 1");

			int j;
			float am, e, s, v1, v2, x, y;
			
			// For small orders, the sum of ia unit exponentials is the minus log of a product of
			// ia uniforms. With ia = 2 and draws 0.5 and 0.5, the product is 0.25 and x is about
			// 1.386.
			if (ia < 6) 
			{
				x = 1;
				for (j = 1; j <= ia; j++) x *= _rand.NextSingle(true);
				x = (float)(-Math.Log(x));
			} 
			else 
			{
				do 
				{
					do 
					{
						// Rejection sampling: a point inside the unit half-disc makes v2 / v1 the
						// tangent of a uniform angle.
						do {
							v1 = _rand.NextSingle(true);
							v2 = 2 * _rand.NextSingle(true) - 1.0f;
						} while (v1 * v1 + v2 * v2 > 1.0);

						y = v2 / v1;
						// With ia = 6, am = 5 and s = sqrt(11), about 3.317.
						am = ia - 1;
						s = (float)Math.Sqrt(2.0 * am + 1.0);
						x = s * y + am;
					} while (x <= 0.0);

					// Acceptance ratio of the gamma density against the comparison curve. Rejected
					// draws start over.
					e = (float)((1.0f + y * y) * Math.Exp(am * Math.Log(x / am) - s * y));
				} while (_rand.NextSingle(true) > e);
			}

			return x;
		}
	}// end of class GammaDistribution
}// end of namespace URandom
