namespace Sollavo.Core.Matrix
{
    /// <summary>
    /// Sets how a lookup treats an empty cell: skip it, create an item, or return null.
    /// </summary>
    public enum MissingItemHandling
    {
        Skip = 0,
        Create = 1,
        ReturnNull = 2
    }
}
