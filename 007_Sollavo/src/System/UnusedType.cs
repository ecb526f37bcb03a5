namespace System
{
    /// <summary>
    /// Enum with a single member whose value is 0.
    /// </summary>
    public enum UnusedType
    {
        UnusedValue = 0
    }
}
