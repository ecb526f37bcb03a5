/*
 * Encodes a structured object as a single app-defined runtime value and decodes it again. A
 * subclass supplies a numeric type id and a sequence of entries, and ToVariant wraps those entries
 * in a value list and then in an AppDefinedValue stamped with the id. Each entry is built by a
 * Create overload that pairs a key (an int tag or a string name) with a payload inside an
 * EnhancedValue. Decoding goes through CreateFrom, which checks the id, pulls out the list,
 * indexes the entries by int tag and hands that dictionary to a factory. All value construction
 * goes through RuntimeValueProxy.Proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Values
{
    public abstract class RuntimeAppDefinedValueBase
    {
        // Override this to implement a variant that can be accepted by IVariantVisitors. 
        protected abstract int GetAppValueId { get; }

        /// <summary>
        /// Entries meant to be read back by CreateFrom must be EnhancedValues with an int key, as
        /// the Create(int tag, ...) overloads build; any other entry makes decoding throw.
        /// </summary>
        protected abstract IEnumerable<Variant> GetValues();

        /// <summary>
        /// The key becomes the EnhancedValue's Value and the payload becomes its ExtraData;
        /// ToTaggedDictionary and ToNamedDictionary read them back in that order.
        /// </summary>
        static Variant Create(Variant tag, Variant value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(tag, value));
        }

        protected static Variant Create(int value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        protected static Variant Create(double value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }


        protected static Variant Create(bool value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        protected static Variant Create(string value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        protected static Variant Create(Guid value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        protected static Variant Create(DateTime value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        protected static Variant Create(decimal value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        protected static Variant Create(byte[] value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        /// <summary>
        /// A null sequence becomes an empty list, so a missing list still encodes as an entry with
        /// no items.
        /// </summary>
        protected static Variant CreateList(IEnumerable<string> values)
        {
            if (values == null)
            {
                values = new List<string>();
            }

            return RuntimeValueProxy.Proxy.CreateValueFromList(
                values.Select(v => Create(v))
                );
        }

        protected static Variant Create(IReference value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        /// <summary>
        /// The int tag is stored as an int value, which ToTaggedDictionary later reads with
        /// ActualValue&lt;int&gt; to key the decoded dictionary.
        /// </summary>
        protected static Variant Create(int tag, int value)
        {
            return Create(Create(tag), Create(value));
        }

        protected static Variant Create(int tag, double value)
        {
            return Create(Create(tag), Create(value));
        }


        protected static Variant Create(int tag, bool value)
        {
            return Create(Create(tag), Create(value));
        }

        protected static Variant Create(int tag, string value)
        {
            return Create(Create(tag), Create(value));
        }

        protected static Variant Create(int tag, Guid value)
        {
            return Create(Create(tag), Create(value));
        }

        protected static Variant Create(int tag, DateTime value)
        {
            return Create(Create(tag), Create(value));
        }

        protected static Variant Create(int tag, decimal value)
        {
            return Create(Create(tag), Create(value));
        }

        protected static Variant Create(int tag, byte[] value)
        {
            return Create(Create(tag), Create(value));
        }

        protected static Variant Create(int tag, IEnumerable<string> values)
        {
            return Create(Create(tag), CreateList(values));
        }

        /// <summary>
        /// Takes an already-built payload as it is, which allows nesting, such as a whole ToVariant
        /// result under one tag.
        /// </summary>
        protected static Variant Create(int tag, Variant value)
        {
            return Create(Create(tag), value);
        }

        protected static Variant Create(int tag, IReference value)
        {
            return Create(Create(tag), Create(value));
        }

        /// <summary>
        /// The id is stored in its raw variant form; UniformIdFromVariant turns a decoded payload
        /// back into an IUniformId.
        /// </summary>
        protected static Variant Create(int tag, IUniformId value)
        {
            return Create(Create(tag), value.ToRawVariant());
        }

        // EnhancedValue with text name.

        protected static Variant Create(string name, int value)
        {
            // ToNamedDictionary can index these string keys, but CreateFrom reads keys only as
            // ints.
            return Create(Create(name), Create(value));
        }

        protected static Variant Create(string name, double value)
        {
            return Create(Create(name), Create(value));
        }

        protected static Variant Create(string name, bool value)
        {
            return Create(Create(name), Create(value));
        }

        protected static Variant Create(string name, string value)
        {
            return Create(Create(name), Create(value));
        }

        protected static Variant Create(string name, Guid value)
        {
            return Create(Create(name), Create(value));
        }

        protected static Variant Create(string name, DateTime value)
        {
            return Create(Create(name), Create(value));
        }

        protected static Variant Create(string name, decimal value)
        {
            return Create(Create(name), Create(value));
        }

        protected static Variant Create(string name, byte[] value)
        {
            return Create(Create(name), Create(value));
        }

        protected static Variant Create(string name, IEnumerable<string> values)
        {
            return Create(Create(name), CreateList(values));
        }

        protected static Variant Create(string name, Variant value)
        {
            return Create(Create(name), value);
        }

        protected static Variant Create(string name, IReference value)
        {
            return Create(Create(name), Create(value));
        }

        protected static Variant Create(string name, IUniformId value)
        {
            return Create(Create(name), value.ToRawVariant());
        }

        protected static IUniformId UniformIdFromVariant(Variant value)
        {
            return UniformIds.UniformId.FromVariant(value);
        }

        /// <summary>
        /// GetValues is enumerated afresh on every call. Example: an object that yields entries for
        /// tags 1 and 2 becomes an AppDefinedValue carrying its type id, whose payload is a
        /// two-item list of tagged EnhancedValues.
        /// </summary>
        public Variant ToVariant()
        {
            Variant rvl = RuntimeValueProxy.Proxy.CreateValueFromList(GetValues());
            return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(GetAppValueId, rvl));
        }

        /// <summary>
        /// Any entry that is not an EnhancedValue throws CalcRuntimeException. Duplicate tags do
        /// not throw because the indexer assignment keeps the later entry; entries tagged 1, 2, 1
        /// give a dictionary of two keys, with the third entry under tag 1.
        /// </summary>
        static IDictionary<int, Variant> ToTaggedDictionary(
            IEnumerable<Variant> values
            )
        {
            Dictionary<int, Variant> result = new Dictionary<int, Variant>();

            foreach (Variant value in values)
            {
                if (!value.IsEnhancedValue)
                {
                    throw new CalcRuntimeException();
                }

                EnhancedValue enhancedValue = value.ActualValue<EnhancedValue>();
                int num = (enhancedValue.Value.ActualValue<int>());
                result[num] = enhancedValue.ExtraData;
            }

            return result;
        }

        /// <summary>
        /// Follows the same rules as the tagged reader but keys by string name; a repeated name
        /// keeps the later entry.
        /// </summary>
        static IDictionary<string, Variant> ToNamedDictionary(
            IEnumerable<Variant> values
            )
        {
            Dictionary<string, Variant> result = new Dictionary<string, Variant>();

            foreach (Variant value in values)
            {
                if (!value.IsEnhancedValue)
                {
                    throw new CalcRuntimeException();
                }

                EnhancedValue enhancedValue = value.ActualValue<EnhancedValue>();
                string name = (enhancedValue.Value.ActualValue<string>());
                result[name] = enhancedValue.ExtraData;
            }

            return result;
        }

        protected static T GetValue<T>(
            Variant value
            )
        {
            return value.ActualValue<T>();
        }

        /// <summary>
        /// Select is deferred, so each item is converted only when the result is enumerated, and a
        /// conversion failure surfaces then rather than here.
        /// </summary>
        protected static IEnumerable<T> GetValueList<T>(Variant value)
        {
            return value.AsValueList.Select(rv => rv.ActualValue<T>());
        }

        /// <summary>
        /// Returns default(T), which is null for reference types, when value is not an app-defined
        /// value or carries another type id. If the id matches but the payload is not a list,
        /// GetPayload throws instead. The factory looks up tags itself, and indexing the dictionary
        /// with a tag that was never written throws KeyNotFoundException.
        /// </summary>
        protected static T CreateFrom<T>(int appTypeNum, Variant value, Func<IDictionary<int, Variant>, T> factory)
        {
            if (!IsAppTypeValue(appTypeNum, value))
            {
                return default(T);
            }

            // GetPayload repeats the two checks that have just passed, so from here only its list
            // extraction can fail.
            Result<IEnumerable<Variant>> values = GetPayload(value, appTypeNum);
            return factory(ToTaggedDictionary(values.Value));
        }

        static bool IsAppTypeValue(int appTypeNum, Variant value)
        {
            if (!value.IsAppDefinedValue)
            {
                return false;
            }

            AppDefinedValue app = value.ActualValue<AppDefinedValue>();
            return (app.AppTypeNum == appTypeNum);
        }

        /// <summary>
        /// Throws CalcRuntimeException rather than returning a failure when the value is not
        /// app-defined, the id does not match, or the payload is not a value list.
        /// </summary>
        static Result<IEnumerable<Variant>> GetPayload(Variant value, int appTypeNum)
        {
            if (!value.IsAppDefinedValue)
            {
                throw new CalcRuntimeException();
            }

            AppDefinedValue app = value.ActualValue<AppDefinedValue>();
            if (app.AppTypeNum != appTypeNum)
            {
                throw new CalcRuntimeException();
            }

            Result<IEnumerable<Variant>> valueList = (RuntimeValueProxy.TryGetValueList(app.Value));
            if (!valueList.IsSuccess)
            {
                throw new CalcRuntimeException();
            }

            return valueList;
        }
    }
}
