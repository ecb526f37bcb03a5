using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Prism.Events;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.Utils;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Metadata;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Application;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
	/// <summary>
	/// Formset view that hides internal forms and forms flagged IsHidden, and takes validation
	/// rules from the HIDDENWB form when the formset has one.
	/// </summary>
	public class IfFormsetViewModel : AppFormsetViewModel<IIfFormsetViewModel, IIfFormViewModel, IIfSheetViewModel>, IIfFormsetViewModel
	{
		readonly IFormPropertyResolver<TaxFormDescriptor> _formPropertyResolver;
		readonly IEnumerable<string> _internalForms; // List of names of forms that should not be processed or displayed
		IValidationRuleProvider _ruleProvider;
		readonly HashSet<string> _hiddenFormNameSet; // We do not want this in the derived types.
		bool _disposed;

		/// <summary>
		/// When no internal form names are passed, they come from FormUtils.GetInternalForms on the
		/// master repository.
		/// </summary>
		public IfFormsetViewModel(IFormset formset, IFormMasterRepository mastersRepository, IFormPropertyResolver<TaxFormDescriptor> formPropertyResolver,
			IEqualityComparer<FormKey> formKeyComparer, params string[] internalForms)
			: this(formset, mastersRepository, formPropertyResolver, internalForms.IsEmpty() ? FormUtils.GetInternalForms(mastersRepository) : internalForms.AsEnumerable(), formKeyComparer)
		{ }

		public IfFormsetViewModel(IFormset formset, IFormMasterRepository mastersRepository, IFormPropertyResolver<TaxFormDescriptor> formPropertyResolver,
			IEnumerable<string> internalForms, IEqualityComparer<FormKey> formKeyComparer)
			: base(formset, mastersRepository, formKeyComparer)
		{
			_formPropertyResolver = formPropertyResolver;
			// The list is made once here, so the name query is not run again by each later Any or
			// Contains check.
			var internalFormList = internalForms as IList<string> ?? internalForms.ToList();
			_internalForms = internalFormList;
			// Same names as _internalForms, kept as a set for the lookup in CreateFormView.
			_hiddenFormNameSet = new HashSet<string>(internalFormList);
			// Either observable may be null; attachment events are forwarded only when the formset
			// provides them.
			if (formset.AttachmentAdded != null)
				formset.AttachmentAdded.Subscribe(i => AttachmentAddedSubject.OnNext(i));
			if (formset.AttachmentRemoved != null)
				formset.AttachmentRemoved.Subscribe(i => AttachmentRemovedSubject.OnNext(i));
		}

		public IEventAggregator EventAggregator { get; set; }

		public virtual string Name
		{
			get { return Formset.Metadata.GetValueOrDefault("Name", "").AsString; }
			set
			{
				// The metadata write happens inside the scope from CreateNonModificationScope, and
				// the change notice is raised after that scope ends.
				using (Formset.Data.CreateNonModificationScope("Change name"))
					Formset.Metadata.SetValue("Name", value);
				OnPropertyChanged("Name");
			}
		}

		public override void AddForm(FormMasterId id)
		{
			Formset.AddForm(id);
		}

		public bool IncludeInternalForms { get; set; }


		public override IIfFormViewModel CreateFormView(IForm form, IFormViewManager<IIfFormViewModel> formViewManager)
		{
			return new IfFormViewModel(this, form, formViewManager, _formPropertyResolver, _hiddenFormNameSet.Contains(form.MasterName));
		}

		public override IFormViewManager<IIfFormViewModel> GetFormViewManager(FormKey formKey)
		{
			var form = Formset.GetForm(formKey);
			return new IfFormViewManager(form, formKey, GetPresentation(form), EventAggregator);
		}

		public override IValidationRuleProvider ValidationRuleProvider
		{
			get
			{
				// if we already extracted the rules, use existing set.
				if (_ruleProvider != null)
					return _ruleProvider;

				// if we haven't extracted rules, but this is an intelliforms package that has rules, extract the rules
				// from the IFHIDDENWB form and rebuild the validation engine.
				var form = Formset.GetForm("HIDDENWB");
				// The provider is cached only when HIDDENWB exists; otherwise the form lookup runs
				// again on every get.
				if (form != null)
				{
					return _ruleProvider = new IfHiddenWbValidationTableRuleProvider(form);
				}

				// otherwise, use the default rules provided by the runtime.
				return base.ValidationRuleProvider;
			}
		}


		/// <summary>
		/// With IncludeInternalForms set, every form is returned. Otherwise forms with IsHidden
		/// true, or whose master name exactly matches an internal name, are skipped.
		/// </summary>
		public override IEnumerable<IForm> GetFormsFromFormset(IFormset formset)
		{
			if (IncludeInternalForms)
			{
				foreach (var form in formset.Forms)
					yield return form;
				yield break;
			}

			foreach (var form in formset.Forms)
			{
				var hasMetadata = form.Metadata.HasValue(FormMetadata.IsHidden);

				// if the form has the IsHidden metadata tag and the value of IsHidden is true, hide the form
				if (hasMetadata && form.Metadata.GetValue(FormMetadata.IsHidden).AsBool)
					continue;

				// If the form is an Intelliforms internal use form, skip it.
				if (_internalForms.Any(internalForm => internalForm.Equals(form.MasterName)))
					continue;
				// if we reached this point, the form is fine, so process it
				yield return form;
			}
		}

		public override bool FormIsHidden(IForm form)
		{
			if (IncludeInternalForms)
				return false;
			if (_internalForms.Contains(form.MasterName))
				return true;
			// Forms named in LoadWbHiddenForms get IsHidden set on their own metadata. Later calls
			// and GetFormsFromFormset then skip them as well.
			if (Formset != null && Formset.Metadata.HasValue(FormsetMetadata.LoadWbHiddenForms))
			{
				var formNames = Formset.Metadata.GetValue(FormsetMetadata.LoadWbHiddenForms).AsValueList.Select(x => x.AsString).ToArray();
				if (formNames.Contains(form.MasterName))
					form.Metadata.SetValue(FormMetadata.IsHidden, true);
			}
			var hasMetadata = form.Metadata.HasValue(FormMetadata.IsHidden);

			// If the form has the IsHidden metadata tag and the value of IsHidden is true, hide the form
			if (hasMetadata && form.Metadata.GetValue(FormMetadata.IsHidden).AsBool)
				return true;

			return false;
		}

		protected override void Dispose(bool disposing)
		{
			// The flag stops presentations from being dropped and the formset from being closed a
			// second time. Presentations are dropped before the formset is closed.
			if (_disposed) return;

			if (disposing)
			{
				DropPresentations();
				Formset.Close();
			}

			_disposed = true; // mark disposition complete
			base.Dispose(disposing);
		}

		// This code added to correctly implement the disposable pattern.
		public new void Dispose()
		{
			// Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		// Use C# destructor syntax for finalization code.
		~IfFormsetViewModel()
		{
			// Do not re-create Dispose clean-up code here.
			// Calling Dispose(false) is optimal in terms of readability and maintainability.
			Dispose(false);
		}
	}
}
