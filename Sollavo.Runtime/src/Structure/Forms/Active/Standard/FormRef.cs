/*
 * Reference handle for one form instance, keyed by FormKey under a FormsetRef. It owns the
 * reference handles for its sheets, global names and named variables, each kind in its own
 * WeakItemProvider keyed by name without regard to case. CreateChildId maps the axis of an id
 * segment to the matching provider, always asking it to create the handle if needed, and passes
 * any other axis to the base class. The explicit GetChildReference implementations give each child
 * kind its own lookup.
 */
namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    using System;

    using Sollavo.Core.Collections;
    using Sollavo.Runtime.Structure.Common;
    using Sollavo.Runtime.Structure.Forms.Common;
    using Sollavo.Runtime.UniformIds;

    public class FormRef
        : OwnedObjectReference<
              Form, FormRef, FormKey, FormsetRef>, IObjectReferenceOwner<FormRef, FormNamedReferenceRef, string>,
          IHasUniformId, IObjectReferenceOwner<FormRef, SheetRef, string>, IObjectReferenceOwner<FormRef, FormNamedVariableRef, string>
    {
        private readonly WeakItemProvider<string, FormNamedReferenceRef> _namedReferences;

        private readonly WeakItemProvider<string, FormNamedVariableRef> _namedVariables;

        private readonly WeakItemProvider<string, SheetRef> _sheets;

        public FormRef(FormsetRef owner, FormKey id)
            : base(owner, id)
        {
            // Each factory passes this as the owner, so every handle made here is parented to this
            // form. The third argument is the provider's id-change callback.
            this._sheets = new WeakItemProvider<string, SheetRef>(
                StringComparer.OrdinalIgnoreCase,
                sheetName => new SheetRef(this, sheetName),
                this.ChangeSheetId);

            this._namedReferences = new WeakItemProvider<string, FormNamedReferenceRef>(
                StringComparer.OrdinalIgnoreCase,
                name => new FormNamedReferenceRef(this, name),
                this.ChangeNamedReferenceId);

            this._namedVariables = new WeakItemProvider<string, FormNamedVariableRef>(
                StringComparer.OrdinalIgnoreCase,
                name => new FormNamedVariableRef(this, name),
                this.ChangeNamedVariableId);
        }

        public void ChangeOwnedReferenceId(FormNamedReferenceRef reference, string newId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Implemented explicitly because all three child kinds share a string key, so each lookup
        /// is reached through its own interface.
        /// </summary>
        FormNamedReferenceRef IObjectReferenceOwner<FormRef, FormNamedReferenceRef, string>.GetChildReference(string id, bool createIfNotFound)
        {
            // createIfNotFound is passed to the provider unchanged.
            return _namedReferences.GetItem(id, createIfNotFound);
        }

        public void MoveChildrenToReference(FormRef newParent)
        {
            throw new NotImplementedException();
        }

        public void ChangeOwnedReferenceId(FormNamedVariableRef reference, string newId)
        {
            throw new NotImplementedException();
        }

        FormNamedVariableRef IObjectReferenceOwner<FormRef, FormNamedVariableRef, string>.GetChildReference(string id, bool createIfNotFound)
        {
            return _namedVariables.GetItem(id, createIfNotFound);
        }

        public void ChangeOwnedReferenceId(SheetRef reference, string newId)
        {
            throw new NotImplementedException();
        }

        SheetRef IObjectReferenceOwner<FormRef, SheetRef, string>.GetChildReference(string id, bool createIfNotFound)
        {
            return _sheets.GetItem(id, createIfNotFound);
        }

        private void ChangeNamedVariableId(FormNamedVariableRef namedVariable, string newId)
        {
            throw new NotImplementedException();
        }

        private void ChangeNamedReferenceId(FormNamedReferenceRef namedReference, string newId)
        {
            throw new NotImplementedException();
        }

        private void ChangeSheetId(SheetRef sheet, string newId)
        {
            throw new NotImplementedException();
        }

        public override IUniformId CreateChildId(IUniformIdSegment segment)
        {
            switch ((FormsetDomainAxes)segment.Axis.AxisId)
            {
                case FormsetDomainAxes.Sheet:
                    // segment.Value is cast to string, so a segment whose value is not a string
                    // throws InvalidCastException.
                    return this._sheets.GetItem((string)segment.Value, true);

                case FormsetDomainAxes.GlobalName:
                    return this._namedReferences.GetItem((string)segment.Value, true);

                case FormsetDomainAxes.NamedCell:
                    return this._namedVariables.GetItem((string)segment.Value, true);

                default:
                    // Any axis that is not a child of a form goes to the base class.
                    return base.CreateChildId(segment);
            }
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.FormInstance;
        }
    }
}
