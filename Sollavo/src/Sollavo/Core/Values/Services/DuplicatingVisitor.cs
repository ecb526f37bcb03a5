namespace Sollavo.Core.Values.Services {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Sollavo.Core.Values;

    /// <summary>Visitor which performs a non-destructive clone of the visited value.</summary>
    public class DuplicatingVisitor : IVariantVisitor<UnusedType, Variant> {
        /// <summary>The default instance.</summary>
        public static readonly IVariantVisitor<UnusedType, Variant> Default = new DuplicatingVisitor();

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="specialType">Type of the special.</param>
        /// <returns>Variant.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">specialType</exception>
        public Variant VisitSpecial(UnusedType context, VariantTypeCode specialType) {
            // The shared static instance for each special kind is returned, not a new object.
            switch (specialType) {
            case VariantTypeCode.Unset:
                return Variant.Unset;
            case VariantTypeCode.Empty:
                return Variant.Empty;
            case VariantTypeCode.StickyEmpty:
                return Variant.StickyEmpty;
            case VariantTypeCode.FailedMatch:
                return Variant.FailedMatch;
            }
            // Any special code outside these four, including newly added ones, throws rather than
            // copying.
            throw new ArgumentOutOfRangeException("specialType");
        }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant Visit(UnusedType context, double value) { return Variant.Create(value); }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant Visit(UnusedType context, int value) { return Variant.Create(value); }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant Visit(UnusedType context, string value) { return Variant.Create(value); }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant Visit(UnusedType context, bool value) { return Variant.Create(value); }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant Visit(UnusedType context, Guid value) { return Variant.Create(value); }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant Visit(UnusedType context, DateTime value) { return Variant.Create(value); }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="valueList">The value.</param>
        /// <returns>Variant.</returns>
        public virtual Variant Visit(UnusedType context, IEnumerable<Variant> valueList) { return Variant.Create(valueList.Select(v => v.Accept(context, this))); }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public virtual Variant Visit(UnusedType context, EnhancedValue value) { return Variant.Create(EnhancedValue.Create(value.Value.Accept(context, this), value.ExtraData.Accept(context, this))); }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public virtual Variant Visit(UnusedType context, AppDefinedValue value) { return Variant.Create(AppDefinedValue.Create(value.AppTypeNum, value.Value.Accept(context, this))); }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant Visit(UnusedType context, byte[] value) { return Variant.Create(value); }

        /// <summary>Visits the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant Visit(UnusedType context, decimal value) { return Variant.Create(value); }
    }
}
