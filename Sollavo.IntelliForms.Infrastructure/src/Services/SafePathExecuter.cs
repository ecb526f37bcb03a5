/*
 * Runs async actions and turns I/O failures into a prompt to choose another saved data path.
 * DoAsync<T> loops: a result becomes Success, and any non-I/O exception becomes Failure at once.
 * An IOException, including one that is the first inner exception of an AggregateException, shows
 * a two-button message box. Cancel returns Failure. Otherwise the data path command runs and
 * pending operations are awaited. The method then returns Failure, or retries if that was
 * requested. The non-generic overload adapts a plain Task action and can rethrow the failure.
 */
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.UI;
using Sollavo.UI.Wpf.UI;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Sollavo.IntelliForms.Infrastructure.Services
{
    [Export(typeof(ISafePathExecuter))]
    public class SafePathExecuter : ISafePathExecuter
    {
        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();
        private readonly IMessagePresenter _messagePresenter;
        /// <summary>
        /// Awaited after the data path command runs; falls back to a dispatcher yield when MEF
        /// supplies no Func&lt;Task&gt;.
        /// </summary>
        private readonly Func<Task> _waitForPendingOperations;

        /// <summary>
        /// Property import by contract name, so it is set by MEF after construction and may still
        /// be null when DoAsync runs.
        /// </summary>
        [Import("ChangeDataPathCommand", typeof(System.Windows.Input.ICommand))]
        public System.Windows.Input.ICommand ChangeDataPathCommand { get; set; }

        [ImportingConstructor]
        public SafePathExecuter(IMessagePresenter messagePresenter, [Import(AllowDefault = true)] Func<Task> waitForPendingOperations)
        {
            _messagePresenter = messagePresenter;

            // Yields the current thread so that pending dispatcher operations can run.
            async Task YieldAsDefault()
            {
                await Dispatcher.Yield();
            }

            _waitForPendingOperations = waitForPendingOperations ?? YieldAsDefault;
        }

        /// <summary>
        /// Lets the action call JumpToError to force the "path not available" handling. It throws
        /// the exact IOException instance that DoAsync created for this call.
        /// </summary>
        private class SafeExecuterContext : ISafeExecuterContext
        {
            private readonly Exception _toThrowWhenJumpToError;

            public SafeExecuterContext(Exception toThrowWhenJumpToError)
            {
                _toThrowWhenJumpToError = toThrowWhenJumpToError;
            }

            public void JumpToError()
            {
                throw _toThrowWhenJumpToError;
            }
        }

        public async Task<Result<T>> DoAsync<T>(Func<ISafeExecuterContext, Task<T>> action, bool retryAfterLocationChange = false)
        {
#pragma warning disable VSTHRD010 // Invoke single-threaded types on Main thread
            // One instance per call. It is compared by reference below, so a JumpToError is not
            // logged as a real I/O fault, even when it is thrown again on a later retry.
            var noLocationExceptionCreated = new IOException();
            var safeExecutionContext = new SafeExecuterContext(noLocationExceptionCreated);
            Exception lastException = null;

            while (true)
            {
                try
                {
                    try
                    {
                        return new Result<T>.Success(await action(safeExecutionContext));
                    }
                    catch (AggregateException exception)
                    {
                        // Rethrowing only the first flattened inner exception lets a wrapped
                        // IOException reach the IOException handler below. Any other inner
                        // exceptions are dropped.
                        throw exception.Flatten().InnerExceptions[0];
                    }
                }
                catch (IOException exception)
                {
                    if (exception != noLocationExceptionCreated)
                    {
                        Logger.WarnException("Could not execute action", exception);
                    }

                    // Each button's Tag is what the response is checked against.
                    var buttons = new ButtonBase[]
                        {
                            new Button { IsDefault = true, Content = "_Select Another Location", Tag = "SelectAnotherLocation" },
                            new Button { IsCancel = true, Content = "_Cancel", Tag = "Cancel" },
                        };

                    using (new SuspendCurrentCursor())
                    {
                        var response = _messagePresenter.ShowMessageBox("The Saved Data Path is not available.\n\nSelect another data path or click Cancel and try the action again after reconnecting to the Saved Data Path.", "Saved Data Path Not Available", SollavoDialogIcons.Warning, buttons);

                        // A null response, meaning no button was chosen, is treated the same as
                        // Cancel.
                        if (response == null || response.Tag.Equals("Cancel"))
                        {
                            return new Result<T>.Failure(exception);
                        }

                        lastException = exception;
                    }
                }
                catch (Exception exception)
                {
                    return new Result<T>.Failure(exception);
                }

                // Reached only after the user chose Select Another Location. The command runs only
                // if it was imported and CanExecute(null) allows it.
                using (new SuspendCurrentCursor())
                {
                    // Give the user an opportunity to select a different data path.
                    if (ChangeDataPathCommand != null && ChangeDataPathCommand.CanExecute(null))
                    {
                        ChangeDataPathCommand.Execute(null);
                    }
                }

                // Let pending operations complete before continuing.
                await _waitForPendingOperations();

                // Example: with retry off, the action throws IOException, the user picks another
                // location, the command runs, and Failure still carries that original IOException.
                if (!retryAfterLocationChange)
                {
                    return new Result<T>.Failure(lastException);
                }

                // Attempt to execute the operation again.
                lastException = null;
            }
        }

        /// <summary>
        /// Adapts a Task-returning action to DoAsync&lt;T&gt; by returning Unit.Default, so the
        /// same retry and dialog handling applies.
        /// </summary>
        public async Task<Result<Unit>> DoAsync(Func<ISafeExecuterContext, Task> action, bool retryAfterLocationChange = false, bool throwExceptionOnError = false)
        {
            var result = await DoAsync(async context =>
                           {
                               await action(context);
                               return Unit.Default;
                           },
                           retryAfterLocationChange);
            // With throwExceptionOnError a failure is rethrown rather than only reported.
            if (throwExceptionOnError && result.IsFailure && result.Exception != null)
                throw result.Exception;
            return result;
#pragma warning restore VSTHRD010 // Invoke single-threaded types on Main thread
        }
    }
}
