/*
 * Records which form masters have been used as one semicolon-separated string in the preference
 * repository. AddUsedFormsAsync and GetUsedFormsAsync both go through Read under the same lock, so
 * one caller's read, append and save cannot interleave with another's. Both run synchronously and
 * return already finished tasks.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Update.Interfaces;
using Sollavo.Metadata;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.Update
{
    /// <summary>
    /// Keeps the forms used so far in the preferences, one form master id after another, so that
    /// form updates fetch only those.
    /// </summary>
    [Export(typeof(IUsedFormsProvider))]
    public class UsedFormsProvider : IUsedFormsProvider
    {
        public static readonly MetadataKey<string> UsedFormsKey = new MetadataKey<string>("UsedForms", "", true);

        private readonly IPreferenceRepository _preferenceRepository;
        private readonly object _lock = new object();

        [ImportingConstructor]
        public UsedFormsProvider(IPreferenceRepository preferenceRepository)
        {
            _preferenceRepository = preferenceRepository;
        }

        public Task AddUsedFormsAsync(IEnumerable<FormMasterId> forms)
        {
            lock (_lock)
            {
                var used = Read();
                // Only ids not yet stored are appended, in input order; for example, a stored
                // "A;B" with forms B and C gives added [C] and the new value "A;B;C".
                var added = forms.Select(f => f.ToString()).Where(f => !used.Contains(f)).ToList();
                // When nothing is new, the repository is neither written nor saved.
                if (added.Count > 0)
                {
                    _preferenceRepository.SetValue(UsedFormsKey, string.Join(";", used.Concat(added)));
                    _preferenceRepository.Save();
                }
            }
            return Task.FromResult(0);
        }

        public Task<IEnumerable<FormMasterId>> GetUsedFormsAsync()
        {
            lock (_lock)
            {
                return Task.FromResult<IEnumerable<FormMasterId>>(Read().Select(FormMasterId.Parse).ToList());
            }
        }

        private List<string> Read()
        {
            // A missing value reads as empty, and RemoveEmptyEntries keeps an empty string or a
            // stray ";" from yielding an empty id.
            var value = _preferenceRepository.GetValue(UsedFormsKey) ?? "";
            return value.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }
}
