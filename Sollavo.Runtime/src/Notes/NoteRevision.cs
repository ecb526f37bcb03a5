/*
 * Immutable snapshot of a note's content at one save. Every property has a private setter and is
 * filled only by the constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Notes
{
    [Serializable]
    [DataContract]
    [XmlRoot(ElementName = "NoteRevision", IsNullable = false)]
    public class NoteRevision : INoteRevision
    {
        [DataMember]
        public String User { get; private set; }

        [DataMember]
        public DateTime Created { get; private set; }

        [DataMember]
        public byte[] Data { get; private set; }

        [DataMember]
        public String PlainText { get; private set; }

        [DataMember]
        public Boolean IsPermanent { get; private set; }

        [DataMember]
        public Boolean NeedsReview { get; private set; }

        /// <summary>
        /// Note.Save passes DateTime.Now as created, so Created holds the local time of that save.
        /// </summary>
        public NoteRevision(IUniformId id, String name, String group, DateTime created, String user, byte[] data, String plainText, Boolean isPermanent, Boolean needsReview)
        {
            Created = created;
            User    = user;
            Data    = data;
            PlainText = plainText;
            IsPermanent = isPermanent;
            NeedsReview = needsReview;
        }
    }
}
