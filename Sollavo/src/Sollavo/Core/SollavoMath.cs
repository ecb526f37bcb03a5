using System;

namespace Sollavo.Core
{
	/// <summary>
	/// Numeric helpers shared by the value and calculation code.
	/// </summary>
	public static class SollavoMath
	{
		/// <summary>
		/// The band around zero inside which a double counts as zero; the same size as the
		/// calculation engine's fudge factor for comparisons with zero.
		/// </summary>
		public const double ZeroTolerance = 2.5E-16;

		public static bool ApproximatelyZero(double value)
		{
			return Math.Abs(value) <= ZeroTolerance;
		}
	}
}
