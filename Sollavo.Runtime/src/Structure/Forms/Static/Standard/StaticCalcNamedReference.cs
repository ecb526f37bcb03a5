/*
 * Represents a named reference owned either by a form or by a sheet. Its key is its name. Setting
 * Reference notifies the parent with the reference's own uniform id. The parent's uniform id axis
 * decides whether the reference counts as local (under a sheet) or global.
 */
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;

namespace Sollavo.Runtime.Structure.Forms.Static.Standard
{
    /// <summary>
    /// The INotifyModelUpdated constraint on the parent is what lets the Reference setter call
    /// Parent.Notify.
    /// </summary>
    public class StaticCalcNamedReference<TParentNavigable, TParentKey> : NavigableChildBase<TParentNavigable, TParentKey, string>, IStaticCalcNamedReference, Core.Collections.ISupportsKeyChange<string>
        where TParentNavigable: INavigable<TParentKey>, INotifyModelUpdated
        where TParentKey : System.IComparable<TParentKey>, System.IEquatable<TParentKey>
    {

        private string _id;
        private IReference _reference;

        public StaticCalcNamedReference(TParentNavigable parent, string name) : base(parent)
        {
            _id = name;
        }

        public override string Id
        {
            get { return _id; }
        }

        public IReference Reference
        {
            get { return _reference; }
            set
            {                
                _reference = value;
                // The new reference is stored before the parent is notified, so observers read the
                // updated value.
                Parent.Notify(UniformId);
            }
        }

        void Core.Collections.ISupportsKeyChange<string>.ChangeKey(string newKey)
        {
            // Called by the owning dictionary provider on rename, so that Id follows the new key.
            _id = newKey;
        }

        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            // A named reference has no children, so any segment below it resolves to the reference
            // itself.
            return this;
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            // A parent on the Sheet axis makes this a sheet-local name; any other parent, such as
            // the form, makes it global.
            if (Parent.UniformId.Segment.Axis == FormsetUniformIdAxis.Sheet)
            {
                return FormsetUniformIdAxis.LocalName;
            }
            return FormsetUniformIdAxis.GlobalName;
        }

    }
}
