/*
 * Represents one row of dbo.secSyncMatchProperty as a change-trackable entity, keyed by
 * GuidSyncMatchProp. It ties together a sync match definition property, a business object property
 * and a sync match definition object. Each of the three links is held both as a nullable id and as
 * a navigation object; the setters of each pair write the other side's backing field, so assigning
 * either side updates the other without recursion. The id for the definition object is stored
 * under the plural name GuidSyncMatchDefObjects, while the object's own key is
 * GuidSyncMatchDefObject. ComputedEntityName is carried alongside but not stored, and serves as
 * display text.
 */
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Text;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// No RequiredProperties are named here; the display text is ComputedEntityName, which is not a
    /// column.
    /// </summary>
    [EntityInfo(
		PropertyKeyName = "GuidSyncMatchProp", 
		PropertyDefaultText = "ComputedEntityName", 
		CreatedDatePropertyName = "CreatedDate", 
		UpdatedDatePropertyName = "UpdatedDate")]
	[Table("secSyncMatchProperty", Schema = "dbo")]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [DynamicLinqType]
    [Serializable]
	public class secSyncMatchProperty : ITrackable, IMyEntity
    {
        /// <summary>
        /// Starts ModifiedProperties empty; the two-argument constructor chains to it.
        /// </summary>
        public secSyncMatchProperty()
        {
            ModifiedProperties = new List<string>(); //non-mapped
        }

        /// <summary>
        /// Assigns the key and ComputedEntityName only for a non-null id; with a null id the name
        /// is discarded too.
        /// </summary>
        public secSyncMatchProperty(Guid? guidSyncMatchProp, string computedEntityName) : this()
        {
            if (guidSyncMatchProp != null)
            {
                this.GuidSyncMatchProp = guidSyncMatchProp.Value;
                this.ComputedEntityName = computedEntityName;
            }
        }

        #region Properties

        // Primitive properties
        public static readonly string EntityName = "secSyncMatchProperty";
        public static readonly string EntitySetName = "secSyncMatchProperties";
        /// <summary>
        /// By-name constants; the id column for the definition object is GuidSyncMatchDefObjects
        /// while the navigation constant is secSyncMatchDefObject, and ComputedEntityName is
        /// grouped with navigation names though it is a plain string.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidSyncMatchProp = "GuidSyncMatchProp";
            public static readonly string GuidSyncMacthDefProp = "GuidSyncMacthDefProp";
            public static readonly string GuidBizObjProperty = "GuidBizObjProperty";
            public static readonly string GuidSyncMatchDefObjects = "GuidSyncMatchDefObjects";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";

            // Navigation properties
            public static readonly string secBizObjProperty = "secBizObjProperty";
            public static readonly string secSyncMatchDefObject = "secSyncMatchDefObject";
            public static readonly string secSyncMatchDefProp = "secSyncMatchDefProp";
            public static readonly string ComputedEntityName = "ComputedEntityName";
        }

		/// <summary>
		/// GuidSyncMatchProp in text form; the setter's Guid.Parse throws on null or non-GUID input
		/// and leaves the key as it was.
		/// </summary>
		[NotMapped]
        public string Key
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(this.GuidSyncMatchProp.ToString());
                return sb.ToString();
            }
            set
            {
                this.GuidSyncMatchProp = Guid.Parse(value);
            }
        }

        /// <summary>
        /// Unix seconds of UpdatedDate, null when unset; subtraction ignores DateTimeKind, so local
        /// values are treated as UTC. Example: 1970-01-01 01:00 yields 3600.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                return this.UpdatedDate == null ? null : (this.UpdatedDate - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Value.TotalSeconds;
            }
        }
        /// <summary>
        /// Same conversion applied to CreatedDate.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                return this.CreatedDate == null ? null : (this.CreatedDate - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Value.TotalSeconds;
            }
        }
        #endregion

        
		#region Foreign Keys

        #region secBizObjProperties
        private secBizObjProperty __secBizObjProperty;
        [DataMember]
        public virtual secBizObjProperty secBizObjProperty
        {
            get { return __secBizObjProperty; }
            // Writes __GuidBizObjProperty directly so the GuidBizObjProperty setter cannot swap
            // out the object being assigned; assigning null leaves the id.
            set
            {
                __secBizObjProperty = value;
                if (value != null)
                    this.__GuidBizObjProperty = value.GuidBizObjProperty;
            }
        }
        #endregion secBizObjProperties

        #region secSyncMatchDefObjects
        private secSyncMatchDefObject __secSyncMatchDefObject;
        [DataMember]
        public virtual secSyncMatchDefObject secSyncMatchDefObject
        {
            get { return __secSyncMatchDefObject; }
            // Copies the linked object's GuidSyncMatchDefObject into the plural-named
            // GuidSyncMatchDefObjects field; null keeps it.
            set
            {
                __secSyncMatchDefObject = value;
                if (value != null)
                    this.__GuidSyncMatchDefObjects = value.GuidSyncMatchDefObject;
            }
        }
        #endregion secSyncMatchDefObjects

        #region secSyncMatchDefProps
        private secSyncMatchDefProp __secSyncMatchDefProp;
        [DataMember]
        public virtual secSyncMatchDefProp secSyncMatchDefProp
        {
            get { return __secSyncMatchDefProp; }
            // Same pattern for the definition property, copying its GuidSyncMacthDefProp into the
            // backing field; null keeps the id.
            set
            {
                __secSyncMatchDefProp = value;
                if (value != null)
                    this.__GuidSyncMacthDefProp = value.GuidSyncMacthDefProp;
            }
        }
        #endregion secSyncMatchDefProps

        #endregion

        #region Data Members
        [DataMember]
        public System.Guid GuidSyncMatchProp
        {
            get { return __GuidSyncMatchProp; }
            set { __GuidSyncMatchProp = value; }
        }
        private System.Guid __GuidSyncMatchProp;

        [DataMember]
        public System.Nullable<System.Guid> GuidSyncMacthDefProp
        {
            get { return __GuidSyncMacthDefProp; }
            set
            {
                __GuidSyncMacthDefProp = value;
                // Null clears the definition property; a different id replaces a loaded object
                // with a stub carrying only that id, an equal id keeps it, and nothing is created
                // when none is loaded.
                if (value == null)
                    this.__secSyncMatchDefProp = null;
                else
                    if ((this.__secSyncMatchDefProp != null) && (this.__secSyncMatchDefProp.GuidSyncMacthDefProp != value.Value))
                        this.__secSyncMatchDefProp = new secSyncMatchDefProp() { GuidSyncMacthDefProp = value.Value };
            }
        }
        private System.Nullable<System.Guid> __GuidSyncMacthDefProp;

        [DataMember]
        public System.Nullable<System.Guid> GuidBizObjProperty
        {
            get { return __GuidBizObjProperty; }
            set
            {
                __GuidBizObjProperty = value;
                // Same rule against secBizObjProperty: with property A loaded, setting B yields
                // new secBizObjProperty { GuidBizObjProperty = B } with its other fields unset.
                if (value == null)
                    this.__secBizObjProperty = null;
                else
                    if ((this.__secBizObjProperty != null) && (this.__secBizObjProperty.GuidBizObjProperty != value.Value))
                        this.__secBizObjProperty = new secBizObjProperty() { GuidBizObjProperty = value.Value };
            }
        }
        private System.Nullable<System.Guid> __GuidBizObjProperty;

        [DataMember]
        public System.Nullable<System.Guid> GuidSyncMatchDefObjects
        {
            get { return __GuidSyncMatchDefObjects; }
            set
            {
                __GuidSyncMatchDefObjects = value;
                // The plural-named id is compared with the object's singular
                // GuidSyncMatchDefObject key; a mismatch replaces the loaded object with a stub,
                // and null clears it.
                if (value == null)
                    this.__secSyncMatchDefObject = null;
                else
                    if ((this.__secSyncMatchDefObject != null) && (this.__secSyncMatchDefObject.GuidSyncMatchDefObject != value.Value))
                        this.__secSyncMatchDefObject = new secSyncMatchDefObject() { GuidSyncMatchDefObject = value.Value };
            }
        }
        private System.Nullable<System.Guid> __GuidSyncMatchDefObjects;

        [DataMember]
        public System.Nullable<int> Bytes
        {
            get { return __Bytes; }
            set { __Bytes = value; }
        }
        private System.Nullable<int> __Bytes;

        [DataMember]
        public System.Nullable<System.DateTime> CreatedDate
        {
            get { return __CreatedDate; }
            set { __CreatedDate = value; }
        }
        private System.Nullable<System.DateTime> __CreatedDate;

        [DataMember]
        public System.Nullable<System.DateTime> UpdatedDate
        {
            get { return __UpdatedDate; }
            set { __UpdatedDate = value; }
        }
        private System.Nullable<System.DateTime> __UpdatedDate;

        #endregion

        #region Non-Mapped Columns
        /// <summary>
        /// Not a column but a data member, so it is serialized with the entity without being
        /// stored; ToString and PropertyDefaultText both use it.
        /// </summary>
        [NotMapped]
        [DataMember]
        public string ComputedEntityName { get; set; }

        #endregion

        #region Navigation Properties
        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }

        [NotMapped]
        public TrackingState TrackingState { get; set; }
        

        #endregion

        public override string ToString()
        {
            // Returns ComputedEntityName, or an empty string when it is null.
            return this.ComputedEntityName != null ? ComputedEntityName.ToString() : string.Empty;
        }

        #region Extended ITrackable Properties
        /// <summary>
        /// ITrackable change list, created empty by the constructor.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
		#endregion
    }
}
