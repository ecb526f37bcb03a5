using System;
using System.Linq;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel
{
    /// <summary>
    /// Extensions for activating forms and sheets and reading view flags and locations.
    /// </summary>
    public static class ViewModelExtensions
    {
        /// <summary>
        /// Gets the active form in the formset.
        /// </summary>
        /// <typeparam name="TFormsetView">The type of the formset view.</typeparam>
        /// <typeparam name="TFormView">The type of the form view.</typeparam>
        /// <typeparam name="TSheetView">The type of the sheet view.</typeparam>
        /// <param name="formset">The formset.</param>
        /// <returns>The active form.</returns>
        public static IForm ActiveForm<TFormsetView, TFormView, TSheetView>(this IFormsetViewModel<TFormsetView, TFormView, TSheetView> formset)
            where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
            where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>
            where TSheetView : ISheetViewModel<TFormsetView, TFormView, TSheetView>
        {
            // A null ActiveFormView yields null rather than throwing.
            return formset.ActiveFormView?.Form;
        }

        /// <summary>
        /// Sets the active form, using the supplied <see cref="FormKey"/> to resolve the matching form view.
        /// </summary>
        /// <typeparam name="TFormsetView">The type of the formset view.</typeparam>
        /// <typeparam name="TFormView">The type of the form view.</typeparam>
        /// <typeparam name="TSheetView">The type of the sheet view.</typeparam>
        /// <param name="formset">The formset.</param>
        /// <param name="formKey">The form key.</param>
        public static bool SetActiveForm<TFormsetView, TFormView, TSheetView>(this IFormsetViewModel<TFormsetView, TFormView, TSheetView> formset, FormKey formKey)
            where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
            where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>
            where TSheetView : ISheetViewModel<TFormsetView, TFormView, TSheetView>
        {
            // Only the first form view with this key is used if several share it.
            var formView = formset.FormViews.FirstOrDefault(f => f.FormKey == formKey);
            if (formView != null)
            {
                // The setter may decline or substitute the value, so the active view is read back
                // below to confirm.
                formset.ActiveFormView = formView;
                // Returns true only if the form view is really active after assignment. Otherwise
                // it returns false, even though the assignment was attempted.
                if (formset.ActiveFormView != null && formset.ActiveFormView.FormKey == formKey)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Activates a sheet within the form indicated by the given <see cref="FormKey"/>.
        /// </summary>
        /// <typeparam name="TFormsetView">The type of the formset view.</typeparam>
        /// <typeparam name="TFormView">The type of the form view.</typeparam>
        /// <typeparam name="TSheetView">The type of the sheet view.</typeparam>
        /// <param name="formset">The formset.</param>
        /// <param name="formKey">The form key.</param>
        /// <param name="whichSheet">A predicate to select a particular sheet view within the form.</param>
        public static bool SetActiveSheet<TFormsetView, TFormView, TSheetView>(this IFormsetViewModel<TFormsetView, TFormView, TSheetView> formset, FormKey formKey, Func<TSheetView, bool> whichSheet)
            where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
            where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>
            where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>
        {
            // Returns false without changing anything when the key matches no form view.
            var formView = formset.FormViews.FirstOrDefault(f => f.FormKey == formKey);
            if (formView != null)
            {
                // The predicate is tried only against the first form view with the key. A match in
                // a later form view with the same key is never considered.
                var sheetView = formView.SheetViews.FirstOrDefault(whichSheet);
                if (sheetView != null)
                {
                    // Unlike SetActiveForm, the assignment is not read back, so true only means a
                    // sheet was found and assigned.
                    formset.ActiveSheetView = sheetView;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the form key from the form-view axis of a view location, or FormKey.Null when
        /// the location has no such parent.
        /// </summary>
        public static FormKey GetFormFromViewLocation(this IUniformId location) 
        {
            // Faster than .ToString() + parsing
            var formViewId = location.GetParentId(FormsetUniformIdAxis.FormView);
            if (formViewId != null) 
            {
                return formViewId.Segment.GetValue<FormKey>();
            }

            return FormKey.Null;
        }

        public static bool IsHidden(this ISheetViewInfo viewInfo)
        {
            // Matches ISheetViewInfo as a whole, not only SheetViewInfo, so it does not rely on
            // HasFlag.
            return (viewInfo.Flags & SheetViewInfoFlags.Hidden) != SheetViewInfoFlags.None;
        }
    }
}
