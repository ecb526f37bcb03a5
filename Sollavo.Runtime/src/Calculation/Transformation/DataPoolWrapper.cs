/*
 * Gives a named dictionary of runtime values a place in the uniform id tree. The id is a delegated
 * id over this object: its parent is the owner's id, its axis is the simple container axis and its
 * value is the pool name. The dictionary is held by reference, so writes through DataPool reach
 * the caller's dictionary.
 */
using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Transformation
{
    public class DataPoolWrapper : IHasUniformId, ISupportDelegatedUniformId
    {
        private readonly IUniformId _owner;
        private readonly string _name;
        private readonly IDictionary<string, RuntimeValue> _dataPool;
        private readonly IUniformId _uniformId;

        public DataPoolWrapper(IUniformId owner, string name, IDictionary<string, RuntimeValue> dataPool)
        {
            _owner = owner;
            _name = name;
            _dataPool = dataPool;
            _uniformId = new DelegatedUniformId(this);
        }

        public IDictionary<string, RuntimeValue> DataPool => _dataPool;
        public IUniformId UniformId => _uniformId;

        public IUniformId GetUniformIdParent() => _owner;
        public UniformIdAxis GetUniformIdAxis() => Sollavo.Runtime.UniformIds.UniformId.SimpleContainerUniformIdAxis;
        public object GetUniformIdValue() => _name;

        /// <summary>
        /// Item ids are portable ids one level below this pool's id; EvaluationEngine builds name
        /// references this way using the simple data axis.
        /// </summary>
        public IUniformId CreateChildId(IUniformIdSegment segment)
        {
            return _uniformId.CreatePortableId(segment);
        }
    }
}
