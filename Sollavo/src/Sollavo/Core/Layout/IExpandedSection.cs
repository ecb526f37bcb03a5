using System;

namespace Sollavo.Core.Layout
{
	/// <summary>
	/// A section of a sheet that repeats its rows once per record, as laid out on the view.
	/// </summary>
	public interface IExpandedSection
	{
		string Name { get; }

		/// <summary>
		/// The number of records the section holds.
		/// </summary>
		int NumRecords { get; }

		/// <summary>
		/// The number of records shown.
		/// </summary>
		int VisibleRecords { get; }

		/// <summary>
		/// The view position where the section starts.
		/// </summary>
		int StartSectionPos { get; set; }

		int ActiveSectionPos { get; }

		string ActiveRecordName { get; }

		/// <summary>
		/// Orders the records by the section's sort rule.
		/// </summary>
		void Sort();

		IObservable<IExpandedSection> Updated { get; }
	}
}
