using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.Structure.Forms.Static.Standard;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    /// <summary>
    /// Resolves the static calc form for a master id, preferring an existing id with the same name
    /// and falling back to wildcard rules.
    /// </summary>
    public class AppStaticCalcFormResolver : IStaticCalcFormResolver
    {
        private readonly IFormMasterRepository _masterRepository;

        public AppStaticCalcFormResolver(IFormMasterRepository masterRepository)
        {
            _masterRepository = masterRepository;
        }

        private static readonly List<IWildcardFormMasterIdMatchRule> _wildcardRules =
            new List<IWildcardFormMasterIdMatchRule>
                {
                    new FormIdMatchIdExact()
                };

        private static readonly List<IWildcardFormMasterIdMatchRule> _wildcardRulesForUpdating =
            new List<IWildcardFormMasterIdMatchRule>
                {
                    // do not include FormIdMatchIdExact, as we never want the default wildcard match to return a
                    // form with incorrect version
                    
                    // for updating, in other words, for the return of a calc form to update the stored form,
                    // we are saying we want maximum version, and that may happen if our attemp to match on
                    // the exact IDname.-pp.-yr fails - i.e. if the IDMaster.-pp. is not stored back in the
                    // .-pp. that it was instantiated from; this is expected, as a cal form can be an IDmaster
                    // associated with one form, but can be stored back in another; in other words,
                    // it is not easy to unambiguously pick a "from.-pp." version number for an IDmaster
                    new FormIdMatchVersionOrGreater()
                };


        public IStaticCalcForm Resolve(FormMasterId id, IEnumerable<FormMasterId> existingIds, bool allowUpdates)
        {
            // A null id gets an empty calc form without touching the repository.
            if (id.IsNullId)
                return new StaticCalcForm(id);

            // Existing ids are matched by name only, using case-sensitive equality, while the
            // wildcard rules compare names ignoring case.
            var match = existingIds == null ? null : existingIds.FirstOrDefault(i => i.Name == id.Name);

            IStoredFormMaster masterForm = null;

            if (match != null)
                masterForm = _masterRepository.Masters.GetItemAllowUpdates(match, allowUpdates);
            
            // if no match, or if match can't be found, attempt a wildcard match
            if (masterForm == null)
                masterForm = AttemptWildCardLoad(id, allowUpdates);

            // Returns null when neither the named match nor any wildcard candidate yields a stored
            // master.
            if (masterForm == null) return null;

            return masterForm.LoadStaticCalcs();
        }

        private IStoredFormMaster AttemptWildCardLoad(FormMasterId matchId, bool allowUpdates)
        {
            var wcMatchId = GetBestWildCardId(matchId, allowUpdates);

            if (wcMatchId == null)
            {
                // Walking back through earlier periods happens only when both dev-mode settings
                // are on.
                if (RuntimeDevModePreferences.IsDevModeEnabled && RuntimeDevModePreferences.DoFindBestVersionForMasterId)
                {
                    wcMatchId = DevModeGetBestId(matchId, allowUpdates);
                }

                if (wcMatchId == null) return null;
            }

            // In this situation, the wildcardId is based on a match between the real id (an exact year with a).year and a form with a year of -1
            // and a matching period
            // ideally we would apply the version logic here
            // however the rules above may obviate this need
            // ex. if this call comes from updating a .-pp., the match to an idmaster in a different form (i.e. different .-pp.) would not work anyway
            // ex. if this call comes from opening an index, and an assoc cal form exists, and allowupdates=false, this logic to use the max verion form would fail
            //     b/c it will (correctly) return the original (end of year) version (assuming it always returns the .-pp. from the opened index)
            //     returning this version allows the forms to be pre-updated, and then updated subsequently when the user makes modifications
            return _masterRepository.Masters.GetItemAllowUpdates(wcMatchId, allowUpdates);
        }

        private FormMasterId DevModeGetBestId(FormMasterId matchId, bool allowUpdates)
        {
            // Period 1 or no period has nothing earlier to try; for period 4 the search tries 3,
            // then 2, then 1 and stops at the first hit.
            if (matchId.Period == null || matchId.Period <= 1) return null;
            for (int p = matchId.Period.Value - 1; p >= 1; p--)
            {
                var earlierPeriodId = new FormMasterId
                {
                    Name = matchId.Name,
                    Period = p,
                    Version = matchId.Version,
                    Year = matchId.Year
                };

                var bestId = GetBestWildCardId(earlierPeriodId, allowUpdates);
                if (bestId != null) return bestId;
            }

            return null;
        }

        private FormMasterId GetBestWildCardId(FormMasterId matchId, bool allowUpdates, int? desiredVersion = null)
        {
            var candidateIds = GetCandidates(matchId, allowUpdates);

            if (candidateIds.IsEmpty()) return null;

            if (desiredVersion != null)
            {
                return candidateIds.FirstOrDefault(x => x.Version == desiredVersion);
            }

            // Among several candidates the highest version wins; for candidates at versions 2, 5
            // and 5, one of the version-5 ids is returned.
            return candidateIds.MaxBy(c => c.Version);
        }

        private FormMasterId[] GetCandidates(FormMasterId matchId, bool allowUpdates)
        {
            return _masterRepository.MasterIds.Where(x => DoWildCardMatch(matchId, x, allowUpdates)).ToArray();
        }

        /// <summary>
        /// With allowUpdates the version-or-greater rule is used, otherwise only the exact rule; a
        /// candidate matches if any rule in the list accepts it.
        /// </summary>
        private static bool DoWildCardMatch(FormMasterId id, FormMasterId candidateId, bool allowUpdates)
        {
            // wildrule rules
            // 1. for calc forms, the formyears will (almost) always be -1
            // 2. for calc forms imported from a different year, the version num may be greater
            // 3. formperiods will not be wildcards
            // 4. form name will not be a wildcard
            
            return (allowUpdates
                    ? _wildcardRulesForUpdating
                    : _wildcardRules)
                   .FirstOrDefault(r => r.Match(id, candidateId)) != null;
        }
    }
    
    
}
