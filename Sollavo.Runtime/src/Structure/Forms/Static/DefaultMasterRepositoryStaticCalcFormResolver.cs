/*
 * Turns a form master id into its static calculation form by finding a stored master in the
 * repository and loading its static calcs. An id with period, version and a year above 1 goes
 * straight to a keyed lookup. Any other id is matched by scanning the masters in repository order
 * and taking the first one whose name matches by EqualsIgnoreCase and whose given parts agree.
 */
using Sollavo.Runtime.Structure.Forms.Masters;
using System;
using System.Collections.Generic;

namespace Sollavo.Runtime.Structure.Forms.Static
{
    public class DefaultMasterRepositoryStaticCalcFormResolver : IStaticCalcFormResolver
    {
        private readonly IFormMasterRepository _repository;

        public DefaultMasterRepositoryStaticCalcFormResolver(IFormMasterRepository repository)
        {
            _repository = repository;
        }

        public IStaticCalcForm Resolve(FormMasterId id, IEnumerable<FormMasterId> existingIds, bool allowUpdates)
        {
            IStoredFormMaster master = null;

            // Manual ids don't have tax years -- prefer to match with existing tax years if possible
            if (id.Period == null || id.Version == null || id.Year <= 1)
            {
                foreach (var m in _repository.Masters.Items)
                {
                    if (m.Id.Name.EqualsIgnoreCase(id.Name))
                    {
                        // A Year of 0 or 1 accepts any year. For example, an id with Year 0 and a
                        // null Version takes the first master with the same name, whatever its
                        // year and version.
                        if (id.Year <= 1 || m.Id.Year == id.Year)
                        {
                            if (id.Version != null && m.Id.Version != id.Version)
                            {
                                continue; // there may be more than one matching version
                            }

                            if (id.Period != null && m.Id.Period != id.Period)
                            {
                                continue; // there may be more than one matching period
                            }

                            master = m;
                            break;
                        }
                    }
                }
            }
            else
            {
                master = _repository.Masters.GetItem(id);
            }

            // Null when no master matched or the keyed lookup found nothing; otherwise the loaded
            // static calcs.
            return master?.LoadStaticCalcs();
        }
    }
}
