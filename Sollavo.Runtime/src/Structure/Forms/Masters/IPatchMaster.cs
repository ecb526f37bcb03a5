using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Runtime.Structure.Forms.Patch;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
    /// <summary>
    /// A patch that moves a form master from one version to another, with the annotations that
    /// describe its changes.
    /// </summary>
    public interface IPatchMaster : IIdentifiable<PatchMasterId>
    {
        IEnumerable<FormMasterAnnotation> Annotations { get; }
    }
}
