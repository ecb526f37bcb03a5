using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel.Application;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	/// <summary>
	/// A sheet view model that sits under a form view model in the formset / form / sheet view
	/// tree, and knows the expanded (record) sections of its sheet.
	/// </summary>
	public class HierarchicalSheetViewModel<TFormsetViewModel, TFormViewModel, TSheetViewModel>
		: SheetViewModel, ISheetViewModel<TFormsetViewModel, TFormViewModel, TSheetViewModel>
		where TFormsetViewModel : IFormsetViewModel<TFormsetViewModel, TFormViewModel, TSheetViewModel>
		where TFormViewModel : IFormViewModel<TFormsetViewModel, TFormViewModel, TSheetViewModel>
		where TSheetViewModel : class, ISheetViewModel<TFormsetViewModel, TFormViewModel, TSheetViewModel>
	{
		private readonly TFormViewModel _parent;

		protected HierarchicalSheetViewModel(
			TFormViewModel parent,
			ISheetViewInfo viewInfo,
			INavigableByUniformId viewContext,
			ISheetPresentation presentation,
			ICalcModelAdaptor calcModelAdaptor,
			ISheetViewModelServices sheetViewModelServices,
			IWatermarkProvider watermarkProvider,
			Func<object> controlTemplateFactory)
			: base(viewInfo, viewContext, presentation, calcModelAdaptor, sheetViewModelServices, watermarkProvider, controlTemplateFactory)
		{
			_parent = parent;
		}

		public TFormViewModel FormView
		{
			get { return _parent; }
		}

		public IFormViewModel<TFormsetViewModel, TFormViewModel, TSheetViewModel> Parent
		{
			get { return _parent; }
		}

		public INavigableByUniformId ParentNavigator
		{
			get { return _parent; }
		}

		/// <summary>
		/// A child of the form view's id on the SheetView axis, keyed by the sheet's id.
		/// </summary>
		public override IUniformId UniformId
		{
			get { return _parent.UniformId.CreateChildId(FormsetUniformIdAxis.SheetView, Id); }
		}

		public IHasUniformId GetChild(IUniformIdSegment segment)
		{
			throw new NotSupportedException();
		}

		public virtual IEnumerable<MatrixRange> ExpandedSectionRanges
		{
			get { return Enumerable.Empty<MatrixRange>(); }
		}

		public virtual DetailViewType DetailViewType
		{
			get { return DetailViewType.None; }
		}
	}
}
