namespace Sollavo.Core.Values.Services {
    using System;

    /// <summary>Deep visits.</summary>
    /// <typeparam name="TContext">The type of the context.</typeparam>
    public class DeepVisitor<TContext, TVisitor> : IVariantVisitor<TVisitor, UnusedType> where TVisitor : IVariantVisitor<TContext, UnusedType> {
        /// <summary>The context.</summary>
        protected readonly TContext _context;

        /// <summary>Initializes a new instance of the <see cref="DeepVisitor{TContext,TVisitor}" /> class.</summary>
        /// <param name="context">The context.</param>
        public DeepVisitor(TContext context) {
            // The stored context goes to the inner visitor for every leaf; the visitor itself
            // arrives as the per-call context.
            _context = context;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="specialType">The value.</param>
        /// <returns>An instance of <see cref="UnusedType" />.</returns>
        public UnusedType VisitSpecial(TVisitor context, VariantTypeCode specialType) {
            // The inner visitor's result is discarded; only its side effects count.
            context.VisitSpecial(_context, specialType);
            return UnusedType.UnusedValue;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="UnusedType" />.</returns>
        public UnusedType Visit(TVisitor context, double value) {
            context.Visit(_context, value);
            return UnusedType.UnusedValue;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="UnusedType" />.</returns>
        public UnusedType Visit(TVisitor context, int value) {
            context.Visit(_context, value);
            return UnusedType.UnusedValue;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="UnusedType" />.</returns>
        public UnusedType Visit(TVisitor context, string value) {
            context.Visit(_context, value);
            return UnusedType.UnusedValue;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="UnusedType" />.</returns>
        public UnusedType Visit(TVisitor context, bool value) {
            context.Visit(_context, value);
            return UnusedType.UnusedValue;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="UnusedType" />.</returns>
        public UnusedType Visit(TVisitor context, Guid value) {
            context.Visit(_context, value);
            return UnusedType.UnusedValue;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="UnusedType" />.</returns>
        public UnusedType Visit(TVisitor context, DateTime value) {
            context.Visit(_context, value);
            return UnusedType.UnusedValue;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="UnusedType" />.</returns>
        public UnusedType Visit(TVisitor context, EnhancedValue value) {
            // The value part is visited before the extra data, so the inner visitor sees leaves in
            // that order.
            value.Value.Accept(context, this);
            value.ExtraData.Accept(context, this);
            return UnusedType.UnusedValue;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="UnusedType" />.</returns>
        public UnusedType Visit(TVisitor context, AppDefinedValue value) {
            // Only the wrapped value is visited; the application type number is not passed to the
            // inner visitor.
            value.Value.Accept(context, this);
            return UnusedType.UnusedValue;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="valueList">The value.</param>
        /// <returns>An instance of <see cref="UnusedType" />.</returns>
        public UnusedType Visit(TVisitor context, System.Collections.Generic.IEnumerable<Variant> valueList) {
            // Items are visited in list order and nested lists recursively; composites themselves
            // are never passed to the inner visitor.
            foreach (var item in valueList) {
                item.Accept(context, this);
            }
            return UnusedType.UnusedValue;
        }

        /// <summary>Visits a specific value.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="UnusedType" />.</returns>
        public UnusedType Visit(TVisitor context, byte[] value) {
            // The array reaches the inner visitor uncopied.
            context.Visit(_context, value);
            return UnusedType.UnusedValue;
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>An instance of <see cref="UnusedType" />.</returns>
        public UnusedType Visit(TVisitor context, decimal value) {
            context.Visit(_context, value);
            return UnusedType.UnusedValue;
        }
    }
}
