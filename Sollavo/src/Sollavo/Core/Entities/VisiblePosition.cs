namespace SOLLAVO.Core.Entities
{
    /// <summary>Where a property shows (EntityMetadata.VisiblePosition); no caller names a member yet.</summary>
    public enum VisiblePosition
    {
    }
}
