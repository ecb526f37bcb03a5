/*
 * Answers interface checks on runtime Type objects by name, and caches a VariantTypeInfo for each
 * pair of generic arguments.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public static class RuntimeVariantTypeHelper
    {                
        /// <summary>
        /// Each interface's full name is computed once, when the class initializes. The Implements
        /// methods then look it up with Type.GetInterface, which matches by name and returns null
        /// when the type lacks that interface.
        /// </summary>
        private static readonly string _iCellDataArrayTypename = typeof(ICellDataArray).GenericFullName();

        private static readonly string _iValueArrayTypename = typeof (IValueArray).GenericFullName();

        private static readonly string _iValueArrayRefTypename = typeof(IValueArrayRef).GenericFullName();

        private static readonly string _iReferenceTypename = typeof (IReference).GenericFullName();

        private static readonly string _iEnumerableTypename = typeof(IEnumerable<Variant>).GenericFullName();

        public static bool ImplementsICellDataArray(Type type)
        {
            return type.GetInterface(_iCellDataArrayTypename) != null;
        }

        public static bool ImplementsIValueArray(Type type)
        {
            return type.GetInterface(_iValueArrayTypename) != null;
        }

        public static bool ImplementsIValueArrayRef(Type type)
        {
            return type.GetInterface(_iValueArrayRefTypename) != null;
        }

        public static bool ImplementsIReference(Type type)
        {
            return type.GetInterface(_iReferenceTypename) != null;
        }

        public static bool ImplementsIEnumerable(Type type)
        {
            return type.GetInterface(_iEnumerableTypename) != null;
        }
    }

    public static class RuntimeVariantTypeGenericHelper<TValue, TObject>
    {
        public static readonly VariantTypeInfo VariantTypeInfo;

        /// <summary>
        /// Runs once per closed generic type, so each distinct TValue and TObject pair gets its own
        /// VariantTypeInfo. That value is computed by RuntimeVariantTypeInfo.FromType the first
        /// time the pair is touched.
        /// </summary>
        static RuntimeVariantTypeGenericHelper()
        {
            VariantTypeInfo = RuntimeVariantTypeInfo.FromType<TValue>(typeof(TObject));
        }
    }
}
