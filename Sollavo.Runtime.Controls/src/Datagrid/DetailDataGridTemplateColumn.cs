/*
 * A template column for the detail grid that routes cell editing through a shared toolbar view
 * model and its active edit control. GenerateEditingElement points the view model at the cell and
 * loads the row's value into the model cell. It also records the model's previous value and the
 * control's starting text, then builds the editor from the template. CommitCellEdit compares the
 * control's text with that starting text and commits through the view model inside an optional
 * batch update. It then writes the result back into the row and restores the saved model value.
 * The editing element sits in a static field shared by every column instance, so starting an edit
 * in any column first tears down the element left from the previous edit.
 */
using Sollavo.Core.Preferences;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.Views.Controls;
using Sollavo.UI.Wpf;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.Runtime.Controls.Datagrid
{
    public class DetailDataGridTemplateColumn : DataGridTemplateColumn
    {
        #region Private variables

        /// <summary>
        /// Shared by all instances, so a new edit in one column can clean up an editor that another
        /// column created.
        /// </summary>
        private static FrameworkElement _editingElement;
        /// <summary>
        /// Set while a commit is running, so a nested CommitCellEdit takes the view-model cancel
        /// path instead of committing again.
        /// </summary>
        private bool _isCommitting;

        #endregion Private variables

        public DetailDataGridTemplateColumn(DataGridToolbarViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        #region Public members

        public static readonly DependencyProperty ColumnNameProperty =
             DependencyProperty.Register("ColumnName", typeof(string), typeof(DetailDataGridTemplateColumn), new FrameworkPropertyMetadata(string.Empty));

        public string ColumnName
        {
            get { return (string)GetValue(ColumnNameProperty); }
            set { SetValue(ColumnNameProperty, value); }
        }

        public DataGridToolbarViewModel ViewModel { get; private set; }

        #endregion Public members

        #region Private members

        /// <summary>
        /// Null when there is no view model; otherwise it is the view model's current edit control,
        /// which may itself be null.
        /// </summary>
        private IEditControlView ActiveEditControl
        {
            get
            {
                if (ViewModel == null)
                {
                    return null;
                }
                return ViewModel.ActiveEditControl;
            }
        }

        /// <summary>
        /// Calls TearDown on every rich-edit combo box, rich-edit text box and check box control
        /// found under the element; this runs when an edit completes or is replaced.
        /// </summary>
        private static void UnregisterHandlers(FrameworkElement fe)
        {
            var rChildren = fe.FindChildren<RichEditComboBox>();
            var rtChildren = fe.FindChildren<RichEditTextBox>();
            var rcbChildren = fe.FindChildren<CheckBoxControl>();
            if (rChildren != null && rChildren.Count() > 0)
            {
                rChildren.ForEach((c) => c.TearDown());
            }

            if (rtChildren != null && rtChildren.Count() > 0)
            {
                rtChildren.ForEach((t) => t.TearDown());
            }

            if (rcbChildren != null && rcbChildren.Count() > 0)
            {
                rcbChildren.ForEach((t) => t.TearDown());
            }
        }

        /// <summary>
        /// The baseline for change detection, taken from the edit control's text when editing
        /// began; CommitCellEdit commits only if the text differs, and passes this value to the
        /// base cancel.
        /// </summary>
        private string _originalText = string.Empty;
        /// <summary>
        /// The model cell's value from before this edit, which is put back once the edit is
        /// committed or cancelled.
        /// </summary>
        private RuntimeValue _originalValue = RuntimeValue.Empty;

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            if (!(dataItem is DetailRowView))
            {
                throw new ArgumentOutOfRangeException("dataItem", "Expecting a DataRowView implementation.  Update this body of code with new object type implementation.");
            }
            if (!(cell.Column is DetailDataGridTemplateColumn))
            {
                throw new ArgumentOutOfRangeException("cell", "Expecting cell column to be of ExtendedDataGridTemplateColumn.  Update this body of code with new object type implementation.");
            }

            // Leftover editor elements from a previous edit, in any column, are torn down before
            // the new one is built.
            CleanupPreviousCellEdit();

            var rowView = dataItem as DetailRowView;
            var columnName = ((DetailDataGridTemplateColumn)cell.Column).ColumnName;

            // Without a column name there is no row value to edit, so no editing element is
            // produced.
            if (string.IsNullOrEmpty(columnName))
            {
                return null;
            }
            ViewModel.SetActiveCellView(((IColumnDescriptor)cell.Column.Header).ViewPosId, rowView.Index, rowView.GetColumnIndex(columnName));

            // A view-model edit is started only when no edit control is already active.
            if (ActiveEditControl == null)
            {
                ViewModel.BeginEdit(false);
            }

            // The model's current value is saved before this row's value is loaded into it, so
            // that CommitCellEdit can restore it afterwards.
            _originalValue = ViewModel.GetActiveModelCellValue();
            ViewModel.SetActiveModelCellValue(rowView[columnName] as RuntimeValue);

            // The control is refreshed from the newly loaded model value first, so the captured
            // baseline matches the text the user starts from.
            if (ActiveEditControl != null)
            {
                ActiveEditControl.RefreshValue();
                _originalText = ActiveEditControl.Text;
            }
            ViewModel.ResetEditsOccured();

            _editingElement = base.GenerateEditingElement(cell, dataItem);

            return _editingElement;
        }

        protected override bool CommitCellEdit(FrameworkElement editingElement)
        {
            if (!(editingElement.DataContext is DetailRowView))
            {
                throw new ArgumentOutOfRangeException("editingElement.DataContext", "Expecting a DataRowView implementation.  Update this body of code with new object type implementation.");
            }
            if (!(editingElement.Parent is DataGridCell))
            {
                throw new ArgumentOutOfRangeException("editingElement.Parent", "Expecting cell column to be of DataGridCell.  Update this body of code with new object type implementation.");
            }

            var dataRow = editingElement.DataContext as DetailRowView;
            var dgtc = ((DataGridCell)editingElement.Parent).Column as DetailDataGridTemplateColumn;
            IEditControlView editcontrol = ActiveEditControl;

            bool doCommit = true;
            // Stays locked until CompleteCellEdit turns it off, on both the commit path and the
            // cancel path.
            ViewModel.LockEditUpdates = true;

            // Commits only when there is a control and a template column, the text changed, and no
            // commit is already running; otherwise the view-model edit is cancelled. Unchanged
            // text still reaches base.CommitCellEdit below, because doCommit stays true.
            if (editcontrol != null && dgtc != null && editcontrol.Text != _originalText && !_isCommitting)
            {
                _isCommitting = true;
                // No batch update is opened when auto-calculation is disabled or the user's
                // calculation mode is Manual.
                var skipBatchUpdate = ViewModel.DisableAutoCalculation ||
                        (PreferenceRepository.Current != null &&
                         RuntimeUserPreferences.GetCalcMode(PreferenceRepository.Current.Metadata) == CalcEngineTrigger.Manual);

                // The lambda captures the doCommit variable itself, so whenever BatchUpdate calls
                // it, it reads the current value, including the result of CommitEdit set inside
                // this block.
                using (skipBatchUpdate ? Disposable.Empty : ViewModel.BatchUpdate(() => doCommit))
                {
                    var columnName = dgtc.ColumnName;
                    // Boolean models are set directly, and CommitEdit is not called, so doCommit
                    // stays true; text "X" gives true and any other text gives false.
                    if (editcontrol.IsBooleanModel)
                    {
                        editcontrol.BooleanValue = editcontrol.Text == "X" ? true : false;
                    }
                    else
                    {
                        doCommit = ViewModel.CommitEdit();
                    }

                    var activeValue = ViewModel.GetActiveModelCellValue();

                    // The committed value is read before BeginEdit is called again, and is then
                    // copied into the row.
                    ViewModel.BeginEdit(false);
                    dataRow[columnName] = activeValue;

                    if (ViewModel.CanUpdateCellMetadata)
                    {
                        // An override is reported only for columns whose lock state is Locked.
                        var cellColumnPresentationLockState = ((IColumnDescriptor)dgtc.Header).CellLockState == CellPresentationLockState.Locked;
                        var cellIsOverridden = cellColumnPresentationLockState && dataRow.IsCellOverriden(columnName);

                        // update cell metadata
                        ViewModel.UpdateCellMetadata(dataRow.Index,
                                                    dataRow.GetColumnIndex(columnName),
                                                    editcontrol.IsInvalidValue,
                                                    cellIsOverridden);
                    }
                }
            }
            else
            {
                ViewModel.CancelEdit();
            }

            // A rejected commit restores the cell through the base cancel, using the starting text
            // as the unedited value.
            if (doCommit)
            {
                doCommit = base.CommitCellEdit(editingElement);
            }
            else
            {
                base.CancelCellEdit(editingElement, _originalText);
            }

            // Cleanup, restoring the model's pre-edit value and resetting the active position all
            // run whether the edit was committed or cancelled.
            CompleteCellEdit(editingElement);

            ViewModel.SetActiveModelCellValue(_originalValue);
            ViewModel.ResetActiveCellPosition();
            _isCommitting = false;

            return doCommit;
        }

        private void CompleteCellEdit(FrameworkElement editingElement)
        {
            UnregisterHandlers(editingElement);

            // If another edit has since replaced the shared element, that element is torn down as
            // well; otherwise the shared field is simply cleared.
            if (_editingElement != null && _editingElement != editingElement)
            {
                CleanupPreviousCellEdit();
            }
            else
            {
                _editingElement = null;
            }

            _originalText = string.Empty;
            ViewModel.LockEditUpdates = false;
        }

        private void CleanupPreviousCellEdit()
        {
            // The baseline text is cleared even when there is no element to tear down.
            _originalText = string.Empty;

            if (_editingElement == null)
            {
                return;
            }

            UnregisterHandlers(_editingElement);
            _editingElement = null;
        }

        #endregion Private members
    }
}
