/*
 * Base for cancellable work: Reset clears the Cancel flag, progress reports skip a null reporter,
 * and Subscribe makes a token's cancellation set Cancel here and on a child process.
 */
using System;
using System.Threading;

namespace Sollavo.Core
{
	public class CancellableProgress : ICancellable
	{
		public virtual bool Cancel { get; set; }

		protected virtual void Reset()
		{
			Cancel = false;
		}

		protected virtual void ReportProgress<TEventArgs>(IProgress<TEventArgs> progress, TEventArgs e)
		{
			if (progress == null)
				return;

			progress.Report(e);
		}

		protected virtual CancellationTokenRegistration? Subscribe(ICancellable process, CancellationToken cancellationToken)
		{
			// CancellationToken.None can never fire, so nothing is registered and null is
			// returned.
			return cancellationToken == CancellationToken.None
				? null
				: (CancellationTokenRegistration?)cancellationToken.Register(() => CancelProcess(process));
		}

		protected virtual void CancelProcess(ICancellable process)
		{
			Cancel = true;

			if (process != null)
				process.Cancel = Cancel;
		}
	}
}
