/*
 * Groups one tab's preference items that share a SubGroup into a single entry, ordering them by
 * SubGroupRank and passing Commit, Rollback, Reset and focus on to them. Any item's
 * PropertyChanged is relayed as this group's HasChanged change.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.IntelliForms.Preferences.UI;

/// <summary>
/// The preferences of one tab that share a SubGroup, shown together in SubGroupRank order and
/// ranked among the tab's entries by their Rank.
/// </summary>
public class PreferenceSubGroupViewModel : BasePreferenceViewModel
{
    public PreferenceSubGroupViewModel(PreferenceItemViewModel[] items, IPreferenceRepository preferences)
        : base(preferences)
    {
        // OrderBy is stable, so items with equal SubGroupRank keep their input order. An empty
        // array throws at items[0] below.
        Items = items.OrderBy(i => i.Info.SubGroupRank).ToArray();
        Group = items[0].Group;
        SubGroup = items[0].SubGroup;
        // The group ranks at its lowest member: ranks 5 and 3 give 3.
        Rank = items.Min(i => i.Rank);

        foreach (var item in Items)
            item.PropertyChanged += (s, e) => OnPropertyChanged(nameof(HasChanged));
    }

    public IEnumerable<PreferenceItemViewModel> Items { get; }

    public override bool HasChanged => Items.Any(i => i.HasChanged);

    public override void Commit()
    {
        // Only changed items commit, while Rollback and Reset below go to every item.
        foreach (var item in Items.Where(i => i.HasChanged))
            item.Commit();
    }

    public override void Rollback()
    {
        foreach (var item in Items)
            item.Rollback();
    }

    public override void Reset()
    {
        foreach (var item in Items)
            item.Reset();
    }

    public override void GiveFocus()
    {
        Items.FirstOrDefault()?.GiveFocus();
    }
}
