using System;

namespace URandom
{	
	/// <summary> 
	/// 	Contains a methods to generate random numbers of exponential distribution. 
	/// </summary>
	public static class ExponentialDistribution
	{
		/// <summary> 
		/// 	Normalizes the random number in exponential distribution.
		/// </summary>
		/// <param name="randx"> 
		/// 	 Random number on (0, 1] interval. 
		/// </param>
		/// <param name="lambda"> 
		/// 	The lambda parameter.
		/// </param>
		/// <returns> 
		/// 	Returns normalized random number in (0, +infinity) interval.
		/// </returns>
		public static float Normalize(float randx, float lambda)
		{
			// Inverse of the exponential CDF, x = -ln(1 - u) / lambda. For example, u = 0.5 and
			// lambda = 2 give about 0.347.
			return Convert.ToSingle(Math.Log(1.0f - randx) / (-lambda));
		}
	}// end of class ExponentialDistribution
}// end of namespace URandom
