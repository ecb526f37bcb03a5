/*
 * Routes the sheet's mouse events into four Rx subjects so other code can observe left-button-up,
 * move, enter and leave, and drives a hover-note timer alongside them. Entering the sheet creates
 * a one-shot 100 ms timer tied to the current dispatcher, each move stores the point and sheet and
 * starts it, leaving stops it, and Close tears it down along with the subjects. When the timer
 * fires, the work is posted back to the dispatcher, the cell range under the stored point is
 * hit-tested, and a new valid range becomes the sheet's hover selection. Every note-timer step
 * runs through a wrapper that logs and swallows exceptions.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Reactive.Subjects;
using System.Timers;
using System.Windows.Threading;
using Gibraltar.Agent;
using Sollavo.Runtime.UI;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.UI.Views.Interactivity;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
    public class IfAppSheetUiEventHandler : ClientAppSheetUiEventHandler
    {
        /// <summary>
        /// Created in the constructor and disposed in Close, so events must not be pushed through
        /// them after Close.
        /// </summary>
        private readonly Subject<Tuple<MouseButtonEventArgs, Point>> _mouseLeftButtonUp;
        private readonly Subject<Tuple<MouseEventArgs, Point>> _mouseMove;
        private readonly Subject<MouseEventArgs> _mouseLeave;
        private readonly Subject<MouseEventArgs> _mouseEnter;

        /// <summary>
        /// Null until the pointer first enters the sheet and again after cleanup; Start, Stop and
        /// Cleanup all return early while it is null.
        /// </summary>
        private Timer _noteTimer;
        private Dispatcher _noteDispatcher;
        /// <summary>
        /// Point and sheet stored by the latest MouseMove and read when the timer ticks.
        /// </summary>
        private Point _mousePoint;
        /// <summary>
        /// Cleared on leave, after a tick is handled and at cleanup, which turns any later tick
        /// into a no-op.
        /// </summary>
        private SheetViewModel _noteContext;
        /// <summary>
        /// Last range applied as hover selection; it is kept across Stop and cleanup, so a tick
        /// over an equal range is skipped.
        /// </summary>
        private MatrixRange _currentRange;
        /// <summary>
        /// Set only while CleanupNoteTimer runs, so Start, Stop, Cleanup and tick handling called
        /// during teardown do nothing.
        /// </summary>
        private bool _disposingTimer;

        public IObservable<Tuple<MouseButtonEventArgs, Point>> OnMouseLeftButtonUp
        {
            get { return this._mouseLeftButtonUp; }
        }

        public IObservable<Tuple<MouseEventArgs, Point>> OnMouseMove
        {
            get { return this._mouseMove; }
        }

        public IObservable<MouseEventArgs> OnMouseLeave
        {
            get { return this._mouseLeave; }
        }

        public IObservable<MouseEventArgs> OnMouseEnter
        {
            get { return this._mouseEnter; }
        }

        public IfAppSheetUiEventHandler()
        {
            this._mouseLeftButtonUp = new Subject<Tuple<MouseButtonEventArgs, Point>>();
            this._mouseMove = new Subject<Tuple<MouseEventArgs, Point>>();
            this._mouseLeave = new Subject<MouseEventArgs>();
            this._mouseEnter = new Subject<MouseEventArgs>();
        }

        public void Close()
        {
            // The timer is torn down first, so a tick that was already queued finds no timer and
            // context.
            InvokeNoteMethodSafe(CleanupNoteTimer);
            this._mouseLeftButtonUp.Dispose();
            this._mouseMove.Dispose();
            this._mouseLeave.Dispose();
            this._mouseEnter.Dispose();
        }

        public override void MouseDoubleClick(SheetViewModel model, MouseButtonEventArgs e, Point pt)
        {
        }

        public override void LeftButtonUp(SheetViewModel model, MouseButtonEventArgs e, Point pt)
        {
            // Observers see the click before the checkbox value is flipped.
            this._mouseLeftButtonUp.OnNext(Tuple.Create(e, pt));
            FlipValueIfCheckBox(model, pt);
        }

        public override void MouseMove(SheetViewModel context, MouseEventArgs args, Point pt)
        {
            // The tick uses whichever point and sheet were stored last.
            InvokeNoteMethodSafe(() => StartNoteTimer(context, pt));
            this._mouseMove.OnNext(Tuple.Create(args, pt));
            base.MouseMove(context, args, pt);
        }

        public override void MouseLeave(SheetViewModel context, MouseEventArgs e)
        {
            // Dropping the context makes a tick that was already queued return without
            // hit-testing.
            InvokeNoteMethodSafe(StopNoteTimer);
            this._mouseLeave.OnNext(e);
            base.MouseLeave(context, e);
        }

        public override void MouseEnter(SheetViewModel context, MouseEventArgs e)
        {
            // The dispatcher captured here is the thread that raises the mouse events, and tick
            // work is later posted back to it.
            InvokeNoteMethodSafe(InitializeNoteTimer);
            this._mouseEnter.OnNext(e);
            base.MouseEnter(context, e);
        }

        public event EventHandler<CancelEventArgs> NavigatingTab;
        /// <summary>
        /// Any subscriber that sets Cancel makes this return Cancel without asking the base class.
        /// </summary>
        public override NavigationResult NavigateTab(SheetViewModel model)
        {
            var handler = NavigatingTab;
            if (handler != null)
            {
                var e = new CancelEventArgs();
                handler(this, e);
                if (e.Cancel) return NavigationResult.Cancel;
            }

            return base.NavigateTab(model);
        }

        #region Notes Methods

        private void InitializeNoteTimer()
        {
            // One-shot 100 ms timer. Without a synchronizing object, Elapsed runs on a thread-pool
            // thread, not the UI thread, so the handler posts the work to this dispatcher.
            this._noteDispatcher = Dispatcher.CurrentDispatcher;
            this._noteTimer = new Timer(100)
            {
                AutoReset = false,
            };
            this._noteTimer.Elapsed += OnNoteTimerElapsed;          
        }

        private void StartNoteTimer(SheetViewModel context, Point pt)
        {
            if (this._noteTimer == null || this._disposingTimer)
                return;

            this._mousePoint = pt;
            this._noteContext = context;
            this._noteTimer.Start();
        }

        private void StopNoteTimer()
        {
            if (this._noteTimer == null || this._disposingTimer)
                return;

            this._noteContext = null;
            this._noteTimer.Stop();
        }
        
        /// <summary>
        /// Clears the hover selection, then drops the context, stops, unhooks, closes and disposes
        /// the timer. If ClearSelection throws, the finally block still resets the flag and the
        /// wrapper logs the exception, but the timer stays alive.
        /// </summary>
        private void CleanupNoteTimer()
        {
            if (this._noteTimer == null || this._disposingTimer)
                return;

            try
            {
                this._disposingTimer = true;
                this._noteContext?.MouseHoverSelection.ClearSelection();
                this._noteContext = null;
                this._noteTimer.Stop();
                this._noteTimer.Elapsed -= OnNoteTimerElapsed;
                this._noteTimer.Close();
                this._noteTimer.Dispose();
                this._noteTimer = null;
            }
            finally
            {
                this._disposingTimer = false;
            }
        }

        private void OnNoteTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a pool thread, so the dispatcher is copied to a local and the tick
            // is queued there, again through the exception wrapper.
            var dispatcher = this._noteDispatcher;
            if (dispatcher != null)
                dispatcher.BeginInvoke(new Action(() => InvokeNoteMethodSafe(NoteTimerElapsed)));
        }

        private void NoteTimerElapsed()
        {
            var timer = this._noteTimer; // React subscription might call cleanup
            var context = this._noteContext;
            if (context == null || timer == null || this._disposingTimer)
                return;

            // Stopping prevents a second tick for the same move; HitTestCell returns the range
            // under the stored point.
            timer.Stop();
            MatrixPos _;
            MatrixRange range;
            context.HitTestCell(this._mousePoint, out _, out range);
            // Example: moving within one merged range yields a range equal to _currentRange, so
            // the selection is not set again; an invalid range (no cell) leaves the old selection
            // in place.
            if (!range.Equals(this._currentRange) && !range.Invalid)
            {
                context.MouseHoverSelection.SetSelection(range);
                this._currentRange = range;
            }

            // The stored point is used once; the next hover needs a new MouseMove.
            this._noteContext = null;
        }

        private void InvokeNoteMethodSafe(Action action)
        {
            try
            {
                action();              
            }
            catch (Exception e)
            {
                 // Logged in queued mode so the failure does not stop mouse handling.
                 Log.Warning(e, LogWriteMode.Queued, "User Notes", "Crashed while trying to display tooltip notes.", "Exception was swallowed and processing continued.");
            }
        }

        #endregion
    }
}
