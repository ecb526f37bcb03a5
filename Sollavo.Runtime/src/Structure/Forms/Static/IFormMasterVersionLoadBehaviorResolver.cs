using Prism.Events;
using Sollavo.Core.Model;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Core.IO;

namespace Sollavo.Runtime.Structure.Forms.Static
{
    public enum VersionResolutionBehavior
    {
        ExactMatch,   //  use the exact version of form_presentation and sheets. Raise an exception if no match is found
        LatestAvailable, // use the latest available version of form_presentation and sheets
        /// <summary>
        /// Skip and Error are picked by the resolver per master id.
        /// </summary>
        Skip,
        Error
    }

    public interface IFormMasterVersionLoadBehaviorResolver
    {
        /// <summary>
        /// Decides how the given master's versions are loaded.
        /// </summary>
        VersionResolutionBehavior Resolve(FormMasterId id);
    }
}
