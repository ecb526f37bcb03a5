namespace System
{
    /// <summary>
    /// Enum with a single value, 0, for generic parameters that carry nothing; the other names
    /// are aliases of it.
    /// </summary>
    public enum UnusedType
    {
        UnusedValue = 0,
        Value = UnusedValue,
        None = UnusedValue,
        Default = UnusedValue,
        Unavailable = UnusedValue,
    }
}
