/*
 * Collapses patch ids into contiguous version ranges for each form name, year and period, and
 * answers whether a pair of masters falls inside one range. CreateSpans sorts the ids and folds
 * overlapping or touching ranges into spans. MergeSpans does the same across existing spans and
 * new ids. MasterIds lists every version a span covers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Structure.Forms.Masters;


namespace Sollavo.Runtime.Structure.Forms.Patch
{
	public class PatchSpan
	{
		public string FormName { get; private set; }
		public int Year { get; private set; }
		public int Period { get; private set; }
		public int FromVersion { get; private set; }
		public int ToVersion { get; private set; }

		public IEnumerable<FormMasterId> MasterIds
		{
			get
			{
				for (int i = FromVersion; i <= ToVersion; ++i)
				{
					yield return FormMasterId.Create(Year, FormName, Period, i);
				}
			}
		}

		private PatchSpan(string formName, int year, int period, int fromVersion, int toVersion)
		{
			FormName = formName;
			Year = year;
			Period = period;
			FromVersion = fromVersion;
			ToVersion = toVersion;
		}

		/// <summary>
		/// A master whose Version or Period is null never matches, since comparing a null int? with
		/// an int gives false.
		/// </summary>
		public bool CanPatch(FormMasterId fromMaster, FormMasterId toMaster)
		{
			if (MatchesFootprint(fromMaster)
				&& MatchesFootprint(toMaster)
				&& fromMaster.Version.HasValue
				&& toMaster.Version.HasValue)
			{
				return CanPatch(fromMaster.Version.Value, toMaster.Version.Value);
			}
			return false;
		}

		/// <summary>
		/// Span 2 to 7 accepts 3 and 6, but rejects 1 and 6 or 3 and 8.
		/// </summary>
		public bool CanPatch(int fromVersion, int toVersion)
		{
			if (fromVersion >= FromVersion)
			{
				return toVersion <= ToVersion;
			}
			return false;
		}

		private bool MatchesFootprint(FormMasterId formId)
		{
			return formId.Name == FormName
				&& formId.Year == Year
				&& formId.Period == Period;
		}

		private bool MatchesFootprint(PatchSpan other)
		{
			return other.FormName == FormName
				&& other.Year == Year
				&& other.Period == Period;
		}

		private bool MatchesFootprint(PatchMasterId patchId)
		{
			return patchId.Name == FormName
				&& patchId.Year == Year
				&& patchId.Period == Period;
		}

		/// <summary>
		/// Uses the same touching-or-overlapping rule as CreateSpans. The first span of each run
		/// goes into the result as is, and its ToVersion is raised in place, so a span passed in
		/// can be changed.
		/// </summary>
		public static IEnumerable<PatchSpan> MergeSpans(IEnumerable<PatchSpan> spans, params PatchMasterId[] patchIds)
		{
			var ids = CreateSpans(patchIds);
			var sortedSpans = spans.Concat(ids).WhereNotNull()
				.OrderBy(x => x.FormName).ThenBy(x => x.Year).ThenBy(x => x.Period)
				.ThenBy(x => x.FromVersion).ThenByDescending(x => x.ToVersion);
			var result = new List<PatchSpan>();
			PatchSpan current = null;
			foreach (var span in sortedSpans)
			{
				if (current == null || !span.MatchesFootprint(current) || span.FromVersion > current.ToVersion)
				{
					result.Add(span);
					current = span;
				}
				else
				{
					if (span.ToVersion > current.ToVersion)
					{
						current.ToVersion = span.ToVersion;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// As an iterator, nothing runs until the result is enumerated. Within one footprint a new
		/// span starts only when an id's FromVersion exceeds the current ToVersion: 1_3, 2_4 and
		/// 3_5 give one span from 1 to 5, while 1_3 and 4_5 give two spans.
		/// </summary>
		public static IEnumerable<PatchSpan> CreateSpans(IEnumerable<PatchMasterId> patchIds)
		{
			if (patchIds.IsNullOrEmpty())
			{
				yield break;
			}
			var sortedIds = patchIds.WhereNotNull()
				.OrderBy(x => x.Name).ThenBy(x => x.Year).ThenBy(x => x.Period)
				.ThenBy(x => x.FromVersion).ThenByDescending(x => x.ToVersion);
			PatchSpan currentSpan = null;
			foreach (var id in sortedIds)
			{
				if (currentSpan == null || !currentSpan.MatchesFootprint(id) || id.FromVersion > currentSpan.ToVersion)
				{
					if (currentSpan != null)
					{
						yield return currentSpan;
					}
					currentSpan = new PatchSpan(id.Name, id.Year, id.Period, id.FromVersion, id.ToVersion);
				}
				if (id.ToVersion > currentSpan.ToVersion)
				{
					currentSpan.ToVersion = id.ToVersion;
				}
			}
			if (currentSpan != null)
			{
				yield return currentSpan;
			}
		}
	}
}
