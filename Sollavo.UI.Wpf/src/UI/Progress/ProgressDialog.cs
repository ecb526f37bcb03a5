/*
 * Hosts a ProgressViewModel<T> in a dialog window and routes the ways of ending it through the
 * view model. Cancel/Close button clicks, close attempts on the window, the cancel-and-close
 * command and the view model's RequestClose event each lead to one of three outcomes: cancelling
 * the running operation, raising the view model's DialogClosedEvent, or closing the window. The
 * _closingOrClosed flag is shared across these paths so that Close is not called again once the
 * window is closing or closed. OnRendered emits whenever the content-rendered handler runs, so
 * callers can start work once the dialog is on screen.
 */
using System;
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;
using Prism.Commands;

namespace Sollavo.UI.Wpf.UI.Progress
{
    public class ProgressDialog<T> : BaseProgressDialog
    {
        private readonly ProgressViewModel<T> _viewModel;
        private readonly Subject<Unit> _rendered = new Subject<Unit>();
        private bool _closingOrClosed;

        public IObservable<Unit> OnRendered => _rendered;

        public ProgressDialog(ProgressViewModel<T> viewModel)
        {
            // Marks the window as closed whatever closed it, so a later RequestClose from the view
            // model does not call Close again.
            Closed += (s, e) => _closingOrClosed = true;
            _viewModel = viewModel;
            _viewModel.RequestClose += (s, e) => InternalClose();
            DataContext = viewModel;
            CancelAndCloseCommand = new DelegateCommand<object>(_ => CancelAndClose());
        }

        protected override void button_Click(object sender, RoutedEventArgs e)
        {
            // Only cancel buttons and buttons without a command are handled here; a non-cancel
            // button bound to a command is left to that command.
            if (!(e.OriginalSource is Button button) || !button.IsCancel && button.Command != null)
            {
                return;
            }

            // Once the operation is complete the button acts as Close; before that it acts as
            // Cancel and leaves the window open.
            if (_viewModel.OverallComplete)
            {
                if (_viewModel.CanExecuteDialogClosedEvent)
                {
                    _viewModel.ExecuteDialogClosedEvent();
                }
                else
                {
                    InternalClose();
                }
            }
            else
            {
                _viewModel.CancelOperation();
            }
        }

        protected override void StandardDialog_ContentRendered(object sender, EventArgs e)
        {
            _rendered.OnNext(Unit.Default);
        }

        protected override void StandardDialog_Closing(object sender, CancelEventArgs e)
        {
            _closingOrClosed = true;

            // While the operation is still running, the window stays open if the view model
            // refuses the cancel.
            if (!_viewModel.OverallComplete && !_viewModel.CancelOperation())
            {
                e.Cancel = true;
            }

            // When DialogClosedEvent subscribers own the closing, this close is always stopped and
            // left to them; ExecuteDialogClosedEvent clears the flag, so a later close attempt
            // proceeds normally.
            if (_viewModel.CanExecuteDialogClosedEvent)
            {
                e.Cancel = true;
                _viewModel.ExecuteDialogClosedEvent();
            }

            // A stopped close must clear the flag, or InternalClose would refuse every later
            // close.
            if (e.Cancel)
            {
                _closingOrClosed = false;
            }

            if (Owner != null)
            {
                Owner.Activate();
            }
        }

        private void CancelAndClose()
        {
            if (!_viewModel.OverallComplete && !_viewModel.CancelOperation())
            {
                return;
            }

            InternalClose();
        }

        /// <summary>
        /// Repeated close requests return early, and any exception from Close is swallowed so a
        /// close request never propagates an error.
        /// </summary>
        protected virtual void InternalClose()
        {
            try
            {
                if (_closingOrClosed)
                {
                    return;
                }

                Close();
                _closingOrClosed = true;
            }
            catch (Exception)
            {
            }
        }
    }
}
