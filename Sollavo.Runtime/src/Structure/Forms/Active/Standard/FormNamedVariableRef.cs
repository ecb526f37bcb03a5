/*
 * Reference handle for a form-level named variable, keyed by name under a FormRef, whose uniform
 * id lies on the NamedCell axis.
 */
namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    using Sollavo.Runtime.Structure.Common;
    using Sollavo.Runtime.Structure.Forms.Common;
    using Sollavo.Runtime.UniformIds;

    public class FormNamedVariableRef
        : OwnedObjectReference<FormNamedVariable, FormNamedVariableRef, string, FormRef>
    {
        public FormNamedVariableRef(FormRef owner, string id)
            : base(owner, id)
        {
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.NamedCell;
        }
    }
}
