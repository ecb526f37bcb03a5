/*
 * Stands in for a print alignment dialog when there is nothing to align: its adjustment task is
 * already canceled, and resuming does nothing.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.TaxManager.PrintAlignment
{
	public class NullPrintAlignmentPresenter : IPrintAlignmentPresenter
	{
		public Task MakeAdjustmentsAsync(CancellationToken? cancellationToken)
		{
			var source = new TaskCompletionSource<int>();
			source.SetCanceled();
			return source.Task;
		}

		public void Resume()
		{
		}
	}
}
