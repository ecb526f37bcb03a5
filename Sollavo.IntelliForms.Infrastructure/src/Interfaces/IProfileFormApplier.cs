/*
 * Applies one profile form of a given profile type to many destination forms. Each destination is
 * paired with the ApplyProfileToOptions flags that say how the profile goes onto it.
 */
using System;
using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IProfileFormApplier
    {
        void ApplyProfileToForms(IEnumerable<Tuple<IForm, ApplyProfileToOptions>> destForms, IForm profileForm,
            string profileType);
    }
}
