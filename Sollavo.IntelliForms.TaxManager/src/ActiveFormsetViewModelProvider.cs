using System;
using System.ComponentModel.Composition;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.TaxManager.UI;

namespace Sollavo.IntelliForms.TaxManager
{
    /// <summary>
    /// <see cref="IActiveFormsetViewModelProvider"/> that listens for changes to active tab of workbook control (<see cref="ITopLevelRegionManager.SelectedManager"/>).
    /// </summary>
    [Export(typeof(IActiveFormsetViewModelProvider))]
    internal class ActiveFormsetViewModelProvider : IActiveFormsetViewModelProvider
    {
        private readonly ITopLevelRegionManager _topLevelRegionManager;

        private readonly ISubject<IIfFormsetViewModel> _activeFormset;

        /// <summary>
        /// Gets the active formset view model.
        /// </summary>
        public IObservable<IIfFormsetViewModel> ActiveFormset => _activeFormset;

        /// <summary>
        /// Focuses the currently active sheet <see cref="ISheetViewModel"/>
        /// </summary>
        public void FocusActiveSheet()
        {
            // Does nothing when the selected tab is not a tax form view.
            if (_topLevelRegionManager.SelectedManager is TaxManagerView view)
            {
                view.SheetControl.FocusSheet();
            }
        }

        /// <summary>
        /// Creates a new instance of <see cref="ActiveFormsetViewModelProvider"/>
        /// </summary>
        /// <param name="topLevelRegionManager"></param>
        [ImportingConstructor]
        public ActiveFormsetViewModelProvider(ITopLevelRegionManager topLevelRegionManager)
        {
            _topLevelRegionManager = topLevelRegionManager;
            // A BehaviorSubject replays the latest formset to each new subscriber, so late
            // subscribers get the current one without waiting for a tab change.
            _activeFormset = new BehaviorSubject<IIfFormsetViewModel>(GetFormsetViewModel(topLevelRegionManager.SelectedManager));
            // Every tab change pushes a value, including null when the new tab is not a
            // TaxManagerView, so subscribers must handle null.
            topLevelRegionManager.SelectedManagerChanged.Subscribe(manager => _activeFormset.OnNext(GetFormsetViewModel(manager)));
        }

        /// <summary>
        /// Yields null for a null manager or for any manager that is not a TaxManagerView.
        /// </summary>
        private static IIfFormsetViewModel GetFormsetViewModel(ITopLevelManager manager)
            => (manager as TaxManagerView)?.ViewModel.FormsetViewModel;
    }
}
