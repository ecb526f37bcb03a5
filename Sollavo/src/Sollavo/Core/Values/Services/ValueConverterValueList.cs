namespace Sollavo.Core.Values.Services {
    using System.Collections.Generic;

    /// <summary>Implement value list conversion.  No string prefix.</summary>
    public class ValueConverterValueList<TContext> : CoreValueConverterNullable<IEnumerable<Variant>, TContext> where TContext : IVariantTypeServices {
        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="IEnumerable{Variant}"/>.</returns>
        public override IEnumerable<Variant> Visit(TContext context, IEnumerable<Variant> value) {
            // The sequence is returned as is, not copied.
            return value;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="IEnumerable{Variant}"/>.</returns>
        public override IEnumerable<Variant> Visit(TContext context, string value) {
            // break each character into a separate string value
            return System.Linq.Enumerable.Select(value, c => context.CreateValue(c.ToString()));
        }
    }
}
