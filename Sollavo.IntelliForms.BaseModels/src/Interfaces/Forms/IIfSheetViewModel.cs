/*
 * Declares the view model for one sheet of a form. It covers commands to add and delete records,
 * cell editing through begin, commit and cancel, the active editor and its background brush, the
 * expanded section ranges, the record number and a flag for whether edits occurred. It also
 * declares calls that write a hard-coded zero and toggle a cell between estimated and hard values.
 */
namespace Sollavo.IntelliForms.BaseModels.Interfaces.Forms
{
    using System.Collections.Generic;
    using System.Windows.Input;
    using System.Windows.Media;

    using Sollavo.Core.Matrix;
    using Sollavo.Runtime.Presentation;
    using Sollavo.Runtime.Structure.Forms.Common;
    using Sollavo.Runtime.UI.ViewModel;
    using Sollavo.Runtime.UI.ViewModel.Sheet;
    using Sollavo.Runtime.UI.Views.Controls;

    public interface IIfSheetViewModel : ISheetViewModel<IIfFormsetViewModel, IIfFormViewModel, IIfSheetViewModel>, IInternalViewModel
    {
        ICommand AddRecordCommand { get; }
        ICommand DeleteRecordCommand { get; }

        IStartCellProcessor StartCellProcessor { get; set; }

        IEditControlView ActiveEditControl { get; }

        IEnumerable<MatrixRange> ExpandedSectionRanges { get; }

        ICalcModelAdaptor CalcModelAdaptor { get; }

        bool CanDeletePage { get; }

        bool IsHidden { get; }

        bool EditsOccurred { get; set; }

        int RecordNumber { get; set; }

        string Name { get; }

        /// <summary>
        /// The bool results of BeginEdit and CommitEdit report to the caller whether that step took
        /// place; CancelEdit reports nothing.
        /// </summary>
        bool BeginEdit(bool useFormulaBar);

        bool CommitEdit();

        void CancelEdit();

        void SelectProperIndexColRowForInputSheet(int recordNumber);

        /// <summary>
        /// Write the appropriate "hard-coded" zero to the designated cell.
        /// </summary>
        void SetHardCodedZero();

        /// <summary>
        /// Toggle the current cell-- if it's estimated, make it a hard value, or vice versa.
        /// </summary>
        void ToggleCurrentCellIsEstimated();

        /// <summary>
        /// Callers can read the current editing state here instead of tracking begin and commit
        /// calls themselves.
        /// </summary>
        EditingState EditingState { get; }

        Brush ActiveCellEditorBackground { get; set; }
    }
}
