/*
 * Builds a TaxManagerView for one tax year. CreateView gets that year's formset view model from
 * the lazily imported factory, resolves TaxManagerViewModel from Unity with it, the year, and the
 * MEF-imported savers and listeners as constructor overrides, then hands the forced detail sheet
 * resolvers to the new view.
 */
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.TaxManager.Processors;
using Sollavo.IntelliForms.TaxManager.UI;
using Sollavo.Runtime.Controls.Datagrid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Unity;
using Unity.Resolution;

namespace Sollavo.IntelliForms.TaxManager
{
    [Export(typeof(ITaxManagerViewFactory))]
    internal class TaxManagerViewFactory : ITaxManagerViewFactory
    {
        private readonly IUnityContainer _container;
        private readonly Lazy<IIfFormsetViewModelFactory> _formsetViewModelFactory;
        private readonly IEnumerable<Lazy<IDetailSheetResolver>> _detailSheetResolvers;

        [ImportMany("TaxManager", typeof(IPlugin))]
        public ObservableCollection<IPlugin> Plugins { get; set; }

        /// <summary>
        /// MEF sets property imports after construction, so these collections are read in
        /// CreateView rather than in the constructor.
        /// </summary>
        [ImportMany(typeof(IFormsSavingProcessor))]
        public IEnumerable<IFormsSavingProcessor> FormsSavingProcessors { get; set; }

        [ImportMany(typeof(IClientSavedListener))]
        public IEnumerable<IClientSavedListener> ClientSavedListeners { get; set; }

        [ImportingConstructor]
        public TaxManagerViewFactory(
            IUnityContainer container,
            Lazy<IIfFormsetViewModelFactory> formsetViewModelFactory,
            [ImportMany(typeof(IDetailSheetResolver))]
            IEnumerable<Lazy<IDetailSheetResolver>> detailSheetResolvers)
        {
            _container = container;
            _formsetViewModelFactory = formsetViewModelFactory;
            _detailSheetResolvers = detailSheetResolvers;
        }

        public TaxManagerView CreateView(int year)
        {
            // Reading Value creates the factory on the first CreateView call; later calls reuse
            // it.
            var formsetViewModel = _formsetViewModelFactory.Value.CreateFormsetViewModel(year);
            
            // Unity matches each override by parameter name, so these strings must match
            // TaxManagerViewModel's constructor parameter names.
            var viewModel = _container.Resolve<TaxManagerViewModel>(
                new ParameterOverride("year", year),
                new ParameterOverride("formsetViewModel", formsetViewModel),
                new ParameterOverride("formsSavingProcessors", FormsSavingProcessors),
                new ParameterOverride("clientSavedListeners", ClientSavedListeners));

            // Forcing each Lazy creates the resolvers on first use, and later calls get the
            // instances those Lazy objects already hold.
            var detailSheetResolvers = _detailSheetResolvers
                .Select(r => r.Value)
                .ToArray();

            return new TaxManagerView(viewModel, detailSheetResolvers);
        }
    }
}
