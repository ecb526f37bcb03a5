/*
 * Exposes one expanded section's record cursor to the sheet view: a cached active position and
 * record count, commands to add, delete and sort, and the checks that enable them. The cache is
 * filled from the cursor at construction and refreshed through the section's Updated stream.
 * Property change is raised only for values that differ. Writes go straight to the cursor, and add
 * and delete then recalculate the whole sheet. Dispose releases both the section and the update
 * subscription.
 */
using System;
using System.Windows.Input;
using Sollavo.Core.Layout;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.Windows;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class RecordCursorViewModel : SheetViewModelElementBase, IDisposable
    {
        private readonly ICommand _deleteActiveRecordCommand;
        private readonly IExpandedSection _section;
        private readonly IDisposable _subscription;
        private readonly string _name;
        private int _activeRecord;
        private int _numRecords;
        private readonly ICommand _addRecordCommand;
        private readonly ICommand _sortCommand;

        internal RecordCursorViewModel(SheetViewModel sheet, IExpandedSection section) : base(sheet)
        {
            _section = section;
            _name = section.Cursor.Id;
            _activeRecord = section.Cursor.ActiveSectionPos;
            _numRecords = section.Cursor.RecordCount;

            // The subscription lives until Dispose, and each published section refreshes the
            // cached position and count.
            _subscription = section.Updated.Subscribe(OnSectionUpdated);

            // The command parameter is ignored: each command calls the matching method and uses
            // the matching Can property as its enable check.
            _deleteActiveRecordCommand =
                new SollavoDelegateCommand<RecordCursorViewModel>(dummy => DeleteActiveRecord(),
                    dummy => CanDeleteActiveRecord);
            _addRecordCommand = new SollavoDelegateCommand<RecordCursorViewModel>(dummy => AddRecord(),
                dummy => CanAddRecords);
            _sortCommand =
                new SollavoDelegateCommand<RecordCursorViewModel>(dummy => SortSection(), dummy => CanSortSection);
        }

        public ICommand AddRecordCommand
        {
            get { return _addRecordCommand; }
        }

        public ICommand DeleteActiveRecordCommand
        {
            get { return _deleteActiveRecordCommand; }
        }

        public ICommand SortCommand
        {
            get { return _sortCommand; }
        }

        public string Name
        {
            get { return _name; }
        }

        internal void Update(int activeRecord, int numRecords)
        {
            // NumRecords is raised before ActiveRecord, so a listener that reads both when
            // ActiveRecord changes sees the new count.
            if (numRecords != _numRecords)
            {
                _numRecords = numRecords;
                OnPropertyChanged(nameof(NumRecords));
            }

            if (activeRecord != _activeRecord)
            {
                _activeRecord = activeRecord;
                OnPropertyChanged(nameof(ActiveRecord));
            }
        }

        public int ActiveRecord
        {
            get { return _activeRecord; }
            // The setter only moves the cursor. The getter keeps the old value, and no change is
            // raised, until Update runs, for example from OnSectionUpdated.
            set { _section.Cursor.ActiveSectionPos = value; }
        }

        public int NumRecords
        {
            get { return _numRecords; }
        }

        public void OnSectionUpdated(IExpandedSection section)
        {
            Update(section.Cursor.ActiveSectionPos, section.Cursor.RecordCount);
        }

        public bool CanAddRecords
        {
            get { return _section.Cursor.CanAddRecords; }
        }

        public bool CanDeleteRecords
        {
            get { return _section.Cursor.CanDeleteRecords; }
        }

        public bool CanDeleteActiveRecord
        {
            get
            {
                // Positions count from 1. With three records, positions 0 and 4 are both refused,
                // and 1 to 3 are allowed when the cursor permits deletion.
                return _section.Cursor.CanDeleteRecords && _section.Cursor.ActiveSectionPos > 0 &&
                       !(_section.Cursor.ActiveSectionPos > _section.Cursor.RecordCount);
            }
        }

        public bool DeleteRecord(int recordNum)
        {
            var success = _section.Cursor.DeleteRecord(recordNum);
            // The sheet is recalculated whether or not the delete succeeded; DeleteActiveRecord
            // and AddRecord do the same.
            Sheet.Recalculate();
            return success;
        }

        public bool DeleteActiveRecord()
        {
            var success = _section.Cursor.DeleteRecord(_section.Cursor.ActiveSectionPos);
            Sheet.Recalculate();
            return success;
        }

        public bool AddRecord()
        {
            var success = _section.Cursor.AddRecord();
            Sheet.Recalculate();
            return success;
        }
        
        public bool CanSortSection { get { return true; } }

        public bool SortSection()
        {
            // The result is true regardless of what Sort does.
            _section.Sort();
            return true;
        }

        #region Dispose

        private bool _disposed;

        /// <summary>
        /// Disposes the section and stops listening to its updates
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            // The section is cast to IDisposable, so a section that does not implement it makes
            // the cast throw InvalidCastException. _disposed is set only after both disposals
            // complete.
            if (disposing)
            {
                ((IDisposable)_section).Dispose();
                _subscription.Dispose();
                _disposed = true;
            }
        }

        #endregion
    }
}
