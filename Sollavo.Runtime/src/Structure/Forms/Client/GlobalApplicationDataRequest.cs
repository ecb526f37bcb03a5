/*
 * An application data request bound to the formset it concerns, which the constructor requires to
 * be non-null.
 */
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    public class GlobalApplicationDataRequest : ApplicationDataRequest
    {
        public GlobalApplicationDataRequest(string requestType, string name, IUniformId context, IFormset formset)
            : base(requestType, name, context)
        {
            // The formset is checked only after the base constructor has run with the other
            // arguments.
            if(formset == null)
                throw new System.ArgumentNullException("formset", "formset is null.");

            Formset = formset;
        }

        public IFormset Formset { get; private set; }
    }
}
