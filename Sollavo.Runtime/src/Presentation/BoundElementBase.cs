/*
 * Base for presentation elements that are bound to a cell through a uniform id. A subclass
 * supplies BindingId, and UpdateBinding resolves it through the calc model adaptor into
 * ResolvedBindingId and BoundCell; UpdateBinding must run again after BindingId changes for those
 * two to follow. Equality and hashing use both the declared and the resolved id, so an element's
 * identity shifts when its binding is re-resolved.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
    public abstract class BoundElementBase : IBoundElement, IComparable<IBoundElement>, IEquatable<IBoundElement>
    {
        protected readonly ICalcModelAdaptor CalcModelAdaptor;
        protected BoundElementBase(ICalcModelAdaptor calcModelAdaptor)
        {
            CalcModelAdaptor = calcModelAdaptor;
        }

        public abstract IUniformId BindingId { get; }
        public IUniformId ResolvedBindingId { get; private set; }
        public int RecordNumber { get; set; }
        public Structure.Forms.ICell BoundCell { get; private set; }
        public virtual IRuntimeElement BoundElement => BoundCell;

        /// <summary>
        /// Resolution is cached: the adaptor is called only when nothing is resolved yet or the
        /// current BindingId no longer Matches the resolved one, and a null BindingId clears both
        /// results.
        /// </summary>
        public void UpdateBinding()
        {
            var binding = BindingId;
            if (binding == null)
            {
                ResolvedBindingId = null;
                BoundCell = null;
                return;
            }
            if (ResolvedBindingId == null || !binding.Matches(ResolvedBindingId))
            {
                ResolvedBindingId = CalcModelAdaptor.ResolveBackingCell(binding, out var slot);
                BoundCell = slot;
            }
        }


        #region COMPARISONS
        public virtual bool Equals(IBoundElement other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return Equals(other.BindingId, BindingId) && Equals(other.ResolvedBindingId, ResolvedBindingId);
        }

        public virtual int CompareTo(IBoundElement other)
        {
            throw new NotImplementedException();
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Unlike the IBoundElement overload, this one also requires the exact same runtime
            // type. RecordNumber takes no part in equality or the hash.
            if (obj.GetType() != GetType()) return false;
            return Equals((IBoundElement)obj);
        }

        public override int GetHashCode()
        {
            return ((BindingId != null ? BindingId.GetHashCode() : 0) * 397) ^
                   (ResolvedBindingId != null ? ResolvedBindingId.GetHashCode() : 0);
        }
        #endregion
    }
}
