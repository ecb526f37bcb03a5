namespace Sollavo.Core.Values.Services {
    using System;

    /// <summary>
    /// Base equality visitor, which contains logic for resolving primitive values.
    /// Complex values (enhanced, app-defined, or value lists) should be handled in specific implementations.
    /// </summary>
    /// <typeparam name="T">The type of the first variant.</typeparam>
    /// <remarks>The first value is passed strictly for use in complex type comparisons.
    /// For instance, <c>(double) value == (double)firstValue</c> should never be used; instead, use
    /// façade functions defined by <see cref="Variant"/>.</remarks>
    public class EqualityVisitorBase<T> : IVariantVisitor<T, bool> {
        /// <summary>Visits a special type.</summary>
        /// <param name="firstValue">The first value.</param>
        /// <param name="specialType"><see cref="VariantTypeCode"/> of the second value.</param>
        /// <returns><c>false</c>, unless overridden.</returns>
        public virtual bool VisitSpecial(T firstValue, VariantTypeCode specialType) {
            // Every comparison is unequal until a subclass overrides the matching kind, so an
            // unhandled pair of kinds compares unequal.
            return false;
        }

        /// <summary>Visits a double value.</summary>
        /// <param name="firstValue">The first value.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>false</c>, unless overridden.</returns>
        public virtual bool Visit(T firstValue, double value) {
            // The first value arrives through the type parameter; compare it with the façade
            // functions on Variant, not by casting.
            return false;
        }

        /// <summary>Visits a int value.</summary>
        /// <param name="firstValue">The first value.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>false</c>, unless overridden.</returns>
        public virtual bool Visit(T firstValue, int value) {
            return false;
        }

        /// <summary>Visits a string value.</summary>
        /// <param name="firstValue">The first value.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>false</c>, unless overridden.</returns>
        public virtual bool Visit(T firstValue, string value) {
            return false;
        }

        /// <summary>Visits a bool value.</summary>
        /// <param name="firstValue">The first value.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>false</c>, unless overridden.</returns>
        public virtual bool Visit(T firstValue, bool value) {
            return false;
        }

        /// <summary>Visits a Guid value.</summary>
        /// <param name="firstValue">The first value.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>false</c>, unless overridden.</returns>
        public virtual bool Visit(T firstValue, Guid value) {
            return false;
        }

        /// <summary>Visits a DateTime value.</summary>
        /// <param name="firstValue">The first value.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>false</c>, unless overridden.</returns>
        public virtual bool Visit(T firstValue, DateTime value) {
            return false;
        }

        /// <summary>Visits a enhanced value.</summary>
        /// <param name="firstValue">The first value.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>false</c>, unless overridden.</returns>
        public virtual bool Visit(T firstValue, EnhancedValue value) {
            // Composite kinds are never compared here; a subclass must compare their parts,
            // usually by visiting them again.
            return false;
        }

        /// <summary>Visits a app-defined value.</summary>
        /// <param name="firstValue">The first value.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>false</c>, unless overridden.</returns>
        public virtual bool Visit(T firstValue, AppDefinedValue value) {
            return false;
        }

        /// <summary>Visits a value list value.</summary>
        /// <param name="firstValue">The first value.</param>
        /// <param name="valueList">The value.</param>
        /// <returns><c>false</c>, unless overridden.</returns>
        public virtual bool Visit(T firstValue, System.Collections.Generic.IEnumerable<Variant> valueList) {
            // No list is ever equal in this base, including two empty lists.
            return false;
        }

        /// <summary>Visits a byte[] value.</summary>
        /// <param name="firstValue">The first value.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>false</c>, unless overridden.</returns>
        public virtual bool Visit(T firstValue, byte[] value) {
            // No byte comparison happens in this base.
            return false;
        }

        /// <summary>Visits a decimal value.</summary>
        /// <param name="firstValue">The first value.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>false</c>, unless overridden.</returns>
        public virtual bool Visit(T firstValue, decimal value) {
            return false;
        }
    }
}
