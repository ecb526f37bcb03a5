/*
 * A property bag that keeps plain .NET values in one dictionary and exposes them three ways:
 * dynamic member and index access, the Variant-based IMetadata interface, and IDictionary<string,
 * object>. IMetadata and index access store keys with dots replaced by underscores, while member
 * access and the IDictionary members use the name exactly as given. Only the IMetadata mutators
 * raise MetadataChanged; most writes raise PropertyChanged, but IDictionary-style writes coerce
 * values to the registered key's intrinsic type first. Reads and writes mostly fail soft: missing
 * dynamic keys read as null and failed conversions keep the original value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage
{
    public class DynamicMetadata : DynamicObject, IMetadata, IEnumerable<IMetadataValue>, IDictionary<string, object>, INotifyPropertyChanged
    {
        /// <summary>
        /// Values are stored as .NET objects, not Variants, and converted back with ToVariant on
        /// every IMetadata read.
        /// </summary>
        private Dictionary<string, object> _values = new Dictionary<string, object>();
        /// <summary>
        /// A Variant made from the string "Unset"; the IMetadata setters treat a value equal to it
        /// like Variant.Unset and delete the key instead of storing it.
        /// </summary>
        private static Variant _unsetVariant = Variant.CreateFromObject("Unset");
        private EventHandler<MetadataChangedEventArgs> _metadataChanged;
        /// <summary>
        /// Example: "Photo.Width" becomes "Photo_Width", a name that TryGetMember can reach as a
        /// dynamic member.
        /// </summary>
        private string ConvertKey(string key)
        {
            return key.Replace('.', '_');
        }
        private string ConvertKey(MetadataKey key)
        {
            return ConvertKey(key.Name);
        }
        /// <summary>
        /// Reverses ConvertKey by turning every underscore into a dot, so a name that really
        /// contains an underscore maps back to a different key name.
        /// </summary>
        private string ConvertToMetadataKeyName(string key)
        {
            return key.Replace('_', '.');
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return _values.Keys;
        }

        /// <summary>
        /// Only the first index is read; a non-string index throws instead of returning false. A
        /// missing key yields null and still returns true, so a dynamic read never fails for an
        /// unknown key.
        /// </summary>
        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            if (indexes[0] is not string arg)
            {
                throw new ArgumentException("Index argument must be a string");
            }
            if (!_values.TryGetValue(ConvertKey(arg), out result))
            {
                result = null;
            }
            return true;
        }
        
        /// <summary>
        /// The value is stored through SetValue without ConvertToMetadataType, so null removes the
        /// key and only PropertyChanged is raised.
        /// </summary>
        public override bool TrySetIndex(SetIndexBinder binder, object[] indexes, object value)
        {
            if (indexes[0] is not string arg)
            {
                throw new ArgumentException("Index argument must be a string");
            }
            SetValue(ConvertKey(arg), value);
            return true;
        }
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // No ConvertKey here: binder.Name is used as-is, so stored underscore names are
            // matched directly.
            if (!_values.TryGetValue(binder.Name, out result))
            {
                result = null;
            }
            return true;
        }
        
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            SetValue(binder.Name, value);
            return true;
        }
        
        /// <summary>
        /// Null means delete; PropertyChanged is raised even when the key was absent and nothing
        /// changed.
        /// </summary>
        private void SetValue(string name, object value)
        {
            if (value == null)
            {
                if (_values.ContainsKey(name))
                {
                    _values.Remove(name);
                }
            }
            else
            {
                _values[name] = value;
            }
            OnPropertyChanged(name);
        }
        
        /// <summary>
        /// Reading a missing key throws MetadataException through GetValue; writing null or either
        /// Unset form deletes the key.
        /// </summary>
        Variant IMetadata.this[MetadataKey key]
        {
            get { return ((IMetadata) this).GetValue(key); }
            set
            {
                if (value == null || value == Variant.Unset || _unsetVariant.Equals(value))
                {
                    ((IMetadata) this).DeleteValue(key);
                    return;
                }
                ((IMetadata) this).SetValue(key, value);
            }
        }

        /// <summary>
        /// Names are copied before clearing so one PropertyChanged is raised per removed entry; no
        /// MetadataChanged events are raised.
        /// </summary>
        void IMetadata.Clear()
        {
            var names = _values.Keys.ToArray();
            _values.Clear();
            OnPropertyChanged(names);
        }

        /// <summary>
        /// Unset values delete rather than add. For a real value, Dictionary.Add throws
        /// ArgumentException if the converted name already exists; the event carries the caller's
        /// original Variant, not the stored .NET value.
        /// </summary>
        void IMetadata.Add(MetadataKey key, Variant value)
        {
            if (value == null || value == Variant.Unset || _unsetVariant.Equals(value))
            {
                ((IMetadata)this).DeleteValue(key);
                return;
            }
            var name = ConvertKey(key);
            _values.Add(name, value.GetValueAsDotNetType());
            OnMetadataChanged(key, new MetadataValue(key) { Value = value }, MetadataChangeKind.Modify);
            OnPropertyChanged(name);
        }

        /// <summary>
        /// Overwrites or adds, then reads the entry back so the event and the return value hold the
        /// round-tripped Variant rather than the argument.
        /// </summary>
        IMetadataValue IMetadata.SetValue(MetadataKey key, Variant value)
        {
            var name = ConvertKey(key);
            _values[name] = value.GetValueAsDotNetType();
            var metadataValue = ((IMetadata)this).GetMetadataValue(key);
            OnMetadataChanged(key, metadataValue, MetadataChangeKind.Modify);
            OnPropertyChanged(name);
            return metadataValue;
        }

        /// <summary>
        /// Returns null when absent; otherwise builds a new MetadataValue on each call from the
        /// stored object.
        /// </summary>
        IMetadataValue IMetadata.GetMetadataValue(MetadataKey key)
        {
            if (!_values.TryGetValue(ConvertKey(key), out var value))
            {
                return null;
            }
            return new MetadataValue(key) { Value = value.ToVariant()};
        }

        /// <summary>
        /// Unlike GetMetadataValue, a missing key throws MetadataException instead of returning
        /// null.
        /// </summary>
        Variant IMetadata.GetValue(MetadataKey key)
        {
            var metadataValue = ((IMetadata)this).GetMetadataValue(key);
            return metadataValue == null
                ? throw new MetadataException(
                    "Unable to find the Metadata value with a key of {0}".FormatWith(key.ToString()))
                : metadataValue.Value;
        }

        bool IMetadata.HasValue(MetadataKey key)
        {
            return _values.ContainsKey(ConvertKey(key));
        }

        /// <summary>
        /// The old value is captured before removal so the Delete event can report it; an absent
        /// key raises no events.
        /// </summary>
        void IMetadata.DeleteValue(MetadataKey key)
        {
            var keyName = ConvertKey(key);
            if (_values.ContainsKey(keyName))
            {
                var metadataValue = ((IMetadata)this).GetMetadataValue(key);
                _values.Remove(keyName);
                OnMetadataChanged(key, metadataValue, MetadataChangeKind.Delete);
                OnPropertyChanged(keyName);
            }
        }

        private void OnMetadataChanged(MetadataKey key, IMetadataValue value , MetadataChangeKind kind)
        {
            // Copying to a local keeps an unsubscribe between the null check and the call from
            // leaving a null handler.
            var handler = _metadataChanged;
            if (handler != null)
            {
                handler(this, new MetadataChangedEventArgs(kind, key, value));
            }
        }

        /// <summary>
        /// Explicit accessors over the private field, so subscribers must go through an IMetadata
        /// reference.
        /// </summary>
        event EventHandler<MetadataChangedEventArgs> IMetadata.MetadataChanged
        {
            add { _metadataChanged += value; }
            remove { _metadataChanged -= value; }
        }

        IEnumerator<IMetadataValue> IEnumerable<IMetadataValue>.GetEnumerator()
        {
            // Each stored name is mapped back to a dotted key name and resolved against
            // MetadataKeyRegistry, using the value's runtime type (object for null). Entries whose
            // conversion to Variant throws are left out of the results.
            return _values.Select(p =>
            {
                // LookupOrAddMetadataKey may register new keys, so enumerating can change the
                // registry.
                var key = MetadataKeyRegistry.LookupOrAddMetadataKey(ConvertToMetadataKeyName(p.Key), p.Value != null ? p.Value.GetType() : typeof(object));
                try
                {
                    var value = p.Value.ToVariant();
                    return new { Key = key, Value = value };
                }
                catch (Exception)
                {
                }

                return null;
            }).WhereNotNull().Select(p => new MetadataValue(p.Key) { Value = p.Value }).GetEnumerator();
        }

        /// <summary>
        /// The key is used as given without dot conversion, and the value is coerced to the key's
        /// intrinsic type; duplicates throw and only PropertyChanged is raised.
        /// </summary>
        public void Add(string key, object value)
        {
            _values.Add(key, ConvertToMetadataType(key, value));
            OnPropertyChanged(key);
        }

        public bool ContainsKey(string key)
        {
            return _values.ContainsKey(key);
        }

        public ICollection<string> Keys
        {
            get { return _values.Keys; }
        }

        /// <summary>
        /// PropertyChanged is raised only when an entry was actually removed; MetadataChanged is
        /// never raised here.
        /// </summary>
        public bool Remove(string key)
        {
            var didRemove = _values.Remove(key);
            if (didRemove)
            {
                OnPropertyChanged(key);
            }
            return didRemove;
        }

        public bool TryGetValue(string key, out object value)
        {
            return _values.TryGetValue(key, out value);
        }

        public ICollection<object> Values
        {
            get { return _values.Values; }
        }

        /// <summary>
        /// The getter throws KeyNotFoundException for a missing key, unlike dynamic access, which
        /// returns null; the setter coerces the value and stores null as a value.
        /// </summary>
        public object this[string key]
        {
            get { return _values[key]; }
            set {
                _values[key] = ConvertToMetadataType(key,value);
                OnPropertyChanged(key);
            }
        }

        /// <summary>
        /// Coerces the value the same way as Add(string, object) before storing the pair.
        /// </summary>
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            ((ICollection<KeyValuePair<string, object>>)_values).Add(new KeyValuePair<string, object>(item.Key, ConvertToMetadataType(item.Key, item.Value)));
            OnPropertyChanged(item.Key);
        }
        
        /// <summary>
        /// Unlike IMetadata.Clear, this raises no PropertyChanged events.
        /// </summary>
        void ICollection<KeyValuePair<string, object>>.Clear()
        {
            _values.Clear();
        }

        /// <summary>
        /// Compares against the stored, already coerced value, so a pair built with the uncoerced
        /// value may not match.
        /// </summary>
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            return ((ICollection<KeyValuePair<string, object>>)_values).Contains(item);
        }
        
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string,object>>)_values).CopyTo(array,arrayIndex);
        }

        int ICollection<KeyValuePair<string, object>>.Count
        {
            get
            {
                return _values.Count;
            }
        }

        bool ICollection<KeyValuePair<string, object>>.IsReadOnly
        {
            get { return ((ICollection<KeyValuePair<string, object>>) _values).IsReadOnly; }
        }
        
        /// <summary>
        /// Removes the pair without raising any event.
        /// </summary>
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            return ((ICollection<KeyValuePair<string, object>>)_values).Remove(item);
        }
        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<string, object>>) _values).GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator yields key/value pairs, not IMetadataValue items.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<string,object>>)this).GetEnumerator();
        }

        /// <summary>
        /// Looks up the key by its dotted name and returns the value unchanged when no key is
        /// registered, the value is null, or the type already matches exactly. Otherwise it tries
        /// target types in order, and any exception returns the original value. Example: for an
        /// Int32 key, "42" becomes 42, while "abc" throws FormatException and is stored as "abc".
        /// </summary>
        private object ConvertToMetadataType(string key, object value)
        {
            try 
            {
                var metadataKey = MetadataKeyRegistry.Parse(ConvertToMetadataKeyName(key));
                
                if(metadataKey == null || value == null || metadataKey.IntrinsicType == value.GetType())
                {
                    return value;
                }

                if (metadataKey.IntrinsicType == typeof(Int32))
                {
                    return Convert.ToInt32(value);
                }
                
                if (metadataKey.IntrinsicType == typeof(Boolean))
                {
                    return Convert.ToBoolean(value);
                }
                
                if (metadataKey.IntrinsicType == typeof(Double))
                {
                    return Convert.ToDouble(value);
                }
                
                if (metadataKey.IntrinsicType == typeof(Decimal))
                {
                    return Convert.ToDecimal(value);
                }

                if (metadataKey.IntrinsicType == typeof(DateTime) || metadataKey.IntrinsicType == typeof(DateTime?))
                {
                    // A string that fails TryParse is kept as a string rather than throwing;
                    // non-strings go through Convert.ToDateTime.
                    if (value is string s)
                    {
                        return DateTime.TryParse(s, out var date) ? (object)date : value;
                    }
                    return Convert.ToDateTime(value); 
                }
                
                if (metadataKey.IntrinsicType == typeof(String))
                {
                    return Convert.ToString(value);
                }

                if (metadataKey.IntrinsicType == typeof(byte[]))
                {
                    // Any enumerable is converted element by element, e.g. int[] {1, 2} becomes
                    // byte[] {1, 2}; an element of 300 overflows Convert.ToByte, so the original
                    // value is returned by the catch.
                    if (value.GetType().ImplementsInterface(typeof(IEnumerable)))
                    {
                        var lst = new List<byte>();
                        var enumerator = ((IEnumerable) value).GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            lst.Add(Convert.ToByte(enumerator.Current));
                        }
                        return lst.ToArray();
                    }
                    return value;
                }

                if (metadataKey.IntrinsicType == typeof(Guid))
                {
                    // Parses the value's string form; an invalid string throws and falls back to
                    // the original value.
                    return Guid.Parse(value.ToString());
                }

                // This is checked before the general IEnumerable branch because dictionaries are
                // also enumerable.
                if (metadataKey.IntrinsicType.ImplementsInterface(typeof(IDictionary<,>)) || metadataKey.IntrinsicType.ImplementsInterface(typeof(IDictionary)))
                {
                    var result = value.ToVariant().TryAsDictionary();
                    if (!result.IsSuccess)
                    {
                        return value;
                    }

                    // Skip(1).First() picks the dictionary's value type argument. When it is not
                    // Variant, an instance of the intrinsic type itself is created and filled
                    // through dynamic Add, which needs a parameterless constructor.
                    if (metadataKey.IntrinsicType.IsGenericType && metadataKey.IntrinsicType.GetGenericArguments().Skip(1).First() != typeof(Variant))
                    {
                        var v = Activator.CreateInstance(metadataKey.IntrinsicType);
                        foreach (var item in result.Value)
                        {
                            dynamic d = v;
                            d.Add(item.Key, item.Value.GetValueAsDotNetType());
                        }
                        return v;
                    }

                    return result.Value;
                }

                // Reached only after the string, byte[] and dictionary checks, all of which would
                // also match IEnumerable.
                if (metadataKey.IntrinsicType.ImplementsInterface(typeof(IEnumerable<>)) || metadataKey.IntrinsicType.ImplementsInterface(typeof(IEnumerable)))
                {
                    var result = value.ToVariant().TryAsValueList;
                    if (!result.IsSuccess)
                    {
                        return value;
                    }

                    // For a generic target, a List<T> of the first type argument is built rather
                    // than an instance of the intrinsic type. Variant elements are kept as
                    // Variants.
                    if (metadataKey.IntrinsicType.IsGenericType)
                    {
                        var t = metadataKey.IntrinsicType.GetGenericArguments().First();

                        if (t != typeof(Variant))
                        {
                            var pT = typeof(List<>).MakeGenericType(new[] { t });
                            var v = Activator.CreateInstance(pT);
                            foreach (var item in result.Value)
                            {
                                dynamic d = v;
                                d.Add(item.GetValueAsDotNetType());
                            }
                            return v;
                        }
                        return result.Value.ToList(); 
                    }

                    // A non-generic enumerable target gets a list of plain .NET values.
                    return result.Value.Select(v => v.GetValueAsDotNetType()).ToList();
                }
                return value;
            }
            catch (Exception)
            {
                return value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Takes params so that IMetadata.Clear can report every removed name in one call, with one
        /// event per name.
        /// </summary>
        protected void OnPropertyChanged(params string[] propertyName)
        {
            if (PropertyChanged!=null)
            {
                propertyName.ForEach(pName=>PropertyChanged(this,new PropertyChangedEventArgs(pName)));
            }
        }
    }
}
