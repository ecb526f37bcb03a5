using Sollavo.Core.Model;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.IntelliForms.Profiles.UI
{
    /// <summary>
    /// One open form offered when a profile is applied: its name, rank (the form's display order,
    /// by which the list is sorted), client folder, and for a Business profile whether the form
    /// takes one and as whom (ApplyProfileToOption: payer or recipient).
    /// </summary>
    public class SelectableForm<T> : Selectable<T>
    {
        public SelectableForm(T item) : base(item)
        {
        }

        public string Name { get; set; }
        public string Type { get; set; }
        public string ClientFolder { get; set; }
        public double Rank { get; set; }
        public bool CanApplyBusinessProfileOnForm { get; set; }
        public ApplyProfileToOptions ApplyProfileToOption { get; set; }
    }
}
