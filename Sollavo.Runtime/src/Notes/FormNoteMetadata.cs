/*
 * Form-level list of the ids of cells that carry notes, stored as canonical id strings so that it
 * can be serialized. Ids converts the strings back on each enumeration. Add skips duplicates,
 * Remove ignores absent ids, and ChangeId is a remove followed by an add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Notes
{
    [Serializable]
    [DataContract]
    [XmlRoot(ElementName = "FormNote", IsNullable = false)]
    public class FormNoteMetadata : IFormNote
    {
        /// <summary>
        /// The canonical strings are the only store, and Add and Remove compare entries by string
        /// equality.
        /// </summary>
        List<String> _idStringList = new List<string>();

        public FormNoteMetadata() : this(null)
        { }

        public FormNoteMetadata(IEnumerable<IUniformId> ids)
        {
            if (ids == null)
                return;

            foreach (var id in ids)
                Add(id);
        }

        [XmlIgnore]
        public IEnumerable<IUniformId> Ids
        {
            get
            {
                // Evaluated lazily, so each enumeration parses every string again; a caller that
                // first counts and then iterates parses twice.
                return _idStringList.Select(id => UniformIds.UniformId.FromCanonicalString(id));
            }
        }

        [DataMember]
        public IEnumerable<String> AlternateIds
        {
            get
            {
                return _idStringList;
            }

            set
            {
                // Copies the incoming sequence, so later changes to the source don't reach this
                // list.
                _idStringList = new List<string>(value);
            }
        }

        public void Add(IUniformId id)
        {
            var idString = id.ToCanonicalString();
            if (_idStringList.Contains(idString))
                return;

            _idStringList.Add(id.ToCanonicalString());
        }

        public void Remove(IUniformId id)
        {
            var idString = id.ToCanonicalString();
            if (!_idStringList.Contains(idString))
                return;

            _idStringList.Remove(idString);
        }

        public void ChangeId(IUniformId oldId, IUniformId newId)
        {
            Remove(oldId);
            Add(newId);
        }
    }
}
