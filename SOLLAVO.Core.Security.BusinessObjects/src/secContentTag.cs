/*
 * Links a content item to a tag through a Guid-keyed record that holds both foreign keys and, when
 * loaded, the secContent and secTag objects themselves. Assigning a navigation copies its key into
 * the matching backing field. Assigning a key leaves a loaded navigation alone when the keys
 * match, or swaps it for a new object carrying only that key when they differ. Because the
 * navigation setters bypass the key properties, the two members never trigger each other. The key,
 * ToString and change-tracking members follow the shared entity pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;

using SOLLAVO.Core.Common.GlobalObjects;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [EntityInfoAttribute(PropertyKeyName = "GuidContentTag", RequiredProperties = "GuidContent,GuidTag,secContent,secTag")]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Table("secContentTags", Schema = "dbo")]
    public class secContentTag : ITrackable, IMyEntity
    {
        #region Primitive Properties


        /// <summary>
        /// Backing fields for the Guid properties, all Guid.Empty until set.
        /// </summary>
        private Guid __GuidContent;
        private Guid __GuidTag;
        private Guid __GuidContentTag;

        [NotMapped]
        public string Key
        {
            // Key is GuidContentTag alone, in Guid's default hyphenated text.
            get
            {
                StringBuilder key = new StringBuilder();
                key.Append(this.GuidContentTag.ToString());
                return key.ToString();
            }
            // Throws on null or malformed text, in which case GuidContentTag keeps its old value.
            set
            {
                this.GuidContentTag = System.Guid.Parse(value);
            }
        }

        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Returns the full type name from object's ToString, since no display property is defined.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
        #endregion
        #region Complex Properties

        /// <summary>
        /// Null stands for a navigation that is not loaded.
        /// </summary>
        private secContent __secContent;
        private secTag __secTag;

        #endregion
        #region Constructors

        public static readonly string EntityName = "secContentTag";
        public static readonly string EntitySetName = "secContentTags";

        /// <summary>
        /// ModifiedProperties starts as an empty list, not null.
        /// </summary>
        public secContentTag()
        {
            this.ModifiedProperties = new List<string>();
        }
        #endregion

        #region Structs

        public struct PropertyNames
        {
            public static readonly string GuidContent = "GuidContent";
            public static readonly string GuidTag = "GuidTag";
            public static readonly string GuidContentTag = "GuidContentTag";
            public static readonly string secContent = "secContent";
            public static readonly string secTag = "secTag";
        }

        #endregion

        #region surrogate DataContract Properties
        [DataMember]
        public virtual secContent secContent
        {
            get { return __secContent; }
            set
            {
                // The content's key is copied in. A null content keeps GuidContent.
                __secContent = value;
                if (value != null)
                    __GuidContent = value.GuidContent;
            }
        }
        [DataMember]
        public virtual secTag secTag
        {
            get { return __secTag; }
            set
            {
                // The tag's key is copied in. A null tag keeps GuidTag.
                __secTag = value;
                if (value != null)
                    __GuidTag = value.GuidTag;
            }
        }
        [DataMember]
        public System.Guid GuidContent
        {
            get { return this.__GuidContent; }
            set
            {
                this.__GuidContent = value;
                // For example, with content C1 loaded, assigning C2 leaves C1 unchanged and points
                // __secContent at a stub that only knows C2. Reassigning C1 keeps the loaded
                // object, and with nothing loaded only the key is stored.
                if (__secContent != null)
                    if (__secContent.GuidContent != value)
                        __secContent = new secContent {GuidContent = value };
            }
        }
        [DataMember]
        public System.Guid GuidTag
        {
            get { return this.__GuidTag; }
            set
            {
                this.__GuidTag = value;
                // The tag follows the same rule, replacing a loaded tag only when its GuidTag
                // differs.
                if (__secTag != null)
                    if (__secTag.GuidTag != value)
                        __secTag = new secTag {GuidTag = value };
            }
        }
        [DataMember]
        public System.Guid GuidContentTag
        {
            get { return this.__GuidContentTag; }
            // No navigation hangs off the record's own id, so it is stored as given.
            set
            {
                this.__GuidContentTag = value;
            }
        }

        #endregion

        #region Change-Tracking

        /// <summary>
        /// Without DataMember, these are not part of the data contract.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion

    }
}
