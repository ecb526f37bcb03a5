/*
 * Joins a content item to a business object through a Guid-keyed record that stores both foreign
 * keys and, optionally, the loaded secContent and secBusinessObject. The two kinds of member keep
 * each other in step. Assigning a navigation writes its key straight into the backing field, and
 * assigning a key replaces a loaded navigation whose key differs with a stub holding only the new
 * key. The navigation setters write the field rather than the property, which stops that
 * replacement from undoing the navigation just assigned. Key and ToString follow the same pattern
 * as the other entities.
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
    [EntityInfoAttribute(PropertyKeyName = "GuidContentBusinessObject", RequiredProperties = "GuidContent,GuidBusinessObject,secBusinessObject,secContent")]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Table("secContentBusinessObject", Schema = "dbo")]
    public class secContentBusinessObject : ITrackable, IMyEntity
    {
        #region Primitive Properties


        /// <summary>
        /// Backing fields for the three Guid properties; the navigation setters write the first two
        /// directly.
        /// </summary>
        private Guid __GuidContent;
        private Guid __GuidBusinessObject;
        private Guid __GuidContentBusinessObject;

        [NotMapped]
        public string Key
        {
            // Only GuidContentBusinessObject forms the key, printed in Guid's default hyphenated
            // format.
            get
            {
                StringBuilder key = new StringBuilder();
                key.Append(this.GuidContentBusinessObject.ToString());
                return key.ToString();
            }
            // Guid.Parse throws on null or malformed text before anything is assigned.
            set
            {
                this.GuidContentBusinessObject = System.Guid.Parse(value);
            }
        }

        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Object's ToString, which returns the full type name.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
        #endregion
        #region Complex Properties

        /// <summary>
        /// Loaded related objects, or null when not loaded; a null here never resets a key.
        /// </summary>
        private secBusinessObject __secBusinessObject;
        private secContent __secContent;

        #endregion
        #region Constructors

        public static readonly string EntityName = "secContentBusinessObject";
        public static readonly string EntitySetName = "secContentBusinessObjects";

        /// <summary>
        /// New instances get an empty, non-null ModifiedProperties.
        /// </summary>
        public secContentBusinessObject()
        {
            this.ModifiedProperties = new List<string>();
        }
        #endregion

        #region Structs

        public struct PropertyNames
        {
            public static readonly string GuidContent = "GuidContent";
            public static readonly string GuidBusinessObject = "GuidBusinessObject";
            public static readonly string GuidContentBusinessObject = "GuidContentBusinessObject";
            public static readonly string secBusinessObject = "secBusinessObject";
            public static readonly string secContent = "secContent";
        }

        #endregion

        #region surrogate DataContract Properties
        [DataMember]
        public virtual secBusinessObject secBusinessObject
        {
            get { return __secBusinessObject; }
            // Assigning the navigation copies its key. Assigning null keeps the key.
            set
            {
                __secBusinessObject = value;
                if (value != null)
                    __GuidBusinessObject = value.GuidBusinessObject;
            }
        }
        [DataMember]
        public virtual secContent secContent
        {
            get { return __secContent; }
            // The content's key is copied in, and assigning null keeps GuidContent.
            set
            {
                __secContent = value;
                if (value != null)
                    __GuidContent = value.GuidContent;
            }
        }
        [DataMember]
        public System.Guid GuidContent
        {
            get { return this.__GuidContent; }
            set
            {
                this.__GuidContent = value;
                // With content X loaded and Y assigned, __secContent becomes new secContent {
                // GuidContent = Y }, and X is no longer referenced from here. Assigning X again
                // keeps the loaded object, and when nothing is loaded only the key changes.
                if (__secContent != null)
                    if (__secContent.GuidContent != value)
                        __secContent = new secContent {GuidContent = value };
            }
        }
        [DataMember]
        public System.Guid GuidBusinessObject
        {
            get { return this.__GuidBusinessObject; }
            set
            {
                this.__GuidBusinessObject = value;
                // The business object follows the same rule: a differing key swaps in a stub, and
                // an equal one keeps it.
                if (__secBusinessObject != null)
                    if (__secBusinessObject.GuidBusinessObject != value)
                        __secBusinessObject = new secBusinessObject {GuidBusinessObject = value };
            }
        }
        [DataMember]
        public System.Guid GuidContentBusinessObject
        {
            get { return this.__GuidContentBusinessObject; }
            // The join record's own id, on which no navigation depends.
            set
            {
                this.__GuidContentBusinessObject = value;
            }
        }

        #endregion

        #region Change-Tracking

        /// <summary>
        /// These lack DataMember, so the data contract leaves them out.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion

    }
}
