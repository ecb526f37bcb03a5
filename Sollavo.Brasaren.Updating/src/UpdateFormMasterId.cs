/*
 * Holds a form master id, whether it is the original version and whether a full download is
 * wanted, all fixed at construction. It also holds a current version that starts at zero and can
 * be set later. ToString shows all four values on one line.
 */
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Brasaren.Updating {
    /// <summary>
    /// Used by the update processor.
    /// </summary>
    public class UpdateFormMasterId {
        public UpdateFormMasterId(FormMasterId id, bool isOriginalVersion, bool fullDownload = false) {
            Id = id;
            IsOriginalVersion = isOriginalVersion;
            CurrentVersion = 0;
            FullDownload = fullDownload;
        }

        public FormMasterId Id { get; private set; }

        public bool IsOriginalVersion { get; private set; }

        public int CurrentVersion { get; set; }

        /// <summary>
        /// Is this a fully-qualified form download?
        /// </summary>
        public bool FullDownload { get; private set; }

        public override string ToString() {
            return string.Format("{0} (v{1}; IsOrig={2}; Full={3})", Id, CurrentVersion, IsOriginalVersion, FullDownload);
        }
    }
}
