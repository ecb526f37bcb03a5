namespace Sollavo.Core.Values.Services {
    using System;
    using System.Collections.Generic;

    using Sollavo.Core.Values;

    /// <summary>Visitor which returns the second item in the tuple passed to the visitor function.</summary>
    /// <typeparam name="TContext">The type of the context.</typeparam>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    public class PassthroughVisitor<TContext, TValue> : IVariantVisitor<Tuple<TContext, TValue>, TValue> {
        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="specialType">The value.</param>
        /// <returns>The second item in the <paramref name="context"/> tuple.</returns>
        public virtual TValue VisitSpecial(Tuple<TContext, TValue> context, VariantTypeCode specialType) {
            // Every overload ignores the visited value and returns the same second tuple item, so
            // only the kind being visited differs; a subclass overrides the kinds it wants to
            // treat otherwise.
            return context.Item2;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>The second item in the <paramref name="context"/> tuple.</returns>
        public virtual TValue Visit(Tuple<TContext, TValue> context, double value) {
            // A null tuple throws NullReferenceException here, for every kind.
            return context.Item2;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>The second item in the <paramref name="context"/> tuple.</returns>
        public virtual TValue Visit(Tuple<TContext, TValue> context, int value) {
            return context.Item2;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>The second item in the <paramref name="context"/> tuple.</returns>
        public virtual TValue Visit(Tuple<TContext, TValue> context, string value) {
            return context.Item2;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>The second item in the <paramref name="context"/> tuple.</returns>
        public virtual TValue Visit(Tuple<TContext, TValue> context, bool value) {
            return context.Item2;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>The second item in the <paramref name="context"/> tuple.</returns>
        public virtual TValue Visit(Tuple<TContext, TValue> context, Guid value) {
            return context.Item2;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>The second item in the <paramref name="context"/> tuple.</returns>
        public virtual TValue Visit(Tuple<TContext, TValue> context, DateTime value) {
            return context.Item2;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>The second item in the <paramref name="context"/> tuple.</returns>
        public virtual TValue Visit(Tuple<TContext, TValue> context, EnhancedValue value) {
            return context.Item2;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>The second item in the <paramref name="context"/> tuple.</returns>
        public virtual TValue Visit(Tuple<TContext, TValue> context, AppDefinedValue value) {
            return context.Item2;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="valueList">The value.</param>
        /// <returns>The second item in the <paramref name="context"/> tuple.</returns>
        public virtual TValue Visit(Tuple<TContext, TValue> context, IEnumerable<Variant> valueList) {
            // The list is not walked.
            return context.Item2;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>The second item in the <paramref name="context"/> tuple.</returns>
        public virtual TValue Visit(Tuple<TContext, TValue> context, byte[] value) {
            return context.Item2;
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context and value to pass </param>
        /// <param name="value">The value.</param>
        /// <returns>The second item in the <paramref name="context"/> tuple.</returns>
        public virtual TValue Visit(Tuple<TContext, TValue> context, decimal value) {
            // Returns the fallback value given in the tuple.
            return context.Item2;
        }
    }
}
