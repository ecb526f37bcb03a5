/*
 * Represents one row of dbo.secSyncItems as a change-trackable entity recording an OrigId, a byte
 * count and dates. It is linked by optional ids to a sync match definition object and a sync
 * integrator. Each link exists both as a nullable id and as a navigation object, and their setters
 * write each other's backing fields so the pair stays consistent without recursion. Key gives the
 * GuidSyncItem key as text, the TS properties give Unix seconds, and three computed strings are
 * carried outside the table.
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
    /// The required property is OrigId, a non-nullable Guid that always holds some value; the
    /// display text comes from Bytes, which ToString also returns.
    /// </summary>
    [EntityInfo(
		PropertyKeyName = "GuidSyncItem", 
		PropertyDefaultText = "Bytes", 
		RequiredProperties = "OrigId", 
		CreatedDatePropertyName = "CreatedDate", 
		UpdatedDatePropertyName = "UpdatedDate")]
	[Table("secSyncItems", Schema = "dbo")]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [DynamicLinqType]
    [Serializable]
	public class secSyncItem : ITrackable, IMyEntity
    {
        /// <summary>
        /// Starts ModifiedProperties empty; the two-argument constructor chains to it.
        /// </summary>
        public secSyncItem()
        {
            ModifiedProperties = new List<string>(); //non-mapped
        }

        /// <summary>
        /// Sets id and byte count only when the id is given; a null id leaves Bytes null even
        /// though a number was passed.
        /// </summary>
        public secSyncItem(Guid? guidSyncItem, int bytes) : this()
        {
            if (guidSyncItem != null)
            {
                this.GuidSyncItem = guidSyncItem.Value;
                this.Bytes = bytes;
            }
        }

        #region Properties

        // Primitive properties
        public static readonly string EntityName = "secSyncItem";
        public static readonly string EntitySetName = "secSyncItems";
        /// <summary>
        /// Names of members for by-name access; EntityComputed, ModuleComputed and TextComputed are
        /// listed with the navigation names but are plain non-mapped strings.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidSyncItem = "GuidSyncItem";
            public static readonly string GuidSyncMatchDefObject = "GuidSyncMatchDefObject";
            public static readonly string OrigId = "OrigId";
            public static readonly string GuidSyncIntegrator = "GuidSyncIntegrator";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";

            // Navigation properties
            public static readonly string secSyncMatchDefObject = "secSyncMatchDefObject";
            public static readonly string secSyncIntegrator = "secSyncIntegrator";
            public static readonly string EntityComputed = "EntityComputed";
            public static readonly string ModuleComputed = "ModuleComputed";
            public static readonly string TextComputed = "TextComputed";
        }

		/// <summary>
		/// Text form of GuidSyncItem; the setter uses Guid.Parse, which throws on null or malformed
		/// text and then leaves the key unchanged.
		/// </summary>
		[NotMapped]
        public string Key
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(this.GuidSyncItem.ToString());
                return sb.ToString();
            }
            set
            {
                this.GuidSyncItem = Guid.Parse(value);
            }
        }

        /// <summary>
        /// Seconds since the Unix epoch, null when UpdatedDate is null; DateTime subtraction
        /// ignores Kind, so a local value is counted as UTC. Example: 1970-01-01 00:01 gives 60.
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

        #region secSyncMatchDefObjects
        private secSyncMatchDefObject __secSyncMatchDefObject;
        [DataMember]
        public virtual secSyncMatchDefObject secSyncMatchDefObject
        {
            get { return __secSyncMatchDefObject; }
            // Keeps GuidSyncMatchDefObject in step through the backing field; null keeps both.
            set
            {
                __secSyncMatchDefObject = value;
                if (value != null)
                    this.__GuidSyncMatchDefObject = value.GuidSyncMatchDefObject;
            }
        }
        #endregion secSyncMatchDefObjects

        #region secSyncIntegrators
        private secSyncIntegrator __secSyncIntegrator;
        [DataMember]
        public virtual secSyncIntegrator secSyncIntegrator
        {
            get { return __secSyncIntegrator; }
            // Writes __GuidSyncIntegrator directly so the GuidSyncIntegrator setter cannot replace
            // the integrator just assigned; a null integrator leaves the id unchanged.
            set
            {
                __secSyncIntegrator = value;
                if (value != null)
                    this.__GuidSyncIntegrator = value.GuidSyncIntegrator;
            }
        }
        #endregion secSyncIntegrators

        #endregion

        #region Data Members
        [DataMember]
        public System.Guid GuidSyncItem
        {
            get { return __GuidSyncItem; }
            set { __GuidSyncItem = value; }
        }
        private System.Guid __GuidSyncItem;

        [DataMember]
        public System.Nullable<System.Guid> GuidSyncMatchDefObject
        {
            get { return __GuidSyncMatchDefObject; }
            set
            {
                __GuidSyncMatchDefObject = value;
                // Null drops the linked object; an id different from a loaded object's id replaces
                // it with a stub holding only that id; with nothing loaded no object is created.
                if (value == null)
                    this.__secSyncMatchDefObject = null;
                else
                    if ((this.__secSyncMatchDefObject != null) && (this.__secSyncMatchDefObject.GuidSyncMatchDefObject != value.Value))
                        this.__secSyncMatchDefObject = new secSyncMatchDefObject() { GuidSyncMatchDefObject = value.Value };
            }
        }
        private System.Nullable<System.Guid> __GuidSyncMatchDefObject;

        [DataMember]
        public System.Guid OrigId
        {
            get { return __OrigId; }
            set { __OrigId = value; }
        }
        private System.Guid __OrigId;

        [DataMember]
        public System.Nullable<System.Guid> GuidSyncIntegrator
        {
            get { return __GuidSyncIntegrator; }
            set
            {
                __GuidSyncIntegrator = value;
                // Same rule for the integrator: with an integrator of id A loaded, setting B swaps
                // in new secSyncIntegrator { GuidSyncIntegrator = B }, while setting A again keeps
                // the loaded instance.
                if (value == null)
                    this.__secSyncIntegrator = null;
                else
                    if ((this.__secSyncIntegrator != null) && (this.__secSyncIntegrator.GuidSyncIntegrator != value.Value))
                        this.__secSyncIntegrator = new secSyncIntegrator() { GuidSyncIntegrator = value.Value };
            }
        }
        private System.Nullable<System.Guid> __GuidSyncIntegrator;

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
        /// EntityComputed and ModuleComputed are data members but not columns, so they travel with
        /// the object without being stored; TextComputed lacks DataMember and stays out of the data
        /// contract.
        /// </summary>
        [NotMapped]
        [DataMember]
        public string EntityComputed { get; set; }

        [NotMapped]
        [DataMember]
        public string ModuleComputed { get; set; }

        [NotMapped]
        public string TextComputed { get; set; }

        #endregion

        #region Navigation Properties
        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }

        [NotMapped]
        public TrackingState TrackingState { get; set; }
        

        #endregion

        public override string ToString()
        {
            // Bytes as a decimal string, for example 2048 gives "2048", or an empty string when it
            // is null.
            return this.Bytes != null ? Bytes.ToString() : string.Empty;
        }

        #region Extended ITrackable Properties
        /// <summary>
        /// ITrackable change list; the constructor starts it empty, but its setter accepts any
        /// collection or null.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
		#endregion
    }
}
