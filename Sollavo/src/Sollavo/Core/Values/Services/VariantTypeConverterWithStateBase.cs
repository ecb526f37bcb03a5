namespace Sollavo.Core.Values.Services {
    using System;
    using System.Collections.Generic;

    using Sollavo.Core.Values;

    /// <summary>
    /// Base class for any type which needs to visit all components of a <see cref="Variant"/>.
    /// This implementation simply returns <c>null</c> for each value type.
    /// </summary>
    /// <typeparam name="TContext">The type of the context data.</typeparam>
    /// <typeparam name="TState">The type of the state data.</typeparam>
    /// <typeparam name="TResult">The type of the result.  Must be a reference type.</typeparam>
    public abstract class VariantTypeConverterWithStateBase<TContext, TState, TResult> : IVariantVisitorWithState<TContext, TState, TResult> where TResult : class {
        /// <summary>Visits a special value.</summary>
        /// <param name="context">The context data.</param>
        /// <param name="state">The state data.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <typeparamref name="TResult"/>, or <c>null</c>.</returns>
        public virtual TResult VisitSpecial(TContext context, TState state, VariantTypeCode value) {
            // Each overload returns null so a subclass only overrides the kinds it converts; a
            // null result means the value kind was not handled.
            return null;
        }

        /// <summary>Visits a value.</summary>
        /// <param name="context">The context data.</param>
        /// <param name="state">The state data.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <typeparamref name="TResult"/>, or <c>null</c>.</returns>
        public virtual TResult Visit(TContext context, TState state, double value) {
            // Null tells the caller no conversion exists for a double unless a subclass supplies
            // one.
            return null;
        }

        /// <summary>Visits a value.</summary>
        /// <param name="context">The context data.</param>
        /// <param name="state">The state data.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <typeparamref name="TResult"/>, or <c>null</c>.</returns>
        public virtual TResult Visit(TContext context, TState state, int value) {
            return null;
        }

        /// <summary>Visits a value.</summary>
        /// <param name="context">The context data.</param>
        /// <param name="state">The state data.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <typeparamref name="TResult"/>, or <c>null</c>.</returns>
        public virtual TResult Visit(TContext context, TState state, string value) {
            // A null string value reaches here as is; this base never inspects it.
            return null;
        }

        /// <summary>Visits a value.</summary>
        /// <param name="context">The context data.</param>
        /// <param name="state">The state data.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <typeparamref name="TResult"/>, or <c>null</c>.</returns>
        public virtual TResult Visit(TContext context, TState state, bool value) {
            return null;
        }

        /// <summary>Visits a value.</summary>
        /// <param name="context">The context data.</param>
        /// <param name="state">The state data.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <typeparamref name="TResult"/>, or <c>null</c>.</returns>
        public virtual TResult Visit(TContext context, TState state, Guid value) {
            return null;
        }

        /// <summary>Visits a value.</summary>
        /// <param name="context">The context data.</param>
        /// <param name="state">The state data.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <typeparamref name="TResult"/>, or <c>null</c>.</returns>
        public virtual TResult Visit(TContext context, TState state, DateTime value) {
            return null;
        }

        /// <summary>Visits a value.</summary>
        /// <param name="context">The context data.</param>
        /// <param name="state">The state data.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <typeparamref name="TResult"/>, or <c>null</c>.</returns>
        public virtual TResult Visit(TContext context, TState state, byte[] value) {
            // The array is passed through uncopied, so an override that changes it changes the
            // visited value.
            return null;
        }

        /// <summary>Visits a value.</summary>
        /// <param name="context">The context data.</param>
        /// <param name="state">The state data.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <typeparamref name="TResult"/>, or <c>null</c>.</returns>
        public virtual TResult Visit(TContext context, TState state, decimal value) {
            return null;
        }

        /// <summary>Visits a value.</summary>
        /// <param name="context">The context data.</param>
        /// <param name="state">The state data.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <typeparamref name="TResult"/>, or <c>null</c>.</returns>
        public virtual TResult Visit(TContext context, TState state, EnhancedValue value) {
            // Inner parts of an enhanced value are not visited here; a subclass must recurse
            // itself if it needs them.
            return null;
        }

        /// <summary>Visits a value.</summary>
        /// <param name="context">The context data.</param>
        /// <param name="state">The state data.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <typeparamref name="TResult"/>, or <c>null</c>.</returns>
        public virtual TResult Visit(TContext context, TState state, AppDefinedValue value) {
            return null;
        }

        /// <summary>Visits a value.</summary>
        /// <param name="context">The context data.</param>
        /// <param name="state">The state data.</param>
        /// <param name="valueList">The value list.</param>
        /// <returns>An instance of <typeparamref name="TResult"/>, or <c>null</c>.</returns>
        public virtual TResult Visit(TContext context, TState state, IEnumerable<Variant> valueList) {
            // The list is not walked here; overriding this is the only way to see list items.
            return null;
        }

        /// <summary>Visits a value in a non-destructive way.</summary>
        /// <param name="context">The context data.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <typeparamref name="TResult"/>, or <c>null</c>.</returns>
        public virtual TResult Visit(TContext context, Variant value) {
            // Double dispatch: the variant calls back the overload matching its own stored kind,
            // so the result depends on the runtime type rather than the static one.
            return value.Accept(context, default(TState), this);
        }
    }
}
