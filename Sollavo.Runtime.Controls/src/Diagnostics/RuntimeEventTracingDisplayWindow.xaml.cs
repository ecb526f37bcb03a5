/*
 * Window that lists runtime events from the inspected formset in a grid backed by a DataTable.
 * Events may arrive on any thread: each one is queued, and a drain of the queue is scheduled on
 * the window's dispatcher at context-idle priority, where rows are added in batches. The
 * subscription is made when the window is displayed and disposed when it closes.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Windows;
using System.Windows.Threading;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Controls.Diagnostics
{
    public partial class RuntimeEventTracingDisplayWindow : Window, IEventWindow
    {
        private readonly ConcurrentQueue<RuntimeEvent> _eventQueue = new ConcurrentQueue<RuntimeEvent>();
        private IDisposable _eventSubscription;
        private readonly DataTable _events;
        /// <summary>
        /// Keeps counting across Clear, so row ids stay unique after the grid is emptied.
        /// </summary>
        private int _eventSequence;

        public RuntimeEventTracingDisplayWindow()
        {
            _events = new DataTable("Events");
            _events.Columns.Add("Id", typeof(int));
            _events.Columns.Add("EventType", typeof(string));
            _events.Columns.Add("Message", typeof(string));
            _events.Columns.Add("Context", typeof(string));
            InitializeComponent();
            EventDataGrid.ItemsSource = _events.DefaultView;
            EventDataGrid.DataContext = _events;
        }

        public InspectorCommandContext InspectorContext { get; set; }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // A cancelled close keeps the window and its subscription alive.
            if (!e.Cancel) DisposeEventSubscription();
        }

        /// <summary>
        /// Shows the window, which lists the inspected formset's runtime events from then on.
        /// </summary>
        public void Display()
        {
            // Subscribes only once; without an inspector the window is shown but receives no
            // events.
            if (_eventSubscription == null && InspectorContext?.Inspector != null)
                _eventSubscription = InspectorContext.Inspector.RuntimeEvents.Subscribe(HandleEvent);
            Show();
        }

        private void DisposeEventSubscription()
        {
            if (_eventSubscription == null)
                return;

            _eventSubscription.Dispose();
            _eventSubscription = null;
        }

        private void ClearButtonClick(object sender, RoutedEventArgs e)
        {
            _events.Clear();
        }

        private void HandleEvent(RuntimeEvent rtEvent)
        {
            _eventQueue.Enqueue(rtEvent);
            // One drain is scheduled per event, and later drains find the queue already empty and
            // do nothing.
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() => PostQueuedEvents()));
        }

        private void PostQueuedEvents()
        {
            var processed = 0;
            var dirty = false;
            while (_eventQueue.Count > 0)
            {
                processed++;
                RuntimeEvent rtEvent;
                if (_eventQueue.TryDequeue(out rtEvent))
                {
                    var row = _events.NewRow();
                    row[0] = ++_eventSequence;
                    row[1] = rtEvent.EventType.ToString();
                    row[2] = rtEvent.Message;
                    row[3] = rtEvent.Context.ToCanonicalString();
                    _events.Rows.Add(row);
                    dirty = true;
                }

                // A pass stops after 101 dequeue attempts, leaving the dispatcher free between
                // batches. The rest is picked up by a new pass scheduled below.
                if (processed > 100)
                    break;
            }

            if (dirty)
                _events.AcceptChanges();

            if (_eventQueue.Count > 0)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() => PostQueuedEvents()));
            }
        }
    }
}
