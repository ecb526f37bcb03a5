/*
 * Keeps each open form's sheet views refreshed whenever the sheet holding its HiddenSheets cell
 * changes. ProcessAsync subscribes to the formset's opened and closed form streams. On open, it
 * watches that sheet and stores the watch's disposables under the form key. On close, it disposes
 * and removes that entry. The returned disposable ends both stream subscriptions and disposes any
 * watches still stored.
 */
using System;
using System.Reactive.Disposables;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.Forms.Processors;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Active;

namespace Sollavo.IntelliForms.TaxManager
{
	[Export(typeof(IClientOpenedProcessor))]
	public class DispatcherHiddenSheetWatcher : IClientOpenedProcessor
	{
		public Task<IDisposable> ProcessAsync(IIfFormsetViewModel formsetViewModel)
		{
			// Shared by both local functions and keyed by FormKey, so a close event can find the
			// watch created for that form.
			var subscriptions = new Dictionary<FormKey, IDisposable>();

			void subscribeToHsCell(IIfFormViewModel formViewModel)
			{
				var hsCellBase = formViewModel.Form.GetCellByName("HiddenSheets");
				// Forms without a HiddenSheets cell get no entry, so closing them later finds
				// nothing to dispose.
				if (hsCellBase == null) return;

				var ds = new CompositeDisposable();
				ICellObservable<ICell> obs = formViewModel.ViewManager.CreateCellObservable(hsCellBase.Sheet);
				// Disposing the composite stops the watch as well as dropping the refresh
				// subscription.
				ds.Add(Disposable.Create(obs.StopWatchingAll));
				ds.Add(obs.Subscribe(c => formViewModel.RefreshSheetViews()));
				obs.StartWatching(hsCellBase.Sheet.Yield());

				subscriptions[formViewModel.FormKey] = ds;
			}

			void unsubscribeFromHsCell(FormKey key)
			{
				if(subscriptions.TryGetValue(key, out IDisposable d) == false) return;
				d.Dispose();
				subscriptions.Remove(key);
			}

			var result = new CompositeDisposable(
				formsetViewModel.FormViewOpened.Subscribe(subscribeToHsCell),
				formsetViewModel.FormViewClosed.Subscribe(unsubscribeFromHsCell),
				Disposable.Create(() => subscriptions.Values.ForEach(v => v.Dispose()))
			);

			return Task.FromResult<IDisposable>(result);
		}
	}
}
