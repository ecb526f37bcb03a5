/*
 * Tracks, per master name, the versions expected to update, and answers whether a given version
 * has finished for a status type by handing the question to that master's FormUpdateStatus.
 */
using System.Collections.Generic;

namespace Sollavo.Brasaren.Updating
{
    /// <summary>
    /// Used to track completion of masters.
    /// </summary>
    public class FormsUpdateStatus
    {
        private readonly Dictionary<string, FormUpdateStatus> _formsResults = new Dictionary<string, FormUpdateStatus>();

        public int FormsCount
        { get { return _formsResults.Count; } }

        public void AddForm(string masterName, int version)
        {
            // Repeated adds for one master name share a single FormUpdateStatus that collects each
            // version.
            if (!_formsResults.TryGetValue(masterName, out var results))
            {
                results = new FormUpdateStatus();
                _formsResults.Add(masterName, results);
            }

            results.AddVersion(version);
        }

        public bool FormFinished(StatusType statusType, string masterName, int version)
        {
            lock (_formsResults)
            {
                if (!_formsResults.TryGetValue(masterName, out var result))
                {
                    // An untracked master counts as finished, so callers never wait on a form that
                    // was never added.
                    return true;
                }

                return result.Finished(statusType, version);
            }
        }
    }
}
