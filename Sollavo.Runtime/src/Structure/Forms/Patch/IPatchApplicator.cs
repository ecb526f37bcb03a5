using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Patch
{
    /// <summary>
    /// Used to apply any available patches to form_presentation and sheet files.
    /// </summary>
    public interface IPatchApplicator
    {
        /// <summary>
        /// Applies every patch available for the given master in place.
        /// </summary>
        void ApplyPatchesTo(FormMasterId id);
    }
}
