/*
 * Tracks, for each registered form version, which status steps are done. AddVersion must register
 * a version before Finished can mark it, and Finished then reports whether every registered
 * version has reached that step.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Sollavo.Brasaren.Updating
{
    [DebuggerDisplay("{DebugOutput}")]
    public class FormUpdateStatus
    {
        private readonly Dictionary<int, FormUpdateVersionStatus> _versionResults = new Dictionary<int, FormUpdateVersionStatus>();

        internal string DebugOutput => string.Join(", ", _versionResults.Select(p => $"{p.Key}: {p.Value.DebugOutput}"));

        public void AddVersion(int version)
        {
            // A duplicate version is ignored, so an existing version keeps its flags.
            if(!_versionResults.ContainsKey(version))
            {
                var newVersion = new FormUpdateVersionStatus();
                _versionResults.Add(version, newVersion);
            }
        }

        public bool Finished(StatusType statusType, int version)
        {
            // An unregistered version is not marked and yields false.
            if(!_versionResults.ContainsKey(version))
                return false;

            _versionResults[version].VersionStatus[(int) statusType] = true;

            // Finishing version 1 and then version 2, with both registered, gives false and then
            // true.
            foreach(var result in _versionResults)
            {
                if(!result.Value.VersionStatus[(int) statusType])
                    return false;
            }

            return true;
        }
    }
}
