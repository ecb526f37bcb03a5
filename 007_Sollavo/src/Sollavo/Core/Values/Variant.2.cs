using System;

using Sollavo.Core;
using Sollavo.Core.Collections;

namespace Sollavo.Core.Values
{
    /// <summary>
    /// Describes known types that can be held by a Variant
    /// </summary>
    public enum VariantTypeCode
    {
        /// <summary>
        /// Unknown typed Variant
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Uninitialized Variant
        /// </summary>
        Unset,

        /// <summary>
        /// Holds nothing
        /// </summary>
        Empty,

        /// <summary>
        /// Holds nothing, but may not be written over
        /// </summary>
        StickyEmpty,

        /// <summary>
        /// Holds a double
        /// </summary>
        Double,

        /// <summary>
        /// Holds an Int32
        /// </summary>
        Int32,

        /// <summary>
        /// Holds a String
        /// </summary>
        String,

        /// <summary>
        /// Holds a Boolean
        /// </summary>
        Boolean,

        /// <summary>
        /// Holds a Guid
        /// </summary>
        Guid,

        /// <summary>
        /// Holds a DateTime
        /// </summary>
        DateTime,

        /// <summary>
        /// Holds an enumerable list of Variants
        /// </summary>
        ValueList,

        /// <summary>
        /// Holds a byte array
        /// </summary>
        ByteArray,

        /// <summary>
        /// Holds a decimal
        /// </summary>
        Decimal,

        /// <summary>
        /// Holds an EnhancedValue
        /// </summary>
        EnhancedValue,

        /// <summary>
        /// Holds the results of a failed pattern match value
        /// </summary>
        FailedMatch,

        /// <summary>
        /// Holds an AppDefinedValue, a serializable mechanism for holding any split-apperable object
        /// </summary>
        AppDefined,
    }

    /// <summary>
    /// Describes how values are compared for equality
    /// </summary>
    public enum ValueEquality
    {
        /// <summary>
        /// Values compare equal only when they match exactly.
        /// </summary>
        Exact,

        /// <summary>
        /// Values may compare equal under a looser rule than exact matching.
        /// </summary>
        Fuzzy,
    }
}
