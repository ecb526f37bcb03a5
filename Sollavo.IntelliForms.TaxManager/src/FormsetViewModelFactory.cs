/*
 * Builds a view model around a new, empty formset for one tax year. CreateFormsetViewModel fetches
 * that year's form master repository and creates formset data and a formset under a fresh GUID. It
 * then wraps them in an IfFormsetViewModel together with the injected property resolver and the
 * default form-key comparer.
 */
using System;
using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Standard;
using Sollavo.Runtime.UI.ViewModel;
using System.ComponentModel.Composition;
using Prism.Events;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.UI.Forms;
using Sollavo.IntelliForms.Forms;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.TaxManager
{
	[Export(typeof(IIfFormsetViewModelFactory))]
	public class FormsetViewModelFactory : IIfFormsetViewModelFactory
	{
		private readonly IMultiYearFormMasterRepository _formMasterRepository;
		private readonly IEqualityComparer<FormKey> _formKeyComparer;
		private readonly IFormPropertyResolver<TaxFormDescriptor> _formPropertyResolver;
		private readonly IMultiYearFormsetFactory _formsetFactory;
		private readonly IEventAggregator _eventAggregator;

		[ImportingConstructor]
		public FormsetViewModelFactory(IMultiYearFormMasterRepository formMasterRepository,
			IFormPropertyResolver<TaxFormDescriptor> formPropertyResolver, IMultiYearFormsetFactory formsetFactory, IEventAggregator eventAggregator)
		{
			_formMasterRepository = formMasterRepository;
			// The comparer is fixed rather than injected. The same instance is passed to both the
			// formset data and the view model, so both match form keys the same way.
			_formKeyComparer = DefaultFormKeyComparer.Instance;
			_formPropertyResolver = formPropertyResolver;
			_formsetFactory = formsetFactory;
			_eventAggregator = eventAggregator;
		}

		public IIfFormsetViewModel CreateFormsetViewModel(int year)
		{
			// Each call resolves the repository for the requested year, so one factory serves
			// every year.
			var repo = _formMasterRepository.GetRepository(year);

			
			// A new GUID per call gives each formset a distinct id. Its string form is also what
			// FormsetData receives.
			var formsetId = Guid.NewGuid();
			var formsetData = new FormsetData(formsetId.ToString(), _formKeyComparer);
			var formset = _formsetFactory.Create(year, formsetId, formsetData);
			var formsetViewModel = new IfFormsetViewModel(formset, repo, _formPropertyResolver, _formKeyComparer);

			// These two properties are set after construction and before the view model reaches
			// the caller. View models made here ignore external jump-to requests.
			formsetViewModel.IgnoreExternalJumpTo = true;
			formsetViewModel.EventAggregator = _eventAggregator;
			return formsetViewModel;
		}
	}
}
