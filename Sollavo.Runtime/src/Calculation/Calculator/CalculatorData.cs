/*
 * Stores calculator names with their values and lets references find them by uniform id. Each name
 * becomes a CalculatorDataValue whose id is a child of this container's id on the simple-data
 * axis. SetValue creates the entry on first use and overwrites its value afterwards.
 * TryResolveToValue resolves a reference's id through ResolveId and returns the stored Variant.
 * The container has no parent id or navigator, and the enumerable, matrix and cell resolutions all
 * throw NotSupportedException.
 */
using System.Collections.Generic;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Calculator
{
    public class CalculatorData : INavigableByUniformId, ISupportDelegatedUniformId, IReferenceValueResolver
    {
        private readonly DelegatedUniformId _uniformId;
        /// <summary>
        /// Keys use the default string equality, which is ordinal and case-sensitive, so "Rate" and
        /// "rate" are separate entries.
        /// </summary>
        private readonly IDictionary<string, CalculatorDataValue> _dataValues = new Dictionary<string, CalculatorDataValue>();

        public CalculatorData()
        {
            _uniformId = new DelegatedUniformId(this);
        }

        /// <summary>
        /// Builds the id a name would have whether or not a value exists for it.
        /// CalculatorParsingHost uses this to turn a bare name into a reference.
        /// </summary>
        public IUniformId GetDataId(string name)
        {
            return _uniformId.CreateChildId(UniformIds.UniformId.SimpleDataUniformIdAxis, name);
        }

        public void SetValue(string name, Variant value)
        {
            CalculatorDataValue dataValue;
            if (!_dataValues.TryGetValue(name, out dataValue))
            {
                // The new entry takes its axis and value from the segment of the id GetDataId
                // built, and its parent from this container. Its own id is therefore rebuilt from
                // the same parts.
                dataValue = new CalculatorDataValue(this, GetDataId(name).Segment);
                _dataValues.Add(name, dataValue);
            }
            dataValue.Value = value;
        }

        public IUniformId UniformId
        {
            get { return _uniformId; }
        }

        public INavigableByUniformId ParentNavigator
        {
            get { return null; }
        }

        public IHasUniformId GetChild(IUniformIdSegment segment)
        {
            // Only segments on the simple-data axis can name an entry. Any other axis yields null
            // rather than an exception.
            if (segment.Axis.AxisId != UniformIds.UniformId.SimpleDataUniformIdAxis.AxisId)
            {
                return null;
            }
            CalculatorDataValue dataValue;
            // The axis turns the segment value back into a name string before the lookup. A name
            // that was never set also yields null.
            return _dataValues.TryGetValue(segment.Axis.ValueString(segment.Value), out dataValue) 
                ? dataValue : null;
        }

        IUniformId ISupportDelegatedUniformId.GetUniformIdParent()
        {
            return null;
        }

        UniformIdAxis ISupportDelegatedUniformId.GetUniformIdAxis()
        {
            return UniformIds.UniformId.SimpleContainerUniformIdAxis;
        }

        object ISupportDelegatedUniformId.GetUniformIdValue()
        {
            return "Calculator";
        }

        IUniformId ISupportDelegatedUniformId.CreateChildId(IUniformIdSegment segment)
        {
            return new UniformIds.UniformId(_uniformId, segment);
        }

        public bool TryResolveToValue(IReference reference, out Variant result)
        {
            // If the id resolves to anything other than a CalculatorDataValue, the method returns
            // false with a null result.
            var dataValue = this.ResolveId(reference.ReferenceUniformId) as CalculatorDataValue;
            if (dataValue != null)
            {
                result = dataValue.Value;
                return true;
            }
            result = null;
            return false;
        }

        public bool TryResolveToEnumerable(IReference reference, out IEnumerable<Variant> result)
        {
            throw new System.NotSupportedException();
        }

        public bool TryResolveToEnumerable(IReference reference, MissingItemHandling missingItemHandling, out IEnumerable<IItemWithMatrixPos<Variant>> result)
        {
            throw new System.NotSupportedException();
        }

        public bool TryResolveToMatrix(IReference reference, out IMatrix<Variant> result)
        {
            throw new System.NotSupportedException();
        }

        public bool TryResolveToCellData(IReference reference, out ICellData slot)
        {
            throw new System.NotSupportedException();
        }

        public bool TryResolveToCellUniformId(IReference reference, out IUniformId result, bool resolveMatrixRangeToFirstCell)
        {
            throw new System.NotSupportedException();
        }
    }
}
