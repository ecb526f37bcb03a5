/*
 * Exposes the sheet view's selected cell and its model element as one read-mostly view model. Each
 * value getter checks IsValid, which needs both the selected cell and its element to be non-null.
 * When it is false, the getter returns a neutral result: NullMetadata.Singleton,
 * RuntimeValue.Unset, false or an empty string. Cell, Presentation and ViewLocation are read from
 * the sheet view without that check. The setters write to the element directly, so a set needs a
 * selected element.
 */
namespace Sollavo.Runtime.UI.ViewModel
{
    using Sollavo.Core.Metadata;
    using Sollavo.Core.Model;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Presentation;
    using Sollavo.Runtime.Structure.Forms;
    using Sollavo.Runtime.UI.ViewModel.Sheet;
    using Sollavo.Runtime.UniformIds;

    public class ActiveCellViewModel : ViewModelBase, IActiveCellViewModel
    {
        public ActiveCellViewModel(SheetViewModel sheetView)
        {
            _sheetView = sheetView;
        }

        public IMetadata Metadata
        {
            get { return IsValid ? _sheetView.SelectedActiveModelElement.Metadata : NullMetadata.Singleton; }
        }

        public RuntimeValue EnteredValue
        {
            get { return IsValid ? _sheetView.SelectedActiveModelElement.EnteredValue : RuntimeValue.Unset; }
        }

        public RuntimeValue CalculatedValue
        {
            get { return IsValid ? _sheetView.SelectedActiveModelElement.CalculatedValue : RuntimeValue.Unset; }
            // Unlike the getter, this has no IsValid guard and reaches the selected element
            // directly.
            set { _sheetView.SelectedActiveModelElement.CalculatedValue = value; }
        }

        public RuntimeValue Value
        {
            get { return IsValid ? _sheetView.SelectedActiveModelElement.Value : RuntimeValue.Unset; }
            set { _sheetView.SelectedActiveModelElement.Value = value; }
        }

        public bool IsOverridden
        {
            get { return IsValid && _sheetView.SelectedActiveModelElement.IsOverridden; }
        }

        public bool IsCalculated
        {
            get { return IsValid && _sheetView.SelectedActiveModelElement.IsCalculated; }
        }

        public bool HasStaticValue
        {
            get { return IsValid && _sheetView.SelectedActiveModelElement.HasStaticValue; }
        }

        /// <summary>
        /// Does nothing when no element is selected. Otherwise it clears the override, resets the
        /// sheet's edit flag and then asks the formset to update with false.
        /// </summary>
        public void ClearOverride()
        {
            if (IsValid)
            {
                _sheetView.ClearActiveCellViewOverride();
                _sheetView.EditsOccurred = false;
                _sheetView.FormsetViewModel.Formset.Update(false);
            }
        }

        /// <summary>
        /// Returns null when the selection has no active cell. This does not depend on IsValid.
        /// </summary>
        public IUniformId ViewLocation
        {
            get { return _sheetView.Selection.ActiveCell?.UniformId; }
        }

        public ICell Cell
        {
            get { return _sheetView.SelectedActiveModelCell; }
        }


        public ICellPresentation Presentation
        {
            get { return _sheetView.SelectedCellPresentation; }
        }


        public string FormattedText
        {
            // Uses the string form of Value, so an overridden or entered value shows as it would
            // on the sheet.
            get { return IsValid ? _sheetView.SelectedActiveModelElement.Value.AsString : string.Empty; }
        }

        public bool IsValid
        {
            get { return (_sheetView.SelectedActiveModelCell != null) && (_sheetView.SelectedActiveModelElement != null); }
        }

        private readonly SheetViewModel _sheetView;
    }
}
