/*
 * Runs as a client-opened processor. It yields to the WPF dispatcher once and then returns an
 * empty disposable, so there is nothing to release later.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;

namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions.Processors
{
	[Export(typeof(IClientOpenedProcessor))]
	class InitPluginsWhenClientOpened : IClientOpenedProcessor
	{
		public async Task<IDisposable> ProcessAsync(IIfFormsetViewModel formsetViewModel)
		{
			// Awaiting Dispatcher.Yield lets queued dispatcher work run before the processor
			// completes.
			await Dispatcher.Yield();
			return Disposable.Empty;
		}
	}
}
