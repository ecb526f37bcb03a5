/*
 * Stores a length as one int count of 1/7200-inch units and converts to and from twips, points,
 * WPF units, inches and any dpi, truncating toward zero whenever a result is cast to int. Every
 * operator, comparison, equality check and hash works on that raw int. int.MinValue is reserved as
 * the Invalid marker, which keeps it outside the range -int.MaxValue..int.MaxValue and makes it
 * sort below every valid value. Rounding division, quotient with remainder, Min and Max helpers
 * and a Sum extension complete the arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Sollavo.Core.Layout
{
	/// <summary>
	///   A Dimension represents a distance (height, width, etc.) along one axis.
	/// </summary>
	/// <remarks>
	///   FullPrecision is measured in units where 7200 full precision units represent 1 inch and 100 full precision units represent 1 point.  If you
	///   need other units, there are convenience methods available for getting values in other measurement systems.  If you need a value in a
	///   different form of base 10 precision, you can use one of these two methods:<para />
	///   <ul>
	///     <li>
	///       <see cref="FromSpecifiedDpi(int, int)" />
	///       <para />
	///     </li>
	///     <li>
	///       <see cref="AtSpecifiedDpi(int)" />
	///     </li>
	///   </ul>
	/// </remarks>
	[PublicAPI, DataContract, DebuggerDisplay("{Inches} inches")]
	[SollavoImmutable]
	public struct Dimension : IEquatable<Dimension>, IComparable<Dimension>
	{
		#region Constructors

		/// <summary>
		/// At 7200 per inch there are 100 units per point, 5 per twip and 75 per 96-dpi WPF unit,
		/// so those scales convert exactly.
		/// </summary>
		private const int UnitsPerInch = 7200;
		public const  int WpfPointsPerInch = 96;
		public static readonly Dimension Zero;
		/// <summary>
		/// Invalid is int.MinValue and MinValue is -int.MaxValue, so negating MinValue gives
		/// MaxValue without overflow and Invalid stays outside the usable range.
		/// </summary>
		public static readonly Dimension Invalid;
		public static readonly Dimension MaxValue;
		public static readonly Dimension MinValue;

		/// <summary>
		/// Serialized under the name Value, so renaming the field does not change the data
		/// contract.
		/// </summary>
		[DataMember(Name = "Value", Order = 1)]
		private readonly int _dimension;

		static Dimension()
		{
			Zero     = FromFullPrecision(0);
			Invalid  = FromFullPrecision(int.MinValue);
			MinValue = FromFullPrecision(-int.MaxValue);
			MaxValue = FromFullPrecision(int.MaxValue);
		}

		private Dimension(int fullPrecisionValue)
		{
			_dimension = fullPrecisionValue;
		}
		#endregion

		#region Properties

		public static int FullDimensionDpi => UnitsPerInch;
		/// <summary>
		/// Invalid is excluded, so the reserved marker is not reported as negative even though its
		/// raw value is below zero.
		/// </summary>
		public         bool IsNegative     => _dimension < 0 && _dimension != int.MinValue;
		public bool Valid
		{
			get
			{
				return _dimension != int.MinValue;
			}
		}

		public bool NotValid
		{
			get
			{
				return _dimension == int.MinValue;
			}
		}

		/// <summary>
		/// Multiplies before dividing so only one truncation happens; e.g. 7200 units give 1440
		/// twips, and 3599 units give 719 twips (719.8 truncated) and 35 points.
		/// </summary>
		public int Twips  => (_dimension * 1440) / UnitsPerInch;
		public int Points => (_dimension * 72) / UnitsPerInch;

		public double WpfUnits =>
				(_dimension * (double) WpfPointsPerInch) / UnitsPerInch;

		public double Inches => _dimension / (double) UnitsPerInch;

		public int FullPrecision => _dimension;
		#endregion

		public int CompareTo(Dimension other) { return FullPrecision.CompareTo(other.FullPrecision); }
		public bool Equals(Dimension other)                  { return other.FullPrecision == FullPrecision; }

		/// <summary>
		/// Calls to this method compile away unless the DEBUG_DIMENSIONS symbol is defined, and
		/// even then it breaks only when a debugger is attached.
		/// </summary>
		[Conditional("DEBUG_DIMENSIONS")]
		public static void DebugBreakIfNegative(Dimension dim)
		{
			if(dim.IsNegative && Debugger.IsAttached) {
				Debugger.Break();
			}
		}
		/// <summary>
		/// Each From method scales to 7200 units per inch and casts to int, truncating toward zero;
		/// e.g. FromPoints(1.5) gives 150 and FromTwips(-7) gives -35.
		/// </summary>
		public static Dimension FromTwips(double twipsDimension) { return new Dimension((int)((twipsDimension * UnitsPerInch) / 1440)); }
		public static Dimension FromPoints(double points)        { return new Dimension((int) ((points  * UnitsPerInch) / 72)); }

		public static Dimension FromWpf(double logicalUnits)
		{
			return new Dimension((int) ((logicalUnits * UnitsPerInch) / WpfPointsPerInch));
		}

		public static Dimension FromInches(double inches) { return new Dimension((int) (inches * UnitsPerInch)); }

		public static Dimension FromSpecifiedDpi(int value, int dpi)
		{
			// The assertion requires dpi to divide 7200 evenly so that multiplying then dividing
			// is exact, e.g. value 150 at 300 dpi gives 3600; dpi 0 throws DivideByZeroException.
			Debug.Assert(UnitsPerInch % dpi == 0);
			return new Dimension(value * UnitsPerInch / dpi);
		}
		public static Dimension FromSpecifiedDpi(double value, int dpi) { return new Dimension((int) ((value * UnitsPerInch) / dpi)); }

		public static Dimension FromFullPrecision(int fullPrecisionDimension) { return new Dimension(fullPrecisionDimension); }

		public double AtSpecifiedDpi(int dpi) { return _dimension * (double) dpi / UnitsPerInch; }

		public static bool operator == (Dimension d1, Dimension d2) { return d1.FullPrecision == d2.FullPrecision; }
		public static bool operator != (Dimension d1, Dimension d2) { return d1.FullPrecision != d2.FullPrecision; }
		public static bool operator >  (Dimension d1, Dimension d2) { return d1.FullPrecision >  d2.FullPrecision; }
		public static bool operator <  (Dimension d1, Dimension d2) { return d1.FullPrecision <  d2.FullPrecision; }
		public static bool operator <= (Dimension d1, Dimension d2) { return d1.FullPrecision <= d2.FullPrecision; }
		public static bool operator >= (Dimension d1, Dimension d2) { return d1.FullPrecision >= d2.FullPrecision; }

		/// <summary>
		///   Performs a rounding divide by an integer denominator.  Also please see <see cref="IntegerDivideBy(Sollavo.Core.Layout.Dimension)" />.
		/// </summary>
		public Dimension IntegerDivideBy(int denominator) { return FromFullPrecision((FullPrecision + (denominator / 2)) / denominator); }

		/// <summary>
		///   Performs a rounding divide,<para /> Equivalnet to the expression (numerator + denominator/2) / denominator<para />
		/// </summary>
		public int IntegerDivideBy(Dimension denominator)
		{
			// Rounds half up for positive values: 7 units divided by 2 units gives (7 + 1) / 2 =
			// 4, where the Dimension / Dimension operator gives 3.5.
			int fraction = denominator.FullPrecision;
			if(fraction == 0) {
				// I don't know what the caller wants, so here is an arbitrary value
				return 0;
			}

			int numerator = this.FullPrecision;
			int halfFraction = fraction / 2;
			return (numerator + halfFraction) / fraction;
		}
		/// <summary>
		///   Performs division with modulus calculation
		/// </summary>
		public int DivideWithRemainder(Dimension denominator, out Dimension remainder)
		{
			// Uses C# integer / and %, so the quotient truncates toward zero and the remainder
			// takes this value's sign; e.g. -7 by 2 gives -3 remainder -1, and a zero denominator
			// throws DivideByZeroException.
			int fraction         = denominator.FullPrecision;
			int quotientInWhole  = FullPrecision / fraction;
			int rawRemainder     = FullPrecision % fraction;
			remainder = Dimension.FromFullPrecision(rawRemainder);
			return quotientInWhole;
		}

		public override bool Equals(object obj)
		{
			if(obj == null) {
				return false;
			}

			// The exact type check means a boxed value of any other type is never equal, even one
			// holding the same number.
			if(obj.GetType() != typeof(Dimension)) {
				return false;
			}

			return Equals((Dimension) obj);
		}
		public override int GetHashCode() { return    _dimension; }
		public override string ToString() { return FullPrecision.ToString(); }

		public static Dimension Parse(string from) { return Dimension.FromFullPrecision(int.Parse(from)); }
		public static bool TryParse(string from, out Dimension dimension)
		{
			int value;
			// On failure int.TryParse leaves value at 0, so the out Dimension is Zero while the
			// method returns false.
			bool couldParse = int.TryParse(from, out value);
			dimension = Dimension.FromFullPrecision(value);
			return couldParse;
		}

		public static Dimension operator - (Dimension d)           { return FromFullPrecision(-d.FullPrecision); }
		public static Dimension operator + (Dimension d1, Dimension d2)          { return FromFullPrecision(d1.FullPrecision + d2.FullPrecision); }
		public static Dimension operator - (Dimension d1, Dimension d2)          { return FromFullPrecision(d1.FullPrecision - d2.FullPrecision); }
		public static Dimension operator * (Dimension d, int      multiplier)    { return FromFullPrecision(d.FullPrecision * multiplier); }
		public static Dimension operator * (int       multiplier, Dimension d) { return FromFullPrecision(d.FullPrecision * multiplier); }
		/// <summary>
		/// The double overloads and int division compute in floating point and cast back,
		/// truncating toward zero: 100 units * 1.5 gives 150, and 101 units / 2 gives 50.
		/// </summary>
		public static Dimension operator * (Dimension d, double   multiplier)    { return FromFullPrecision((int) (d.FullPrecision * multiplier)); }
		public static Dimension operator * (double    multiplier, Dimension d) { return FromFullPrecision((int) (d.FullPrecision * multiplier)); }
		public static Dimension operator / (Dimension numerator, int denominator)     { return FromFullPrecision((int) ((double) numerator.FullPrecision / (double) denominator)); }
		public static Dimension operator / (Dimension numerator, double denominator) { return FromFullPrecision((int) (numerator.FullPrecision / denominator)); }

		/// <summary>
		/// Returns a ratio, not a Dimension; a zero denominator gives infinity or NaN instead of
		/// throwing, while IntegerDivideBy returns 0.
		/// </summary>
		public static double operator / (Dimension numerator, Dimension denominator) { return (double) numerator.FullPrecision / (double) denominator.FullPrecision; }

		/// <summary>
		/// On a tie, Min and Max return the second argument; the instance versions return other.
		/// </summary>
		public static Dimension Min(Dimension a, Dimension b) { return a.FullPrecision >= b.FullPrecision ? b : a; }

		public static Dimension Min(Dimension a, Dimension b, Dimension c)
		{
			// Picks the smallest value with ties going to the later argument, e.g. (5, 3, 3)
			// returns c.
			if(a.FullPrecision >= b.FullPrecision) {
				if(b.FullPrecision >= c.FullPrecision) {
					return c;
				}

				return b;
			}

			if(a.FullPrecision >= c.FullPrecision) {
				return c;
			}

			return a;
		}

		public static Dimension Max(Dimension a, Dimension b) { return a.FullPrecision <= b.FullPrecision ? b : a; }

		public static Dimension Max(Dimension a, Dimension b, Dimension c)
		{
			if(a.FullPrecision <= b.FullPrecision) {
				if(b.FullPrecision <= c.FullPrecision) {
					return c;
				}

				return b;
			}

			if(a.FullPrecision <= c.FullPrecision) {
				return c;
			}

			return a;
		}

		[Pure]
		public Dimension Max(Dimension other) { return FullPrecision <= other.FullPrecision ? other : this; }

		[Pure]
		public Dimension Min(Dimension other) { return FullPrecision >= other.FullPrecision ? other : this; }
	}

	public static class DimensionExensions
	{
		/// <summary>
		/// Starts from Zero, so an empty sequence sums to Zero.
		/// </summary>
		public static Dimension Sum(this IEnumerable<Dimension> source) { return source.Aggregate(Dimension.Zero, (agg, next) => agg + next); }
	}
}
