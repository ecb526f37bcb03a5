/*
 * Root reference of a formset's uniform id tree: it has no parent and owns two keyed child
 * collections. One holds form references keyed by FormKey, the other named variable references
 * keyed by name. GetChildReference and CreateChildId both read these providers, and CreateChildId
 * always creates a missing child. Re-keying a form goes through the form provider, which was given
 * ChangeFormId as its key-change callback.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Collections;
using Sollavo.Runtime.Structure.Common;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    public class FormsetRef : ObjectReference<Formset, string>, IObjectReferenceOwner<FormsetRef, FormRef, FormKey>, IHasUniformId, IObjectReferenceOwner<FormsetRef, FormsetNamedVariableRef, string>
    {

        /// <summary>
        /// Form keys are compared with DefaultFormKeyComparer.Instance unless a comparer is given.
        /// </summary>
        public FormsetRef(string id) : this(id, DefaultFormKeyComparer.Instance)
        {
        }

        public FormsetRef(string id, IEqualityComparer<FormKey> formKeyComparer) : base(id)
        {
            // The factory lambdas capture this, so every child created here is owned by this
            // formset reference.
            _forms = new WeakItemProvider<FormKey, FormRef>(formKeyComparer, formKey => new FormRef(this, formKey), ChangeFormId);
            _formsetVariables = new WeakItemProvider<string, FormsetNamedVariableRef>(name => new FormsetNamedVariableRef(this, name), ChangeFormsetVariableId);
        }

        public void ChangeOwnedReferenceId(FormRef reference, FormKey newId)
        {
            _forms.ChangeKey(reference.ReferenceId, newId);
        }

        public FormRef GetChildReference(FormKey id, bool createIfNotFound = true)
        {
            return _forms.GetItem(id, createIfNotFound);
        }

        public void MoveChildrenToReference(FormsetRef newParent)
        {
            throw new NotImplementedException();
        }

        public void ChangeOwnedReferenceId(FormsetNamedVariableRef reference, string newId)
        {
            throw new NotImplementedException();
        }

        public FormsetNamedVariableRef GetChildReference(string id, bool createIfNotFound = true)
        {
            return _formsetVariables.GetItem(id, createIfNotFound);
        }

        private void ChangeFormsetVariableId(FormsetNamedVariableRef arg1, string arg2)
        {
            throw new NotImplementedException();
        }

        private void ChangeFormId(FormRef formRef, FormKey newKey)
        {
            // Writes the new key onto the child itself, so the child's own id matches its key in
            // the provider.
            formRef.ReferenceId = newKey;
        }

        public override IUniformId CreateChildId(IUniformIdSegment segment)
        {
            // The segment value is cast to the key type of its axis: a Form segment must hold a
            // FormKey and a NamedCell segment a string. Any other axis throws
            // ArgumentOutOfRangeException.
            switch ((FormsetDomainAxes)segment.Axis.AxisId)
            {
                case FormsetDomainAxes.Form:
                    var formKey = (FormKey)segment.Value;
                    return _forms.GetItem(formKey, true);

                case FormsetDomainAxes.NamedCell:
                    return _formsetVariables.GetItem((string)segment.Value, true);

                default:
                    throw new ArgumentOutOfRangeException("segment", "Invalid Axis");
            }
        }

        protected override IUniformId GetUniformIdParent()
        {
            return null;
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.Formset;
        }

        private readonly IItemProvider<FormKey, FormRef> _forms;
        private readonly IItemProvider<string, FormsetNamedVariableRef> _formsetVariables;
    }
}
