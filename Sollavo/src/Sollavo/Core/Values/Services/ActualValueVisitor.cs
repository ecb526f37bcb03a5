namespace Sollavo.Core.Values.Services {
    using System;
    using System.Collections.Generic;

    using Sollavo.Core.Values;

    /// <summary>The actual value visitor class.  Returns the underlying type.</summary>
    /// <typeparam name="TContext">The visiting type.</typeparam>
    public class ActualValueVisitor<TContext> : IValueConverter<TContext, Variant, object>, IVariantVisitor<TContext, object> {
        /// <summary>Converts the specified value to the actual value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <param name="gotError"><c>true</c> if an error occured.</param>
        /// <returns>An instance of the underlying type, or <c>null</c>.</returns>
        public virtual object ConvertValue(TContext context, Variant value, ref bool gotError) {
            // Value types are boxed, so the result holds a copy and not a live reference.
            var result = value.Accept(context, this);
            // Null means failure only when a visit returns null; a string variant holding null is
            // reported as an error too.
            if (result == null) {
                // The flag is only ever set here, never cleared, so a flag set by an earlier call
                // stays set.
                gotError = true;
            }
            return result;
        }

        #region Implementation of IVariantVisitor

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="specialType">Type of the special.</param>
        /// <returns>The enumerated value.</returns>
        public object VisitSpecial(TContext context, VariantTypeCode specialType) {
            // A special kind is returned as its enum code, boxed, so it is never null and never
            // reported as an error.
            return specialType;
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="double"/>.</returns>
        public object Visit(TContext context, double value) {
            return value;
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="int"/>.</returns>
        public object Visit(TContext context, int value) {
            return value;
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="string"/>.</returns>
        public object Visit(TContext context, string value) {
            return value;
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="bool"/>.</returns>
        public object Visit(TContext context, bool value) {
            return value;
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="Guid"/>.</returns>
        public object Visit(TContext context, Guid value) {
            return value;
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="DateTime"/>.</returns>
        public object Visit(TContext context, DateTime value) {
            return value;
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="valueList">The value.</param>
        /// <returns>An instance of <see cref="IEnumerable{Variant}"/>.</returns>
        public object Visit(TContext context, IEnumerable<Variant> valueList) {
            // The list is returned without copying; in practice it is the array held by the
            // variant.
            return valueList;
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="EnhancedValue"/>.</returns>
        public object Visit(TContext context, EnhancedValue value) {
            return value;
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="AppDefinedValue"/>.</returns>
        public object Visit(TContext context, AppDefinedValue value) {
            return value;
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="byte"/>[].</returns>
        public object Visit(TContext context, byte[] value) {
            // The stored array itself is returned, so changing it changes the variant.
            return value;
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="decimal"/>.</returns>
        public object Visit(TContext context, decimal value) {
            return value;
        }

        #endregion
    }
}
