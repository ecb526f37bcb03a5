/*
 * Presents a formset and resolves each form's presentation from its stored master. The constructor
 * subscribes to the formset's FormLoaded and FormsetClosing streams, observing the second on the
 * dispatcher, and registers itself as the formset's ActiveViewModelInfoProvider; Dispose(true)
 * ends both subscriptions. Masters are looked up in the repository by the form's MasterId. When
 * the repository is absent or has no match, a DesignTimeMaster is built from the form instead.
 * Cells and form keys are resolved by name or id against the formset's current forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Client.ActiveAdaptor;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.Runtime.UI.ViewModel.Application
{
	public abstract class AppFormsetViewModel<TFormsetView, TFormView, TSheetView>
		: FormsetViewModelBase<TFormsetView, TFormView, TSheetView>
		where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
		where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
		where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>
	{
		/// <summary>
		/// Kept so Dispose can end the FormLoaded and FormsetClosing subscriptions started in the
		/// constructor.
		/// </summary>
		private readonly IDisposable _onFormAddedSubscription;
		private readonly IDisposable _onFormsetClosingSubscription;

		/// <summary>
		/// May be null; presentation lookup then always falls back to a DesignTimeMaster, and
		/// watermark copying is skipped.
		/// </summary>
		private IFormMasterRepository MastersRepository { get; set; }

		#region Constructors

		protected AppFormsetViewModel(IFormset formset, IFormMasterRepository mastersRepository)
			: this(formset, mastersRepository, DefaultFormKeyComparer.Instance)
		{
		}

		[ReviewDesign("The Subscribe call returns IDisposable. This needs to be cleaned up to prevent memory leaks.")]
		protected AppFormsetViewModel(IFormset formset, IFormMasterRepository mastersRepository, IEqualityComparer<FormKey> formKeyComparer)
			: base(formset, formKeyComparer)
		{
			this.MastersRepository = mastersRepository;
			// OnFormAdded runs on whatever thread FormLoaded publishes on, while OnFormsetClosing
			// is first marshalled to the dispatcher.
			this._onFormAddedSubscription = this.Formset.FormLoaded.Subscribe(form => this.OnFormAdded(form));
			this._onFormsetClosingSubscription = this.Formset.FormsetClosing.ObserveOnDispatcher().Subscribe(id => this.OnFormsetClosing(id));

			//This is a really bot way of doing this but neccary for navigation in the Active.
			this.Formset.ActiveViewModelInfoProvider = this;
		}

		#endregion Constructors

		public override Guid GetFormsetGuid(IFormset formset)
		{
			return (Guid)formset.Id;
		}

		public override FormKey GetFormKey(IForm form)
		{
			return form.FormKey;
		}

		public override bool AutoOpenForm(IForm form)
		{
			return true;
		}

		public override IEnumerable<IForm> GetFormsFromFormset(IFormset formset)
		{
			return formset.Forms;
		}

		public override bool FormIsHidden(IForm form) => false;

		/// <summary>
		/// Resolves the form's master, stored or design-time, and loads its presentation. When the
		/// master year is 2016 or later, watermark and approval version metadata are also copied
		/// onto the form before the presentation is returned.
		/// </summary>
		protected IFormPresentation GetPresentation(IForm form)
		{
			IStoredFormMaster matchingMaster = null;

			if (this.MastersRepository != null)
			{
				var masterId = form.MasterId;
				matchingMaster = this.MastersRepository.Masters.GetItem(masterId);
			}

			if (matchingMaster == null)
			{
				matchingMaster = new DesignTimeMaster(form);
			}

			var presentation = matchingMaster.LoadFormPresentation();
			if (form.MasterId.Year >= 2016)
			{
				this.ApplyWatermarkInfo(form);
			}
			return presentation;
		}

		private void ApplyWatermarkInfo(IForm form)
		{
			// Finds the repository descriptor whose Id equals the form's MasterId; with no
			// repository or no match, nothing is copied.
			var description = this.MastersRepository?.Descriptors.FirstOrDefault(d => d.Id.Equals(form.MasterId));
			if (description == null) { return; }
			if (description.Metadata.HasValue(FormMasterMetadata.Watermark))
			{
				form.Metadata.SetValue(FormMasterMetadata.Watermark, description.Metadata.GetValue(FormMasterMetadata.Watermark));
			}

			if (description.Metadata.HasValue(FormMasterMetadata.ApprovalVersion))
			{
				// The approval version is copied as an integer: text that parses, such as "3",
				// becomes 3, while text that does not, such as "3.1", becomes 0.
				var version = description.Metadata.GetValue(FormMasterMetadata.ApprovalVersion).ToString();
				int intVersion;
				form.Metadata.SetValue(FormMasterMetadata.ApprovalVersion, (Variant)(int.TryParse(version, out intVersion) ? intVersion : 0));
			}
		}

		/// <summary>
		/// Disposes the master behind each form of the formset, found by the same lookup as
		/// GetPresentation; a master that is not IDisposable is left alone.
		/// </summary>
		public void DropPresentations()
		{
			foreach (var form in this.Formset.Forms)
			{
				this.DropPresentation(form);
			}
		}

		private void DropPresentation(IForm form)
		{
			IStoredFormMaster matchingMaster = null;

			if (this.MastersRepository != null)
			{
				var masterId = form.MasterId;
				matchingMaster = this.MastersRepository.Masters.GetItem(masterId);
			}

			if (matchingMaster == null)
			{
				matchingMaster = new DesignTimeMaster(form);
			}

			(matchingMaster as IDisposable)?.Dispose();
		}

		public override void Recalculate()
		{
			this.Formset.Update(false);
		}

		public override IEnumerable<Calculation.Reference.IReference> GetCellPrecedents(ICell cell, string navigationMode) => this.Formset.GetCellPrecedents(cell, navigationMode);

		protected override ICell GetCell(FormKey formKey, string definedName)
		{
			var form = this.Formset.GetForm(formKey);

			return form?.GetCellByName(definedName);
		}

		protected override ICell GetCell(UniformIds.IUniformId cellId)
		{
			return Runtime.UniformIds.UniformIdExtensions.ResolveId(this.Formset, cellId) as ICell;
		}

		/// <summary>
		/// A null name selects the first signature form in the formset, or FormKey.Null if there is
		/// none, and an empty name means the form of the given context. Otherwise the first form
		/// whose name matches, ignoring case, wins. An unmatched name such as "Sched B" yields
		/// FormKey.Create("Sched B", 1) without any check against the formset.
		/// </summary>
		protected override FormKey GetFormKeyFromName(UniformIds.IUniformId context, string formName)
		{
			if (formName == null)
			{
				foreach (var form in this.Formset.Forms)
				{
					if (form.FormKey.IsSignatureForm)
					{
						return form.FormKey;
					}
				}
				return FormKey.Null;
			}

			if (formName.Length == 0)
				return context.GetFormKey();

			foreach (var form in this.Formset.Forms)
			{
				if (form.FormKey.Name.EqualsIgnoreCase(formName))
				{
					return form.FormKey;
				}
			}

			return FormKey.Create(formName, 1);
		}

		/// <summary>
		/// Subscriptions are released only on explicit disposal, before the base class's Dispose
		/// runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this._onFormAddedSubscription?.Dispose();
				this._onFormsetClosingSubscription?.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
