/*
 * Drives a notes pane: it loads notes from a provider, groups them into a two-level tree, keeps
 * one note selected, shows that note's text or a chosen revision's text in a FlowDocument, and
 * writes edits back through the provider. Selection runs through SelecteNote. It swaps
 * SelectedNote, saving the previous note if it needs it, refreshes the document, re-evaluates each
 * command's CanExecute and navigates the formset to the note's referenced id. _selectedNodeDirty
 * is the shared dirty flag: text, name and flag edits set it, and saves and selection changes
 * clear it. _ignoreNoteTextChanged and _selectingNote suppress that flag and revision reactions
 * while the view model writes itself. Update builds the flat list that next, previous and delete
 * depend on, so it must run first.
 */
namespace Sollavo.Runtime.Controls.Notes.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;
    using Core.Model;
    using Prism.Commands;
    using Runtime.Notes;
    using Runtime.UI;

    public class NotesPaneControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts with an empty handler, so the event always has at least one subscriber.
        /// </summary>
        public event EventHandler CloseNotes = (a, b) => { };

        /// <summary>
        /// Set by text, name, IsPermanent and NeedsReview edits; read by NoteNeedsSave to decide
        /// whether leaving a note saves it.
        /// </summary>
        private bool _selectedNodeDirty;
        private bool _ignoreNoteTextChanged;
        private NoteItemViewModel _selectedNote;
        private readonly INotesProvider _notesProvider;
        private readonly IFormsetNavigationService _navigationService;
        /// <summary>
        /// Null until Update runs; holds the depth-first order used by next and previous
        /// navigation.
        /// </summary>
        private List<NoteItemViewModel> _flattenNoteItems;
        /// <summary>
        /// True only inside SelecteNote, so property changes raised by the selection itself are
        /// ignored.
        /// </summary>
        private bool _selectingNote;
        
        public string NotesSource => _notesProvider.GetSourceName();

        private FlowDocument _document = new FlowDocument();
        private readonly ObservableCollection<NoteItemViewModel> _allNotes = new ObservableCollection<NoteItemViewModel>();

        public FlowDocument Document
        {
            get => _document;
            set
            {
                _document = value;
                OnPropertyChanged(nameof(Document));
            }
        }

        /// <summary>
        /// Represents all notes.
        /// </summary>
        public ObservableCollection<NoteItemViewModel> AllNotes => _allNotes;

        public ICommand CloseNotesPaneCommand { get; private set; }
        public DelegateCommand<object> SaveNoteCommand { get; private set; }
        public DelegateCommand<object> DeleteNoteCommand { get; private set; }
        public DelegateCommand<object> NextNoteCommand { get; private set; }
        public DelegateCommand<object> PreviousNoteCommand { get; private set; }

        public NoteItemViewModel SelectedNote
        {
            get => _selectedNote;
            set
            {
                // The outgoing note is unhooked and saved first, while SelectedNote still points
                // at it, because SaveNote reads SelectedNote and the current document text.
                if (_selectedNote != null)
                {
                    _selectedNote.PropertyChanged -= SelectedNotePropertyChanged;
                    _selectedNote.SelectingRevision -= SelectingNoteRevision;

                    if (NoteNeedsSave())
                        SaveNote();
                }

                _selectedNote = value;

                OnPropertyChanged(nameof(SelectedNote));

                if (_selectedNote == null)
                    return;

                _selectedNote.PropertyChanged += SelectedNotePropertyChanged;
                _selectedNote.SelectingRevision += SelectingNoteRevision;

                // The new note always opens on its live text rather than on a revision; any
                // resulting SelectedRevision change is ignored while _selectingNote is set.
                _selectedNote.SelectedRevision = null;
                _selectedNodeDirty = false;
            }
        }

        public bool IsPermanent
        {
            get
            {
                // While a revision is shown, the flag comes from that revision; otherwise it comes
                // from the note itself.
                if (SelectedNote != null && !SelectedNote.IsEmptyNote)
                    return SelectedNote.SelectedRevision != null ? SelectedNote.SelectedRevision.IsPermanent : SelectedNote.NoteItem.IsPermanent;

                return false;
            }
            set
            {
                // Only the live note can be changed, so writes made while a revision is shown, or
                // with no real note selected, are ignored.
                if (SelectedNote == null || SelectedNote.IsEmptyNote || SelectedNote.SelectedRevision != null)
                    return;

                SelectedNote.NoteItem.IsPermanent = value;
                _selectedNodeDirty = true;
            }
        }

        public bool NeedsReview
        {
            get
            {
                if (SelectedNote != null && !SelectedNote.IsEmptyNote)
                    return SelectedNote.SelectedRevision != null ? SelectedNote.SelectedRevision.NeedsReview : SelectedNote.NoteItem.NeedsReview;

                return false;
            }
            set
            {
                if (SelectedNote == null || SelectedNote.IsEmptyNote || SelectedNote.SelectedRevision != null)
                    return;

                SelectedNote.NoteItem.NeedsReview = value;
                _selectedNodeDirty = true;
            }
        }

        protected virtual void OnCloseNotes() => CloseNotes?.Invoke(this, new EventArgs());

        public NotesPaneControlViewModel(INotesProvider notesProvider, IFormsetNavigationService navigationService)
        {
            _notesProvider = notesProvider;
            _navigationService = navigationService;
            
            CloseNotesPaneCommand = new DelegateCommand<object>(CloseNotesPane);

            SaveNoteCommand = new DelegateCommand<object>(HandleSaveNoteCommand, CanSaveNote);
            DeleteNoteCommand = new DelegateCommand<object>(DeleteNote, CanDeleteNote);
            NextNoteCommand = new DelegateCommand<object>(MoveNextNote, CanMoveNext);
            PreviousNoteCommand = new DelegateCommand<object>(MovePreviousNote, CanMovePrevious);
        }

        private bool CanDeleteNote(object arg) => SelectedNote != null && !SelectedNote.IsEmptyNote;

        private bool CanSaveNote(object arg) => SelectedNote != null && !SelectedNote.IsEmptyNote;

        private void CloseNotesPane(object unused)
        {
            if (NoteNeedsSave())
                SaveNote();

            _selectedNodeDirty = false;
            OnCloseNotes();
        }

        private void HandleSaveNoteCommand(object unused) => SaveNote();

        private void SaveNote()
        {
            SaveDocumentContent();

            SelectedNote.Save(_notesProvider);

            _selectedNodeDirty = false;
        }

        /// <summary>
        /// A new note with no revisions counts as needing a save even when nothing was edited.
        /// </summary>
        private bool NoteNeedsSave() => SelectedNote != null && !SelectedNote.IsEmptyNote && (_selectedNodeDirty || IsNewNote());

        /// <summary>
        /// With no selection this compares null to 0, which is false.
        /// </summary>
        private bool IsNewNote() => SelectedNote?.Revisions.Count() == 0;

        private void DeleteNote(object unused)
        {
            var noteToDelete = SelectedNote;

            // The provider deletes first; the tree and flat list are then updated to match.
            _notesProvider.Delete(noteToDelete.NoteItem);

            // The deleted note is released without being stored again, then the selection is cleared.
            noteToDelete.PropertyChanged -= SelectedNotePropertyChanged;
            noteToDelete.SelectingRevision -= SelectingNoteRevision;
            _selectedNote = null;
            _selectedNodeDirty = false;
            // Going through SelecteNote with null clears the document binding, refreshes
            // CanExecute and skips navigation.
            SelecteNote(null);

            // The group view model is found by matching its Name to the note's Group; without a
            // match, the tree and flat list keep the entry.
            var parent = AllNotes.FirstOrDefault(n => n.Name == noteToDelete.NoteItem.Group);

            if (parent == null)
                return;

            parent.RemoveChild(noteToDelete);

            _flattenNoteItems.Remove(noteToDelete);

            // A group left with no children is removed from both the tree and the flat list.
            if (parent.Children.Count == 0)
            {
                AllNotes.Remove(parent);
                _flattenNoteItems.Remove(parent);
            }
        }

        private void MoveNextNote(object unused)
        {
            var currentIndex = _flattenNoteItems.IndexOf(SelectedNote);

            // The index plus 1 is in range only when CanMoveNext holds, that is, when the note is
            // not last.
            if (currentIndex >= 0)
                _flattenNoteItems[currentIndex + 1].IsSelected = true;
        }

        private void NavigateToSelectedNote()
        {
            if (SelectedNote == null || SelectedNote.IsEmptyNote)
                return;

            _navigationService.NavigateTo(SelectedNote.NoteItem.ReferencedId);
        }

        private bool CanMoveNext(object unused)
        {
            if (_flattenNoteItems != null && _flattenNoteItems.Count > 0 && SelectedNote != null)
            {
                var currentIndex = _flattenNoteItems.IndexOf(SelectedNote);

                // Example: in a flat list of 3 notes, indexes 0 and 1 can move next, and index 2,
                // or a note not in the list, cannot.
                if (currentIndex < _flattenNoteItems.Count - 1 && currentIndex > -1)
                    return true;
            }

            return false;
        }

        private void MovePreviousNote(object unused)
        {
            var currentIndex = _flattenNoteItems.IndexOf(SelectedNote);

            // The index minus 1 is in range only when CanMovePrevious holds, that is, when the
            // index is above 0.
            if (currentIndex >= 0)
                _flattenNoteItems[currentIndex - 1].IsSelected = true;
        }

        private bool CanMovePrevious(object unused)
        {
            if (_flattenNoteItems != null && _flattenNoteItems.Count > 0 && SelectedNote != null && _flattenNoteItems.IndexOf(SelectedNote) > 0)
                return true;

            return false;
        }

        public void Update(bool autoCreate)
        {
            if (_notesProvider == null)
                return;

            // The tree is cleared before the provider is asked, so a null result leaves the pane
            // empty.
            AllNotes.Clear();
            var notes = _notesProvider.GetAll(autoCreate);

            if (notes == null)
                return;

            // Notes are grouped by their Group value. Each group becomes a parent view model
            // holding one child per note, and each child's initial IsSelected comes from the
            // provider's IsActive.
            var topLevelNotes =
                from note in notes
                group note by new { note.Group } into noteGroup
                select new
                {
                    templateGroup = noteGroup,
                    childList =
                        from note in noteGroup
                        select new NoteItemViewModel(note) { IsSelected = _notesProvider.IsActive(note) }
                }
                into a
                select new NoteItemViewModel(a.templateGroup.Key.Group, a.childList.ToArray());

            AllNotes.AddRange(topLevelNotes.ToArray());

            // The first group is then marked selected, in addition to any children the provider
            // marked active.
            if (AllNotes.Count() > 0)
                AllNotes.First().IsSelected = true;

            _flattenNoteItems = FlattenNoteItems(AllNotes);

            OnPropertyChanged(nameof(AllNotes));
            OnPropertyChanged(nameof(NotesSource));
        }

        private static List<NoteItemViewModel> FlattenNoteItems(IEnumerable<NoteItemViewModel> noteItems)
        {
            // Pre-order walk: for groups A(a1, a2) and B(b1), the order is A, a1, a2, B, b1.
            // Entries whose IsEmptyNote is true are left out, but their children are still
            // visited.
            var flattenNoteItems = new List<NoteItemViewModel>();

            if (noteItems != null)
            {
                foreach (var noteItem in noteItems)
                {
                    if (!noteItem.IsEmptyNote)
                        flattenNoteItems.Add(noteItem);

                    flattenNoteItems.AddRange(FlattenNoteItems(noteItem.Children));
                }
            }

            return flattenNoteItems;
        }

        internal void SelecteNote(NoteItemViewModel note)
        {
            _selectingNote = true;

            // The Disposable resets _selectingNote when the block exits, even if an exception is
            // thrown.
            using (Disposable.Create(() => _selectingNote = false))
            {
                SelectedNote = note;
                SetDocumentContent();

                // CanExecute for all four commands depends on SelectedNote and its list position,
                // so each must be re-evaluated after the swap.
                PreviousNoteCommand.RaiseCanExecuteChanged();
                NextNoteCommand.RaiseCanExecuteChanged();
                SaveNoteCommand.RaiseCanExecuteChanged();
                DeleteNoteCommand.RaiseCanExecuteChanged();

                NavigateToSelectedNote();
            }
        }

        internal void NoteTextChanged()
        {
            // Text written by SetDocumentContent is not treated as a user edit.
            if (!_ignoreNoteTextChanged)
                _selectedNodeDirty = true;
        }

        private void SelectedNotePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_selectingNote)
                return;

            // Switching revisions reloads the document with the chosen revision's text or with the
            // live text.
            if (e.PropertyName == "SelectedRevision")
                SelectedNoteRevisionChanged();

            if (e.PropertyName == nameof(NoteItemViewModel.Name))
                _selectedNodeDirty = true;
        }

        private void SelectedNoteRevisionChanged()
        {
            SetDocumentContent();
        }

        private void SelectingNoteRevision(object sender, EventArgs eventArgs)
        {
            // Runs before a revision switch, so unsaved edits in the document reach the live note
            // before they are replaced.
            SaveDocumentContent();
        }

        private void SaveDocumentContent()
        {
            // The document goes into Text only when it shows the live note, so a displayed
            // revision never overwrites it; read-only notes are skipped as well.
            if (SelectedNote != null && !SelectedNote.IsReadonly && SelectedNote.SelectedRevision == null)
                SelectedNote.Text = GetDocumentContent();
        }

        private void SetDocumentContent()
        {
            // Raised even with no selection, so the bound checkboxes fall back to false.
            OnPropertyChanged(nameof(IsPermanent));
            OnPropertyChanged(nameof(NeedsReview));

            if (SelectedNote == null)
                return;

            var noteText = SelectedNote.SelectedRevision == null ? SelectedNote.Text : SelectedNote.SelectedRevision.PlainText;

            SetDocumentContent(noteText);
        }

        private void SetDocumentContent(string noteText)
        {
            // Replacing the whole range fires the document's text change, which would otherwise
            // mark the note dirty.
            _ignoreNoteTextChanged = true;

            noteText = noteText ?? string.Empty;

            // The whole document is replaced with plain text, so any formatting is discarded.
            var documentRange = new TextRange(Document.ContentStart, Document.ContentEnd);
            documentRange.Text = noteText;

            _ignoreNoteTextChanged = false;
        }

        private string GetDocumentContent()
        {
            var documentRange = new TextRange(Document.ContentStart, Document.ContentEnd);
            return documentRange.Text;
        }
    }
}
