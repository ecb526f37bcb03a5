using System;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation.Layout
{
	/// <summary>
	/// The records of an expandable section bound to an array, with the record that is active and
	/// the order in which records are shown.
	/// </summary>
	public interface ISheetSectionCursor : IIdentifiable<string>
	{
		int RecordCount { get; }

		bool CanAddRecords { get; }

		bool CanDeleteRecords { get; }

		bool DeleteRecord(int recordNum);

		bool AddRecord();

		bool SetSortOrder(IList<int> recordNumbers);

		void BindPrimaryArray(ICalcModelAdaptor resolver, IUniformId id);

		IObservable<ISheetSectionCursor> RecordCountUpdated { get; }

		IObservable<ISheetSectionCursor> ActiveRecordUpdated { get; }

		int ActiveSectionPos { get; set; }

		int SectionPosToRecord(int sectionPos);
	}
}
