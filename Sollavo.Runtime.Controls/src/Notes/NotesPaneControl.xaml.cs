/*
 * Code-behind for a notes pane that passes tree selection, tree mouse-ups and editor edits to the
 * view model in DataContext. On load it collapses the history expander and queues focus on the
 * title.
 */
using Sollavo.Runtime.Controls.Notes.ViewModels;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollavo.Runtime.Controls.Notes
{
    /// <summary>
    /// Interaction logic for NotesPaneControl.xaml
    /// </summary>
    public partial class NotesPaneControl : UserControl
    {
        /// <summary>
        /// Wraps DataContext. The getter returns null when DataContext holds some other type.
        /// </summary>
        public NotesPaneControlViewModel ViewModel { get => DataContext as NotesPaneControlViewModel; set => DataContext = value; }

        public NotesPaneControl()
        {
            InitializeComponent();
        }

        private void NotesTreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            ViewModel?.SelecteNote(e.NewValue as NoteItemViewModel);
        }

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            expanderHistory.IsExpanded = false;

            // Queued on the dispatcher, so focus and select-all run after this Loaded handler
            // returns.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.NoteTitle.Focus();
                this.NoteTitle.SelectAll();
            }));

        }

        /// <summary>
        /// Clicking the already selected item raises no selection change, so mouse-up passes the
        /// selection again.
        /// </summary>
        private void NotesTreeMouseUp(object sender, MouseButtonEventArgs e)
        {
            ViewModel.SelecteNote(notesTree.SelectedItem as NoteItemViewModel);
        }

        private void NoteEditorTextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel?.NoteTextChanged();
        }
    }
}
