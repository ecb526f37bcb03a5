using Sollavo.Runtime.Structure.Forms.Masters;
using System.Collections.Generic;

namespace Sollavo.Runtime.Structure.Forms.Static
{
    /// <summary>
    /// Given a specific form master id, return the static form object that corresponds to that id.
    /// </summary>
    public interface IStaticCalcFormResolver
    {
        /// <summary>
        /// existingIds lists the masters already present; allowUpdates controls whether a different
        /// version may be resolved.
        /// </summary>
        IStaticCalcForm Resolve(FormMasterId id, IEnumerable<FormMasterId> existingIds, bool allowUpdates);
    }
}
