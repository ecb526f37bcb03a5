/*
 * An immutable reference made of a reference type and a target id. The id is converted to its
 * portable form at construction, so the value stored is the portable id rather than the one passed
 * in.
 */
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;
namespace Sollavo.Runtime.Structure.Forms.Active.Standard {
    public class SimpleReference : IReference{
        private readonly ReferenceType _referenceType;
        private readonly IUniformId _uniformId;

        public SimpleReference(ReferenceType referenceType, IUniformId uniformId) {
            _referenceType = referenceType;
            _uniformId = uniformId.CreatePortableId();
        }

        public ReferenceType ReferenceType => _referenceType;
        public IUniformId ReferenceUniformId => _uniformId;

        public override string ToString() {
            return "SimpleRef: Type = " + ReferenceType.ToString() + " Ref = " + ReferenceUniformId.ToCanonicalString();
        }
    }
}
