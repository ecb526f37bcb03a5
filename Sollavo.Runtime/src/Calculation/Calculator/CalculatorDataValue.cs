/*
 * Holds one named calculator value and supplies its uniform id through a DelegatedUniformId. The
 * parent id comes from the owning CalculatorData, and the axis and value come from the segment
 * given at construction. The value starts as Variant.Unset, and the entry cannot have children
 * because CreateChildId throws.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Calculator
{
    public class CalculatorDataValue : IHasUniformId, ISupportDelegatedUniformId
    {
        private readonly CalculatorData _owner;
        private readonly DelegatedUniformId _uniformId;
        private readonly IUniformIdSegment _segment;

        public CalculatorDataValue(CalculatorData owner, IUniformIdSegment segment)
        {
            _uniformId = new DelegatedUniformId(this);
            _owner = owner;
            _segment = segment;
            Value = Variant.Unset;
        }

        public IUniformId UniformId
        {
            get { return _uniformId; }
        }

        public IUniformId GetUniformIdParent()
        {
            return _owner.UniformId;
        }

        public UniformIdAxis GetUniformIdAxis()
        {
            return _segment.Axis;
        }

        public object GetUniformIdValue()
        {
            return _segment.Value;
        }

        public IUniformId CreateChildId(IUniformIdSegment segment)
        {
            throw new System.NotSupportedException();
        }

        public Variant Value { get; set; }

    }
}
