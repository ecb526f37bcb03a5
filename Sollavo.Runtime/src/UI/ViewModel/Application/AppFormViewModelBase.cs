/*
 * Adapts the generic form view model to forms that expose their own FormKey and sheets. Every
 * sheet of the form is offered as a view context. Automatic opening asks the view manager for an
 * available view matched by sheet name and returns that view's id when one is found.
 */
using System;
using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.Runtime.UI.ViewModel.Application
{
	public abstract class AppFormViewModelBase<TFormsetView, TFormView, TSheetViewModel>
		: FormViewModelBase<TFormsetView, TFormView, TSheetViewModel>
		where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetViewModel>
		where TFormView : IFormViewModel<TFormsetView, TFormView, TSheetViewModel>
		where TSheetViewModel : class, ISheetViewModel<TFormsetView, TFormView, TSheetViewModel>, IInternalViewModel
	{
		protected AppFormViewModelBase(TFormsetView parent, IForm form, IFormViewManager<TFormView> formViewManager)
			: base(parent, form, formViewManager)
		{
		}

		public override FormKey FormKey => this.Form.FormKey;

		protected override bool AutoOpenView(UniformIds.INavigableByUniformId viewContext, IFormViewManager<TFormView> formViewManager, out Guid viewId)
		{
			var bestMatch = formViewManager.ChooseAvailableViewBySheetName(viewContext);
			if (bestMatch != null)
			{
				viewId = bestMatch.ViewInfo.Id;
				return true;
			}

			// An out parameter must be assigned on every path; new Guid() is Guid.Empty, and the
			// false result tells the caller that no view was chosen.
			viewId = new Guid();
			return false;
		}

		protected override IEnumerable<UniformIds.INavigableByUniformId> GetAllViewContexts(IForm form) => form.Sheets;
	}
}
