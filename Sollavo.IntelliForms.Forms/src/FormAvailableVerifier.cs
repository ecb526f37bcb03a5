/*
 * Filters requested form master IDs down to those whose year's repository holds a master with the
 * same name. When the ID has a version, the master's version must also be at least that high. IDs
 * are grouped by year, so each enumeration fetches one repository per year. Results come out
 * grouped by year, in the order each year first appears.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.Forms
{
    [Export(typeof (IFormAvailableVerifier))]
    public class FormAvailableVerifier : IFormAvailableVerifier
    {
        private readonly IMultiYearFormMasterRepository _multiYearFormMasterRepository;

        [ImportingConstructor]
        public FormAvailableVerifier(IMultiYearFormMasterRepository multiYearFormMasterRepository)
        {
            _multiYearFormMasterRepository = multiYearFormMasterRepository;
        }

        public IEnumerable<FormMasterId> FilterAvailableForms(IEnumerable<FormMasterId> formMasters)
        {
            return formMasters.GroupBy(f => f.Year)
                              .Select(ids => new { ids, year = ids.Key })
                              .Select(d => new { d, repository = _multiYearFormMasterRepository.GetRepository(d.year) })
                              .SelectMany(d => d.d.ids, (d, formId) => new { d, formId })
                              .Select(d => new { d, formIsAvailable = d.d.repository.MasterIds.Any(masterId => (masterId.Name == d.formId.Name && (!d.formId.Version.HasValue || masterId.Version >= d.formId.Version))) })
                              .Where(d => d.formIsAvailable)
                              .Select(d => d.d.formId);
        }
    }
}
