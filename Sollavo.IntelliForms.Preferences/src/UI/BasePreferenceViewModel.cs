using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.IntelliForms.Preferences.UI;

/// <summary>
/// One entry of a preferences tab: a single preference or a subgroup of them. Edits stay in the
/// entry until Commit writes them to the repository; Rollback takes back the committed value and
/// Reset the defaults.
/// </summary>
public abstract class BasePreferenceViewModel : BaseModel
{
    protected BasePreferenceViewModel(IPreferenceRepository preferences)
    {
        Preferences = preferences;
    }

    protected IPreferenceRepository Preferences { get; }

    /// <summary>
    /// The tab the entry shows on.
    /// </summary>
    public string Group { get; protected set; }

    /// <summary>
    /// Blank for an entry of its own; otherwise the subgroup that holds it.
    /// </summary>
    public string SubGroup { get; protected set; }

    /// <summary>
    /// Orders the entries of a tab.
    /// </summary>
    public double Rank { get; protected set; }

    /// <summary>
    /// True while the edited value differs from the committed one.
    /// </summary>
    public abstract bool HasChanged { get; }

    public abstract void Commit();

    public abstract void Rollback();

    public abstract void Reset();

    public abstract void GiveFocus();
}
