/*
 * Builds nine SimpleTextEditViewModel editors over the same SheetViewModel, each with a caption, a
 * commit function and a getter from CellPropertyAccessors. CreateViewModel also appends each
 * editor to a list, so AllViewModels enumerates them in creation order while the named properties
 * expose them individually.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;


namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime
{
    /// <summary>
    /// TypeDescriptor queries the named provider type for this class's descriptions rather than
    /// reflecting over its members directly.
    /// </summary>
    [TypeDescriptionProvider(typeof(CellPresentationViewModelTypeDescriptionProvider))]
    public class CellPresentationViewModel : SheetViewModelElementBase
    {
        private readonly SimpleTextEditViewModel _arraySourceViewModel;
        private readonly SimpleTextEditViewModel _bindingIdViewModel;
        private readonly SimpleTextEditViewModel _calculatedValueViewModel;
        private readonly SimpleTextEditViewModel _enteredValueViewModel;
        private readonly SimpleTextEditViewModel _formattedTextViewModel;
        private readonly SimpleTextEditViewModel _formulaViewModel;
        private readonly SimpleTextEditViewModel _primaryNameViewModel;
        private readonly SimpleTextEditViewModel _valueViewModel;
        private readonly SimpleTextEditViewModel _viewPositionIdViewModel;
        /// <summary>
        /// Initialized at declaration so it already exists when the constructor body calls
        /// CreateViewModel; each editor is added once, in creation order.
        /// </summary>
        private readonly List<SimpleTextEditViewModel> _viewModels = new List<SimpleTextEditViewModel>();


        /// <summary>
        /// The creation order below fixes the order of AllViewModels: Entered, Calculated, Value,
        /// Formula, BindingId, FormattedText, PrimaryName, ArraySource, ViewPositionId.
        /// </summary>
        public CellPresentationViewModel(SheetViewModel sheet)
            :base(sheet)
        {
            _enteredValueViewModel = CreateViewModel("Entered", sheet, CellPropertyAccessors.CommitEnteredValue, CellPropertyAccessors.GetEnteredValue);

            // Several editors here carry commit functions, such as CommitCalculatedValue, for
            // values that the type descriptor lists with a getter only.
            _calculatedValueViewModel = CreateViewModel("Calculated", sheet, CellPropertyAccessors.CommitCalculatedValue, CellPropertyAccessors.GetCalculatedValue);

            _valueViewModel = CreateViewModel("Value", sheet, CellPropertyAccessors.CommitValue, CellPropertyAccessors.GetValue);
            _formulaViewModel = CreateViewModel("Formula", sheet, CellPropertyAccessors.CommitFormula, CellPropertyAccessors.GetFormula);
            _bindingIdViewModel = CreateViewModel("BindingId", sheet, CellPropertyAccessors.CommitBindingId, CellPropertyAccessors.GetBoundCellIdText);

            _formattedTextViewModel = CreateViewModel("FormattedText", sheet, CellPropertyAccessors.CommitFormattedText, CellPropertyAccessors.GetFormattedText);
            _primaryNameViewModel = CreateViewModel("PrimaryName", sheet, CellPropertyAccessors.CommitPrimaryName, CellPropertyAccessors.GetPrimaryName);
            _arraySourceViewModel = CreateViewModel("ArraySource", sheet, CellPropertyAccessors.CommitArraySource, CellPropertyAccessors.GetArraySource);
            _viewPositionIdViewModel = CreateViewModel("ViewPositionId", sheet, CellPropertyAccessors.CommitViewPosition, CellPropertyAccessors.GetViewPosition);
        }




        /// <summary>
        /// Returns the backing list itself, typed as IEnumerable.
        /// </summary>
        public IEnumerable<SimpleTextEditViewModel> AllViewModels
        {
            get { return _viewModels; }
        }


        public SimpleTextEditViewModel ViewPositionIdViewModel
        {
            get { return _viewPositionIdViewModel; }
        }

        public SimpleTextEditViewModel ArraySourceViewModel
        {
            get { return _arraySourceViewModel; }
        }

        public SimpleTextEditViewModel ValueViewModel
        {
            get { return _valueViewModel; }
        }


        public SimpleTextEditViewModel CalculatedValueViewModel
        {
            get { return _calculatedValueViewModel; }
        }


        public SimpleTextEditViewModel EnteredValueViewModel
        {
            get { return _enteredValueViewModel; }
        }


        public SimpleTextEditViewModel FormulaViewModel
        {
            get { return _formulaViewModel; }
        }

        public SimpleTextEditViewModel BindingIdViewModel
        {
            get { return _bindingIdViewModel; }
        }

        public SimpleTextEditViewModel FormattedTextViewModel
        {
            get { return _formattedTextViewModel; }
        }

        public SimpleTextEditViewModel PrimaryNameViewModel
        {
            get { return _primaryNameViewModel; }
        }


        /// <summary>
        /// Takes the commit function before the getter, the reverse of Create in the type
        /// descriptor; the commit receives the sheet and the edited text and returns a bool.
        /// </summary>
        private SimpleTextEditViewModel CreateViewModel(string caption, SheetViewModel sheet, Func<SheetViewModel, string, bool> commit, Func<SheetViewModel, string> getter)
        {
            var vm = new SimpleTextEditViewModel(caption, sheet, commit, getter);
            // Adding the editor here is what makes it appear in AllViewModels; an editor built
            // directly with new would be missing from that list.
            _viewModels.Add(vm);
            return vm;
        }
    }


}
