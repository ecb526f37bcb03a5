/*
 * Holds one version's step flags, indexed by StatusType cast to int.
 */
using System.Diagnostics;

namespace Sollavo.Brasaren.Updating
{
    [DebuggerDisplay("{DebugOutput}")]
    public class FormUpdateVersionStatus
    {
        public bool[] VersionStatus = new bool[2];

        /// <summary>
        /// Download unset reads Not Done, even if Process is set.
        /// </summary>
        internal string DebugOutput =>
            !VersionStatus[(int)StatusType.Download] ?
                "Not Done"
            : !VersionStatus[(int)StatusType.Process] ?
                "Downloaded"
            : "Processed";
    }
}
