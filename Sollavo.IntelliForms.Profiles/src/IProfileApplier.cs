using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.IntelliForms.Profiles
{
    /// <summary>
    /// Implementations decide how profile values are copied into each target form; the result
    /// reports success.
    /// </summary>
    public interface IProfileApplier
    {
        /// <summary>
        /// Applies the profile to the forms.
        /// </summary>
        /// <param name="profileForm">The profile to be applied to the forms.</param>
        /// <param name="forms">A list of forms with form ids. The form id is the way to identify a form within the formset.
        /// If adding up forms of the same type, they would get the suffix -1, -2 ,... added to their form ids.
        /// Example: input forms:  M102, M102, LIQ, MC
        ///          form ids:     M102, M102-1, LIQ, MC
        /// </param>
        Task<bool> ApplyProfileAsync(IFormDescriptor profileForm, IEnumerable<Tuple<IForm, string>> forms);
    }
}
