/*
 * Presents the formset's attachment collection as an item provider. Lookups and both enumerations
 * wrap each stored attachment in a FormsetAttachmentDecorator bound to the same formset data.
 * Creates, key changes and deletes go to the underlying collection and mark the formset as
 * modified only when they take effect. Count and IsReadOnly are read straight from that
 * collection.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.StoredFormset;

namespace Sollavo.Runtime.Structure.Forms
{
    internal class FormsetAttachmentItemProvider : IItemProvider<Variant, IAttachment>
    {
        private readonly IFormsetData _formsetData;

        public FormsetAttachmentItemProvider(IFormsetData formsetData)
        {
            _formsetData = formsetData;
        }

        public IAttachment GetItem(Variant key)
        {
            // A missing key yields null rather than a decorator wrapped around null.
            IAttachment attachment = _formsetData.Attachments.GetItem(key);
            if (attachment == null)
                return null;
            return new FormsetAttachmentDecorator(attachment, _formsetData);
        }

        public IAttachment GetOrCreateItem(Variant key, out bool created)
        {
            IAttachment attachment = _formsetData.Attachments.GetOrCreateItem(key, out created);
            // Only a newly created attachment marks the formset modified; fetching one that
            // already exists leaves the modified state alone.
            if (attachment != null && created)
                _formsetData.SetModified();
            if (attachment == null)
                return null;
            return new FormsetAttachmentDecorator(attachment, _formsetData);
        }

        public bool ChangeKey(Variant oldKey, Variant newKey)
        {
            // A rename the collection rejects reports false and does not mark the formset
            // modified.
            if (!_formsetData.Attachments.ChangeKey(oldKey, newKey))
                return false;
            _formsetData.SetModified();
            return true;
        }

        public bool Delete(Variant key)
        {
            if (!_formsetData.Attachments.Delete(key))
                return false;
            _formsetData.SetModified();
            return true;
        }

        public int Count
        {
            get { return _formsetData.Attachments.Count; }
        }

        public IEnumerable<IAttachment> Items
        {
            // The decorators are built lazily on each enumeration, so every pass yields new
            // wrapper instances around the stored attachments.
            get { return _formsetData.Attachments.Items.Select(i => new FormsetAttachmentDecorator(i, _formsetData)); }
        }

        public IEnumerable<IAttachment> SortedItems
        {
            get { return _formsetData.Attachments.SortedItems.Select(i => new FormsetAttachmentDecorator(i, _formsetData)); }
        }

        public bool IsReadOnly
        {
            get { return _formsetData.Attachments.IsReadOnly; }
        }
    }
}
