/*
 * Turns form masters into tax form descriptors in two ways: those a formset already uses, one per
 * master id, and the latest installed version of each name and year. Each public method first
 * makes sure the form properties map is loaded; the private addable query relies on its caller to
 * have done so. LatestInstalledMasters groups by name and year, keeps the highest version, and
 * orders the result by name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Infrastructure.Taxes;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.Forms
{
    public partial class FormPropertyResolver
    {
        public IEnumerable<TaxFormDescriptor> GetExistingDescriptors(IFormset formset)
        {
            EnsureFormPropertiesMapIsLoaded();

            // Collects the master file names, without extension, of the formset's forms that
            // cannot be duplicated, and passes them to each descriptor's conversion.
            var nonDuplicatableForms = formset.Forms.Where(f => !f.CanDuplicate(false)).Select(f => Path.GetFileNameWithoutExtension(f.MasterName)).ToList();

            // Forms that share a master id collapse to one descriptor, and masters with no known
            // descriptor are dropped, so two forms of one master give a single entry.
            return formset.Forms
                .Select(f => GetDescriptor(f.MasterId))
                .Where(d => d != null)
                .GroupBy(d => d.Id)
                .Select(g => MasterToTaxFormDescriptor(g.First(), nonDuplicatableForms))
                .ToList();
        }

        public IEnumerable<TaxFormDescriptor> GetInstalledDescriptors()
        {
            EnsureFormPropertiesMapIsLoaded();

            return LatestInstalledMasters(_repository.Descriptors.AsEnumerable())
                .Select(d => MasterToTaxFormDescriptor(d, null))
                .ToList();
        }

        /// <summary>
        /// The latest installed masters of the formset's years (every year when the formset holds
        /// no form) that can be added, less those the formset holds and that may not be duplicated
        /// (nonDuplicatableForms, their master names). The caller has loaded the properties map.
        /// </summary>
        private IEnumerable<IFormMasterDescriptor> GetAddableFormMasterDescriptors(IFormset formset, List<string> nonDuplicatableForms)
        {
            // A formset with no forms gives an empty year list, which the next filter treats as
            // every year.
            var years = formset.Forms.Select(f => f.MasterId.Year).Distinct().ToList();

            var candidates = _repository.Descriptors.AsEnumerable()
                .Where(d => years.Count == 0 || years.Contains(d.Id.Year))
                .Where(d => GetAddable(d))
                .Where(d => !nonDuplicatableForms.Contains(d.Metadata[FormMasterMetadata.MasterName].AsString));

            return LatestInstalledMasters(candidates).ToList();
        }

        private static IEnumerable<IFormMasterDescriptor> LatestInstalledMasters(IEnumerable<IFormMasterDescriptor> descriptors)
        {
            return descriptors
                .GroupBy(d => d.Id.Name + ";" + d.Id.Year)
                .Select(g => g.OrderByDescending(d => d.Id.Version ?? 0).First())
                .OrderBy(d => d.Id.Name);
        }
    }
}
