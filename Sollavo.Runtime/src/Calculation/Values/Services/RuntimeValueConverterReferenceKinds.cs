using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    // The runtime-only kinds that the partial converters leave out: an unresolved reference is
    // not a value of the converted type, so each of them rejects it (null), as their base
    // RuntimeValueConverter does.

    public partial class RuntimeValueConverterAppDefinedValue
    {
        public AppDefinedValue? Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return null;
        }
    }

    public partial class RuntimeValueConverterBool
    {
        public bool? Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return null;
        }
    }

    public partial class RuntimeValueConverterDateTime
    {
        public System.DateTime? Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return null;
        }
    }

    public partial class RuntimeValueConverterDecimal
    {
        public decimal? Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return null;
        }
    }

    public partial class RuntimeValueConverterDouble
    {
        public double? Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return null;
        }
    }

    public partial class RuntimeValueConverterEnhancedValue
    {
        public EnhancedValue? Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return null;
        }
    }

    public partial class RuntimeValueConverterGuid
    {
        public System.Guid? Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return null;
        }
    }

    public partial class RuntimeValueConverterInt32
    {
        public int? Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return null;
        }
    }

    public abstract partial class RuntimeValueConverterNullable<TResult>
    {
        /// <summary>
        /// A lambda is not a value of any converted type.
        /// </summary>
        public virtual TResult Visit(IRuntimeVariantTypeServices context, RuntimeLambda value)
        {
            return default(TResult);
        }
    }

    public partial class RuntimeValueConverterValueList
    {
        public IEnumerable<Variant> Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return null;
        }

        /// <summary>
        /// An array converts to the list of its values, row by row.
        /// </summary>
        public IEnumerable<Variant> Visit(IRuntimeVariantTypeServices context, IValueArray value)
        {
            return value.Items;
        }

        public IEnumerable<Variant> Visit(IRuntimeVariantTypeServices context, ICellDataArray value)
        {
            return value.ValueArray.Items;
        }
    }
}
