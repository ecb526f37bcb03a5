using System;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel
{
	/// <summary>
	/// This interface allows sheet view models to be configured to display
	/// a specific sheet from the formset without the need to instantiate a 
	/// parent form view model or formset view model.
	/// </summary>
	public interface ISimpleSheetViewModel
	{
		/// <summary>
		/// In the case where the sheet view is associated with a forms file from which we
		/// are remoting an ExecutionEngine, this is a uniqueID assigned to the view instance
		/// from their target app. 
		/// </summary>
		Guid ViewInstanceId { get; }
		/// <summary>
		/// The parent in the uniform id tree, used to resolve ids relative to this sheet.
		/// </summary>
		INavigableByUniformId ViewContext { get; }
		ISheetViewInfo ViewInfo { get; }
		/// <summary>
		/// Settable, so the host can swap how sheet coordinates map onto the visible viewport.
		/// </summary>
		IViewportMapping ViewportMapping { get; set; }
		ISheetViewDataSourceContext DataSourceContext { get; }
		/// <summary>
		/// Pass true to refresh even when nothing is detected as changed.
		/// </summary>
		void Refresh(bool forceRefresh = false);
		bool IsVisible { get; set; }
		/// <summary>
		/// While true, rendering is held back so a batch of changes can be drawn once.
		/// </summary>
		bool LockRender { get; set; }
		bool IsEditable { get; set; }

		/// <summary>
		/// Settable so a simple sheet can run without a formset and be attached to one later.
		/// </summary>
		IFormsetViewModel FormsetViewModel { get; set; }

		ISheetPresentation Presentation { get; }
		ISheetLayout SheetLayout { get; }
	}
}
