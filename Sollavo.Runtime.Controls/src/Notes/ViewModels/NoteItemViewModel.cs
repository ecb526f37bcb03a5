/*
 * Wraps either a note from the notes model or a plain named node, with a collection of child view
 * models for tree binding. Name and Text read and write through to the note when one is set, and
 * fall back to local fields otherwise. Selecting a non-null revision raises SelectingRevision and
 * makes the item read-only. Save hands the note to a notes provider and refreshes Revisions, and
 * while it runs, revision selection changes are blocked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using Sollavo.Core.Model;
using Sollavo.Runtime.Notes;

namespace Sollavo.Runtime.Controls.Notes.ViewModels
{
    public class NoteItemViewModel : ViewModelBase
    {
        protected NoteItemViewModel(IEnumerable<NoteItemViewModel> children)
        {
            // A null children sequence yields an empty collection, so Children is never null after
            // construction.
            Children = children != null ? new ObservableCollection<NoteItemViewModel>(children) : new ObservableCollection<NoteItemViewModel>();
        }
        public NoteItemViewModel(string name, IEnumerable<NoteItemViewModel> children) : this(children)
        {
            _name = name;
        }
        public NoteItemViewModel(INote noteItem, IEnumerable<NoteItemViewModel> children = null)
            : this(children)
        {
            NoteItem = noteItem;
        }

        private string _name;
        public string Name
        {
            // Once NoteItem is set, _name is no longer read, so a name given to the string
            // constructor is hidden by the note's own name.
            get { return NoteItem != null ? NoteItem.Name : _name; }
            set
            {
                if (NoteItem != null)
                    NoteItem.Name = value;
                else
                    _name = value;
                OnPropertyChanged("Name");
            }
        }

        private INoteRevision _selectedRevision;
        private bool _isSelected;
        private string _text;
        private bool _saving;

        public INote NoteItem { get; set; }

        public ObservableCollection<NoteItemViewModel> Children { get; private set; }

        public event EventHandler SelectingRevision;
        private void OnSelectingRevision()
        {
            var sel = SelectingRevision;
            if (sel != null)
                sel(this, EventArgs.Empty);
        }
        public void RemoveChild(NoteItemViewModel child)
        {
            Children.Remove(child);
        }
        public IEnumerable<INoteRevision> Revisions
        {
            get
            {
                if (NoteItem == null || NoteItem.Revisions == null)
                    return Enumerable.Empty<INoteRevision>();

                // Newest revision first; a missing note or a null revision list gives an empty
                // sequence rather than null.
                return NoteItem.Revisions.OrderByDescending(r => r.Created);
            }
        }
        public INoteRevision SelectedRevision
        {
            get { return _selectedRevision; }
            set
            {
                // Any assignment made while Save is running is dropped, so the current selection
                // stays as it was.
                if (_saving)
                    return;

                if (value != null)
                {
                    // The event fires before the field changes, so handlers still see the previous
                    // SelectedRevision. Setting null clears the selection without raising it.
                    OnSelectingRevision();
                }

                _selectedRevision = value;
                OnPropertyChanged("SelectedRevision");
                // IsReadonly is derived from SelectedRevision, so its change is announced here as
                // well.
                OnPropertyChanged("IsReadonly");
            }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public string Text
        {
            get { return NoteItem != null ? NoteItem.PlainText : _text; }
            set
            {
                if (NoteItem != null)
                    NoteItem.PlainText = value;
                else
                    _text = value;

                OnPropertyChanged("Text");
            }
        }

        public bool IsReadonly
        {
            get
            {
                // True while a revision is selected for viewing, or when there is no note at all,
                // as with the string constructor.
                return SelectedRevision != null || IsEmptyNote;
            }
        }

        public bool IsEmptyNote
        {
            get
            {
                return NoteItem == null;
            }
        }

        public void Save(INotesProvider notesProvider)
        {
            _saving = true;
            // Disposable.Create runs its action on dispose, so _saving is reset even if the
            // provider's Save throws.
            using (Disposable.Create(() =>
            {
                _saving = false;
            }))
            {
                notesProvider.Save(NoteItem);
                // Tells bindings to re-read the sorted Revisions after the save; this is raised
                // only if the provider's Save returns normally.
                OnPropertyChanged("Revisions");
            }
        }
    }
}
