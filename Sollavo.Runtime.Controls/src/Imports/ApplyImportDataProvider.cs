/*
 * Takes import data together with an append-or-replace choice and a map from column index to
 * import column, then applies that data as a Task that reports progress and accepts a cancellation
 * token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Sollavo.Runtime.Controls.Imports
{
	public enum ApplyArrayDataOperation
	{
		Append,
		Replace
	}

	public interface IApplyImportDataProvider
	{
		void SetImportData(ApplyArrayDataOperation operation, ImportData importData, IDictionary<int, ImportColumn> columnIndexesToNames);
		
		Task Apply(IProgress<ImportDataEventArgs> progress, CancellationToken cancellationToken);

		int RoundDigits { get; }
	}
}
