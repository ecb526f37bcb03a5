/*
 * Extends the dictionary-backed metadata in two ways: reads of a missing key fall back to an
 * optional default function, and change events can be held back. PostponeNotifications raises a
 * nesting counter under a lock and returns a disposable. While the counter is above zero,
 * OnMetadataChanged queues each event instead of raising it. Disposing the last outstanding handle
 * replays the queued events in their original order through the base implementation, outside the
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    public class DictionaryMetadataWithDefault : DictionaryMetadata
    {
        /// <summary>
        /// Called on every read of a missing key; its result is never stored, so the function runs
        /// again on each such read.
        /// </summary>
        private readonly Func<MetadataKey,Variant> _defaultProvider;
        private readonly object _disposablesLock = new object ();
        /// <summary>
        /// Count of outstanding PostponeNotifications handles. Nested calls stack, so events flow
        /// again only when it returns to zero.
        /// </summary>
        private int _disposables;
        /// <summary>
        /// Queued events in arrival order. Read and changed only while holding _disposablesLock.
        /// </summary>
        private readonly List<Tuple<MetadataChangeKind, MetadataKey, IMetadataValue>> _pendingNotifications;

        public DictionaryMetadataWithDefault() : this(null)
        {
        }

        public DictionaryMetadataWithDefault(Func<MetadataKey, Variant> defaultProvider)
        {
            _defaultProvider = defaultProvider;
            _pendingNotifications = new List<Tuple<MetadataChangeKind, MetadataKey, IMetadataValue>>();
        }

        public override Variant GetValue(MetadataKey key)
        {
            // A stored entry takes priority even if its value is Unset; the default applies only
            // when no entry exists.
            var rv = GetMetadataValue(key);
            if (rv != null)
            {
                return rv.Value;
            }
            if (_defaultProvider == null)
                return Variant.Unset;
            return _defaultProvider(key);
        }


        protected override void OnMetadataChanged(MetadataChangeKind eventKind, MetadataKey key, IMetadataValue value)
        {
            bool notificationsEnabled = true; 

            // The unlocked check skips the lock when nothing is postponed. The locked re-check
            // catches a handle that was released between the two checks.
            if (_disposables != 0)
            {
                lock (_disposablesLock)
                {
                    if (_disposables != 0)
                    {
                        _pendingNotifications.Add(Tuple.Create(eventKind,key,value));
                        notificationsEnabled = false;
                    }
                }
            }

            if (notificationsEnabled)
            {
                base.OnMetadataChanged(eventKind, key, value);
            }

        }

        public IDisposable PostponeNotifications()
        {
            lock (_disposablesLock)
            {
                _disposables++;
                // The handle runs DisposeNotificationStopper; the Rx Disposable.Create action runs
                // at most once, so disposing a handle twice lowers the counter only once.
                return Disposable.Create(DisposeNotificationStopper);
            }
        }

        private void DisposeNotificationStopper()
        {
            List<Tuple<MetadataChangeKind, MetadataKey, IMetadataValue>> pendingNotifications;
            lock (_disposablesLock)
            {
                _disposables--;
                if (_disposables != 0)
                {
                    return;
                }

                // The queue is copied and cleared inside the lock so the replay below runs without
                // the lock held. A handler that changes this metadata during the replay then goes
                // through OnMetadataChanged normally.
                pendingNotifications = _pendingNotifications.ToList();
                _pendingNotifications.Clear();
            }

            pendingNotifications.ForEach(
                n => { base.OnMetadataChanged(n.Item1, n.Item2, n.Item3); });
        }
    }
}
