namespace System
{
    /// <summary>
    /// Nullable extension methods.
    /// </summary>
    public static class NullableExtensions
    {
        /// <summary>
        /// Get the object value if <see cref="Nullable.HasValue"/> else default.
        /// </summary>
        /// <typeparam name="T">The <see cref="Type"/> that inherits from <see cref="ValueType"/>.</typeparam>
        /// <param name="that">A nullable instance for this context.</param>
        /// <returns>Object or default(T) if obj.<see cref="Nullable.HasValue"/> is false.</returns>
        public static T ValueOrDefault<T>(this Nullable<T> that)
            where T : struct
        {
            // Same result as GetValueOrDefault(); a null value yields default(T), for example 0
            // for int.
            return that.HasValue ? that.Value : default(T);
        }
    }
}
