namespace Sollavo.Core.Values.Services {
    /// <summary>Implement <see cref="EnhancedValue"/> conversion.  No string prefix.</summary>
    public class ValueConverterEnhancedValue<TContext> : CoreValueConverter<EnhancedValue, TContext> {
        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="EnhancedValue"/>.</returns>
        public override EnhancedValue? Visit(TContext context, EnhancedValue value) {
            // Only an enhanced value converts, and it is returned as is.
            return value;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="EnhancedValue"/>.</returns>
        public override EnhancedValue? Visit(TContext context, string value) {
            // Strings give null, meaning no conversion; no parsing is tried.
            return null;
        }
    }
}
