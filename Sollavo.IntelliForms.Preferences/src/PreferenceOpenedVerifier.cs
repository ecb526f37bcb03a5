/*
 * Holds the flag that PreferenceOpener keeps true while its modal preferences dialog is shown.
 */
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using System.ComponentModel.Composition;

namespace Sollavo.IntelliForms.Preferences
{
    [Export(typeof(IPreferenceOpenedVerifier))]
    internal class PreferenceOpenedVerifier : IPreferenceOpenedVerifier
    {
        public bool IsPreferenceDialogOpened
        {
            get; set;
        }
    }
}
