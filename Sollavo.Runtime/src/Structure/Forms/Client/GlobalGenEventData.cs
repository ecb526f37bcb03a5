/*
 * Copies a runtime event's name, arguments and context into a new event that also carries the
 * formset it came from.
 */
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    public class GlobalGenEventData : GenEventData
    {
        public GlobalGenEventData(GenEventData data, IFormset formset)
        {
            if (data == null)
                throw new System.ArgumentNullException("data", "data is null.");

            if (formset == null)
                throw new System.ArgumentNullException("formset", "formset is null.");

            Formset = formset;
            // Copies field by field, so the new event does not hold a reference to the source
            // object.
            Arg1 = data.Arg1;
            Arg2 = data.Arg2;
            Arg3 = data.Arg3;
            Context = data.Context;
            Name = data.Name;
        }

        public IFormset Formset { get; private set; }
    }
}
