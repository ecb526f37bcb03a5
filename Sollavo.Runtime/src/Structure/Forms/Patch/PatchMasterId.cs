/*
 * Identifies one patch by form name, year, period and the version range it carries a master
 * across, and converts to and from the text form Name.Year.Period.From_To. Parse and ToString
 * mirror each other, and equality, hashing and ordering all use the same five fields.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core;

namespace Sollavo.Runtime.Structure.Forms.Patch
{
	public class PatchMasterId : IComparable<PatchMasterId>, IEquatable<PatchMasterId>
	{
		public int Year { get; set; }
		public string Name { get; set; }
		public int Period { get; set; }
		public int FromVersion { get; set; }
		public int ToVersion { get; set; }

		public static PatchMasterId Create(int year, string name, int period, int fromVersion, int toVersion)
		{
			return new PatchMasterId()
			{
				Year = year,
				Name = name,
				Period = period,
				FromVersion = fromVersion,
				ToVersion = toVersion
			};
		}

		/// <summary>
		/// Returns null instead of throwing on any malformed part. The name is the first of exactly
		/// four dot-separated parts, so a name containing a dot fails. 'Form.2020.1.3_5' gives name
		/// Form, year 2020, period 1 and versions 3 to 5.
		/// </summary>
		public static PatchMasterId Parse(string s)
		{
			var split = s.Split('.');
			if (split.Length != 4)
			{
				return null;
			}
			var name = split[0];
			if (!Int32.TryParse(split[1], out var year))
			{
				return null;
			}
			if (!Int32.TryParse(split[2], out var period))
			{
				return null;
			}
			var versionRange = split[3].Split('_');
			if (versionRange.Length != 2)
			{
				return null;
			}
			if (!Int32.TryParse(versionRange[0], out var fromVersion))
			{
				return null;
			}
			if (!Int32.TryParse(versionRange[1], out var toVersion))
			{
				return null;
			}
			return Create(year, name, period, fromVersion, toVersion);
		}

		public static bool TryParse(string s, out PatchMasterId id)
		{
			id = Parse(s);
			return id != null;
		}

		public override string ToString()
		{
			return "{0}.{1}.{2}.{3}_{4}".FormatWith(Name, Year, Period, FromVersion, ToVersion);
		}

		/// <summary>
		/// Orders by year, then period, name, FromVersion and ToVersion, which differs from the
		/// field order of the text form.
		/// </summary>
		public int CompareTo(PatchMasterId other)
		{
			var comparer = Comparer<int>.Default;

			var result = comparer.Compare(Year, other.Year);
			if (result != 0)
				return result;

			result = comparer.Compare(Period, other.Period);
			if (result != 0)
				return result;

			result = Comparer<string>.Default.Compare(Name, other.Name);
			if (result != 0)
				return result;

			result = comparer.Compare(FromVersion, other.FromVersion);
			if (result != 0)
				return result;

			result = comparer.Compare(ToVersion, other.ToVersion);

			return result;
		}

		/// <summary>
		/// Names compare case-sensitively, matching GetHashCode, which mixes the same five fields.
		/// </summary>
		public bool Equals(PatchMasterId other)
		{
			if (other == null)
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			return other.Year == Year &&
				other.Period == Period &&
				other.Name.Equals(Name) &&
				other.FromVersion == FromVersion &&
				other.ToVersion == ToVersion;
		}

		public override int GetHashCode()
		{
			return (((Year.GetHashCode() * 397 ^ Period.GetHashCode()) * 397 ^ Name.GetHashCode()) * 397 ^ ToVersion.GetHashCode()) * 397 ^ FromVersion.GetHashCode();
		}
	}
}
