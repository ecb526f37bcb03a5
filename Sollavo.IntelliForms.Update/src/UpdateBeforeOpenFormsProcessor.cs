/*
 * Filters and refreshes form manifests before forms are opened or a client is created. Online-only
 * manifests pass straight through. The others are checked for being stored, complete and
 * available. If any fails that check, the updater runs over all non-online manifests and
 * availability is checked again. The result lists the available non-online manifests in input
 * order, followed by the online-only ones, and an OpenException with NoForms set marks the case
 * where nothing usable remains.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Processors;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.UI;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.IntelliForms.Update
{
    [Export(typeof(IFormsOpeningProcessor))]
    [ExportMetadata("order", -10)]
    public class UpdateBeforeOpenFormsProcessor : IFormsOpeningProcessor
    {
        #region Fields

        /// <summary>
        /// Wrapped in Lazy so the updater is only created when at least one manifest actually needs
        /// updating.
        /// </summary>
        private readonly Lazy<IUpdater> _formMastersUpdater;
        private readonly IFormAvailableVerifier _formAvailableVerifier;

        #endregion

        #region ctor

        /// <summary>
        /// Standard constructor per MEF.
        /// </summary>
        /// <param name="formMastersUpdater">Engine that updates forms.</param>
        [ImportingConstructor]
        public UpdateBeforeOpenFormsProcessor(Lazy<IUpdater> formMastersUpdater, IFormAvailableVerifier formAvailableVerifier)
        {
            _formMastersUpdater = formMastersUpdater;
            _formAvailableVerifier = formAvailableVerifier;
        }

        #endregion

        #region Implementation of IFormsOpeningProcessor

        /// <summary>
        /// Updates masters before opening forms or creating a new client.
        /// </summary>
        /// <param name="formMasters">List of masters that should be updated.</param>
        /// <param name="clientName">Name of client to be created.  May be null if not creating client.</param>
        /// <param name="formset">Instantiated formset.  May be null.</param>
        /// <returns>Processed array of form masters.</returns>
        public async Task<FormManifestDescriptor[]> ProcessAsync(FormManifestDescriptor[] formMasters, 
                                                           string clientName = null, IFormset formset = null)
        {
            // An empty input fails at once, before any filtering, with the same NoForms error as
            // the end-of-method check.
            if (!formMasters.Any())
            {
                throw new OpenException("No forms were downloaded because they are not available at this time.  The client cannot be created.\n\nPlease check back later for form availability.",
                                        "Forms Not Updated") { NoForms = true };
            }

            FormManifestDescriptor[] onlineForms = formMasters.Where(i => i.IsOnlineOnly).ToArray();
            // Except yields distinct elements, so a duplicated non-online manifest appears once in
            // this array.
            FormManifestDescriptor[] formMastersNotOnline = formMasters.Except(onlineForms).ToArray();
            // If every manifest is online-only, the input is returned unchanged without touching
            // the verifier or the updater.
            if (!formMastersNotOnline.Any()) return formMasters;

            // Only manifests that are stored locally and flagged complete can skip the update.
            IEnumerable<FormManifestDescriptor> completeForms = formMastersNotOnline.Where(fm => fm.IsStored && fm.ClientFormDescriptor.GetValue<bool>(FormDescriptor.IsCompleteKey));
            var availableFormsComplete = _formAvailableVerifier.FilterAvailableForms(completeForms.Select(f => f.Id)).ToList();

            // A manifest needs updating if it is not stored, not complete, or not reported
            // available by the verifier.
            var formsToUpdate = formMastersNotOnline.Where(f => !availableFormsComplete.Contains(f.Id)).Memoize();

            if (formsToUpdate.Any())
            {
                using (new SuspendCurrentCursor())
                {
                    // Once any manifest needs it, the update covers every non-online manifest, not
                    // only the ones that failed the check.
                    await _formMastersUpdater.Value.UpdateFormMastersAsync(formMastersNotOnline.Select(f => f.Id), true, true);
                }
            }

            // Availability is checked again so that forms the update just fetched are counted.
            var availableForms = _formAvailableVerifier.FilterAvailableForms(formMastersNotOnline.Select(f => f.Id)).ToList();
            // This pairs each master with each available id and keeps the matches, so the order
            // follows formMasters. For example, masters A, B, C with available ids C, A give A, C.
            var availableFormsDescriptors = formMasters.SelectMany((formMaster => availableForms), (formMaster, form) => new { formMaster, form })
                .Where(b => b.formMaster.Id.Equals(b.form))
                .Select(b => b.formMaster).ToList();

            // If none of the form masters that are available to be downloaded in this app domain are available, then throw an exception.
            if (availableFormsDescriptors.Count == 0 && !onlineForms.Any())
            {
                throw new OpenException("No forms were downloaded because they are not available at this time.  The client cannot be created.\n\nPlease check back later for form availability.",
                                        "Forms Not Updated") { NoForms = true };
            }

            // Online-only manifests are appended after the available ones.
            return availableFormsDescriptors.Concat(onlineForms).ToArray();
        } 

        #endregion
    }
}
