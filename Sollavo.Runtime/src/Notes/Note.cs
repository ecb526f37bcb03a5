/*
 * A cell note whose target is kept both as an IUniformId and as its canonical string. The string
 * is the serialized form, and the id is rebuilt from it on demand. Save snapshots the current
 * fields into a new NoteRevision, appends it to a fresh revision list, and raises
 * RevisionsChanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Notes
{
    [Serializable]
    [DataContract]
    [XmlRoot(ElementName = "Note", IsNullable = false)]
    public class Note : INote
    {
        /// <summary>
        /// The field: NonSerialized target keeps subscribers out of the binary stream, so a
        /// deserialized note starts with no handlers.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler RevisionsChanged;

        /// <summary>
        /// Not serialized, so after binary deserialization only _alternateId holds the target, and
        /// ReferencedId rebuilds the id from it.
        /// </summary>
        [NonSerialized]
        private IUniformId _referencedId;

        private String _alternateId;

        protected virtual void OnRevisionsChanged()
        {
            if (RevisionsChanged != null)
                RevisionsChanged(this, new EventArgs());
        }

        [XmlIgnore]
        public IUniformId ReferencedId
        {
            get
            {
                // Parses and caches the id on first read. With a null or empty string the result
                // is null and nothing is cached, so later reads try again.
                return _referencedId ?? (!String.IsNullOrEmpty(_alternateId) ? _referencedId = UniformIds.UniformId.FromCanonicalString(_alternateId) : null);
            }

            set
            {
                _referencedId = value;
                _alternateId = _referencedId.ToCanonicalString();
            }
        }

        [DataMember]
        public String AlternateId
        {
            get
            {
                return _alternateId;
            }

            set
            {
                _alternateId = value;
                // A null string leaves any previously cached id in place.
                if (value != null)
                    _referencedId = UniformId.FromCanonicalString(value);
            }
        }

        [DataMember]
        public String User { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String Group { get; set; }

        [DataMember]
        public byte[] Data { get; set; }

        [DataMember]
        public String PlainText { get; set; }

        [DataMember]
        public Boolean IsPermanent { get; set; }

        [DataMember]
        public Boolean NeedsReview { get; set; }

        [DataMember]
        public IEnumerable<INoteRevision> Revisions { get; private set; }

        public Note ()
        {}

        public Note(IUniformId id, String user, String name, String group, IEnumerable<INoteRevision> revisions = null )
        {
            ReferencedId    = id;
            User            = user;
            Name            = name;
            Group           = group;
            Revisions       = revisions;
        }

        public void Save()
        {
            // Builds a new list instead of adding to the old sequence, so an enumerable passed to
            // the constructor is not modified. The new revision takes DateTime.Now as its
            // timestamp.
            var revisions = new List<INoteRevision>();
            if (Revisions != null)
                revisions.AddRange( Revisions );
            revisions.Add( new NoteRevision( ReferencedId, Name, Group, DateTime.Now, User, Data, PlainText, IsPermanent, NeedsReview ) );
            Revisions = revisions;
            OnRevisionsChanged();
        }
    }
}
