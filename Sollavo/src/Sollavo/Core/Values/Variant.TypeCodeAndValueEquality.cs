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

        // The codes below hold no value of their own. The runtime's functions name them among the
        // special codes they handle; they stay below the runtime's own value types (32 and up).

        /// <summary>
        /// An error as a special code; an error value itself has the runtime type Error (32)
        /// </summary>
        Error,

        /// <summary>
        /// A reference as a special code; a reference value itself has the runtime type Reference (33)
        /// </summary>
        Reference,

        /// <summary>
        /// A value whose kind is known but not otherwise classified
        /// </summary>
        Known,

        /// <summary>
        /// Marks a place in an argument list without giving a value
        /// </summary>
        Marker,

        /// <summary>
        /// Fills a position an array leaves empty
        /// </summary>
        Padding,

        /// <summary>
        /// An argument an aggregate skips
        /// </summary>
        SkipParameter,

        /// <summary>
        /// Every match of a criterion is taken
        /// </summary>
        AllMatches,

        /// <summary>
        /// Only the first match of a criterion is taken
        /// </summary>
        FirstMatch,

        /// <summary>
        /// Ends the arguments of an aggregate
        /// </summary>
        EndOfParameters,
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
