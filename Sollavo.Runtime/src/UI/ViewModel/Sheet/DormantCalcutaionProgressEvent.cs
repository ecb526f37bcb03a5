/*
 * Declares a Prism pub/sub event whose payload pairs a dormant calculation type with a disposable
 * progress handle.
 */
using System;
using Prism.Events;
using Sollavo.Runtime.Calculation;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	public class DormantCalculationProgressEvent : PubSubEvent<DormantCalculationProgressEventArgs>
	{
	}

	public class DormantCalculationProgressEventArgs
	{
		public DormantType DormantNodeType { get; set; }
		public IDisposable DisposableProgress { get; set; }
	}
}
