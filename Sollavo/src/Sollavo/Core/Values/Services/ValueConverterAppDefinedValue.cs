namespace Sollavo.Core.Values.Services {
    /// <summary>Implement <see cref="AppDefinedValue"/> conversion.  No string prefix.</summary>
    public class ValueConverterAppDefinedValue<TContext> : CoreValueConverter<AppDefinedValue, TContext> {
        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="AppDefinedValue"/>.</returns>
        public override AppDefinedValue? Visit(TContext context, AppDefinedValue value) {
            // Only an app-defined value converts, and it is returned as is.
            return value;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="AppDefinedValue"/>.</returns>
        public override AppDefinedValue? Visit(TContext context, string value) {
            // Strings give null, meaning no conversion; no parsing is tried.
            return null;
        }
    }
}
