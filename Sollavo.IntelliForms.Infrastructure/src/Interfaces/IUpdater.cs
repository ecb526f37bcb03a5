/*
 * Contract for form and application updates. It checks for form, manifest and application updates,
 * updates forms, chosen form masters or the application, and runs automatic and manual update
 * passes. UpdateInProgress and UpdateComplete let callers follow a running update.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IUpdater
    {
        bool UpdateInProgress { get; }
        IObservable<Unit> UpdateComplete { get; }
        Task<bool> UpdateFormMastersAsync(IEnumerable<FormMasterId> formMasters, bool showDialogIfNoUpdateNeeded = false, bool closeIfCompletedSuccessfully = true);
        Task<bool> CheckForFormsUpdatesAsync();
        Task<bool> CheckForFormsAndManifestsUpdatesAsync();
        Task<bool> CheckForApplicationUpdatesAsync();
        Task<bool> UpdateFormsAsync();
        Task UpdateApplicationAsync();
        Task AutomaticUpdateAsync();
        Task ProcessManualUpdatesAsync();
    }
}
