using Sollavo.Core.Values;

namespace Sollavo.Runtime.Backup
{
    /// <summary>
    /// The id of one backed-up version of a stored item: the item's own id, its name and the
    /// version.
    /// </summary>
    public interface IVersionedId
    {
        string Name { get; }

        Variant InnerId { get; }

        string Version { get; }

        Variant Id { get; }
    }
}
