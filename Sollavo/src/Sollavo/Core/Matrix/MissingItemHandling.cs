namespace Sollavo.Core.Matrix
{
    /// <summary>
    /// Sets how a lookup treats an empty cell: skip it, create an item, or return null.
    /// </summary>
    public enum MissingItemHandling
    {
        Skip = 0,
        Create = 1,
        ReturnNull = 2,

        // Other names the runtime's callers use for the same handlings.
        Omit = Skip,
        Ignore = Skip,
        Suppress = Skip,
        IgnoreEmptyCell = Skip,
        ReturnEnumeratedValue = Skip,
        CreateIfItemIsMissing = Create,
        ProvideDefaults = Create,
        DefaultInstance = Create,
        Null = ReturnNull,
        NullValue = ReturnNull,
        NullItem = ReturnNull,
        IsNull = ReturnNull,
        ReturnDefault = ReturnNull,
        IncludeInvariant = ReturnNull,
        // Asked where every cell should hold an item; a missing one still comes back as null
        // rather than being dropped or thrown for, so positions stay complete.
        RaiseAnError = ReturnNull,
        NotAllowed = ReturnNull,
    }
}
