using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Sollavo.Metadata
{
    /// <summary>
    /// A dictionary that maps metadata key to metadata value.
    /// </summary>
    public class MetadataCollection : DynamicObject, INotifyPropertyChanged, IMetadata
    {
        /// <summary>
        /// Keys compare by name, ignoring case, so two keys whose names differ only in case share
        /// one slot whatever their DataType.
        /// </summary>
        readonly ConcurrentDictionary<MetadataKey, object?> _values;
        readonly Subject<MetadataKey> _onChanged;
        /// <summary>
        /// Names whose PropertyChanged was held back during suspension. Being a set, a name changed
        /// many times is replayed once.
        /// </summary>
        readonly HashSet<string /* property name */> _missedPropertyNotifications;
        /// <summary>
        /// Nesting depth of SuspendNotifications. Notifications resume only when it returns to
        /// zero.
        /// </summary>
        int _suspended;

        #region Constructors

        /// <summary>
        /// Each entry goes through the indexer, so it is converted, a key's SetValue is used, and
        /// one notification is raised per entry.
        /// </summary>
        public MetadataCollection(IEnumerable<KeyValuePair<MetadataKey, object?>> copyFrom) : this()
        {
            foreach (var kvp in copyFrom)
                this[kvp.Key] = kvp.Value;
        }

        public MetadataCollection()
        {
            _onChanged = new Subject<MetadataKey>();
            _values = new ConcurrentDictionary<MetadataKey, object?>();
            _missedPropertyNotifications = new HashSet<string>();
        }

        #endregion Constructors

        #region Public properties

        public object? this[MetadataKey key]
        {
            get
            {
                // Keys with a getter bypass storage, and their DefaultValue is never returned.
                if (key.GetValue != null)
                    return key.GetValue(this);

                // A missing value yields DefaultValue without storing it.
                return _values.TryGetValue(key, out var inValue) ? inValue : key.DefaultValue;
            }
            set
            {
                var inValue = value;
                // A null value takes the key's DataType as its input type, so the assignability
                // check passes and null is kept unconverted.
                Extensions.ThrowIfCouldNotConvert(MetadataKey.TryConvert(inValue, inValue?.GetType() ?? key.DataType, out inValue, key.DataType, key.TypeConverter, this));

                if (key.SetValue != null)
                    key.SetValue(this, inValue);
                else
                {
                    // The update ignores the old value, so the last write wins.
                    _values.AddOrUpdate(key, inValue, (metadataKey, o) => inValue);
                }

                // OnChanged events during suspension are dropped, not replayed. Only
                // PropertyChanged is queued, inside OnPropertyChanged.
                if (!NotificationsSuspended)
                    _onChanged.OnNext(key);
                // Raised on every set, even when the value is unchanged; "Item[]" for the bindings
                // through the string indexer ([Form_IsMarked]).
                OnPropertyChanged(key.Name);
                OnPropertyChanged("Item[]");
            }
        }

        public object? this[string key]
        {
            get
            {
                // Names resolve through the registry, not through the keys stored here.
                return this[Extensions.ThrowIfKeyNotFound(MetadataKeyRegistry.FindRegisteredKey(key), key)];
            }
            set
            {
                this[Extensions.ThrowIfKeyNotFound(MetadataKeyRegistry.FindRegisteredKey(key), key)] = value;
            }
        }

        /// <summary>
        /// The observable triggered when a metadata value change.
        /// </summary>
        public IObservable<MetadataKey> OnChanged => _onChanged;

        public bool NotificationsSuspended => _suspended != 0;
        #endregion

        #region Collection methods

        /// <summary>
        /// Remove all entries. Functionally equivalent to calling DeleteValue for each metadata key.
        /// </summary>
        public void Clear()
        {
            // Keys are copied first because DeleteValue removes from the dictionary being listed.
            // Keys with a getter are never stored, so they are untouched.
            _values.Keys.ToList().ForEach(DeleteValue);
        }

        /// <summary>
        /// Set the value for the given metadata key.
        /// </summary>
        /// <typeparam name="T">The type of <paramref name="value"/></typeparam>
        /// <param name="key">The key to set. <paramref name="value"/> must be compatible with <paramref name="key"/>'s value type.</param>
        /// <param name="value">The value to set. Must be compatible with <paramref name="key"/>'s value type.</param>
        public void SetValue<T>(MetadataKey<T> key, T value)
        {
            this[key] = value;
        }
        /// <summary>
        /// T does not steer conversion. The indexer always converts to key.DataType.
        /// </summary>
        public void SetValue<T>(MetadataKey key, T value)
        {
            this[key] = value;
        }

        public void SetValue<T>(string key, T value)
        {
            SetValue(Extensions.ThrowIfKeyNotFound(MetadataKeyRegistry.FindRegisteredKey(key), key), value);
        }

        /// <summary>
        /// Returns the value for the given metadata key. Throws if the stored value cannot be converted to
        /// <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The type of the return value</typeparam>
        /// <param name="key">The key to retrieve from</param>
        /// <returns>The value associated with <paramref name="key"/>. If key was missing, returns the key's default value.</returns>
        public T GetValue<T>(MetadataKey<T> key)
        {
            // Without the cast this call would pick this same overload and recurse forever.
            return GetValue<T>((MetadataKey)key);
        }
        public T GetValue<T>(MetadataKey key)
        {
            var inValue = this[key];
            // A second conversion, from the value read to T. Example: DataType int and T long
            // converts the stored int to long.
            Extensions.ThrowIfCouldNotConvert(MetadataKey.TryConvert(inValue, key.DataType, out T outValue, key.TypeConverter, this));
            return outValue;
        }

        public T GetValue<T>(string key)
        {
            return GetValue<T>(Extensions.ThrowIfKeyNotFound(MetadataKeyRegistry.FindRegisteredKey(key), key));
        }

        /// <returns>true if the given key was found in this collection.</returns>
        public bool HasValue(MetadataKey key) => _values.ContainsKey(key);

        /// <summary>
        /// Delete the value associated with the given metadata key. Retrievals will return the key's default value with no type
        /// cast expected.
        /// </summary>
        /// <param name="key">The key for which to delete a value</param>
        public void DeleteValue(MetadataKey key)
        {
            // Absent keys return quietly with no notification.
            if (!_values.TryRemove(key, out var _))
                return;

            // PropertyChanged comes before OnChanged here, the reverse of the setter's order.
            OnPropertyChanged(key.Name);
            if (!NotificationsSuspended)
                _onChanged.OnNext(key);
        }

        #endregion Collection methods

        #region Change notifications

        /// <summary>
        /// Suspend notifications from the OnChange property / PropertyChanged function / DynamicObject function while the 
        /// returned value remains undisposed.
        /// </summary>
        /// <returns>A disposable which you should call Dispose() on once the operation is complete.</returns>
        public IDisposable SuspendNotifications()
        {
            ++_suspended;
            // Disposable.Create runs its action at most once, so disposing the same handle twice
            // decrements only once.
            return Disposable.Create(() =>
            {
                --_suspended;
                if (_suspended == 0)
                {
                    // Only PropertyChanged names are replayed. The copy lets the set be cleared
                    // once all are raised.
                    _missedPropertyNotifications.ToList().ForEach(OnPropertyChanged);
                    _missedPropertyNotifications.Clear();
                }
            });
        }
        #endregion

        #region IEnumerable<KeyValuePair<MetadataKey, object?>>

        /// <summary>
        /// Enumerate all valid metadata keys and corresponding values. Note that the values may be null regardless of the type of key.
        /// </summary>
        public IEnumerator<KeyValuePair<MetadataKey, object?>> GetEnumerator()
        {
            // Yields stored values only. Defaults and keys with a getter do not appear.
            return _values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion

        #region IDisposable

        public virtual void Dispose()
        {
            // Once disposed, a set or delete with notifications on calls OnNext on a disposed
            // subject, which throws ObjectDisposedException.
            _onChanged.Dispose();
        }
        #endregion

        #region DynamicObject
        public override IEnumerable<string> GetDynamicMemberNames()
        {
            // Lists names of stored values only.
            return _values.Keys.Select(k => k.Name);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object? result)
        {
            // Always true. An unknown name is left to the registry lookup rather than reported as
            // a missing member.
            result = this[binder.Name];
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object? value)
        {
            this[binder.Name] = value;
            return true;
        }
        #endregion

        #region PropertyChanged

        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (NotificationsSuspended)
                _missedPropertyNotifications.Add(propertyName);
            else
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
