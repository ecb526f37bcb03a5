#region Using Directives


#endregion

namespace Sollavo.Core.Values
{
    /// <summary>
    /// Provides a simple, generic interface for a _identifiable value that can be converted easily into a JSON dictionary entry. By default
    /// we expect these to be displayable without additional lookups.
    /// </summary>
    /// <typeparam name="TValue">The type of the underlying value</typeparam>
    public interface INamedValue<TValue> : IIdentifiableValue<string, TValue>
    {
        /// <summary>
        /// Returns the user-provided name for this named value
        /// </summary>
        string Name { get; }
    }
}
