/*
 * Holds one audit entry mapped to the dbo.secAudit table. An entry records an action key, the
 * table and business object involved, the user and company, the changed columns, and the old and
 * new data as strings. Each foreign key is kept twice, as a Guid field and as a navigation object,
 * and the paired setters keep them in step. Setting an object copies its key, setting a key to
 * null drops the object, and setting a different key swaps a loaded object for a stub that holds
 * only that key. Key, the two epoch timestamps and the display text are worked out from the stored
 * fields on every read.
 */
namespace SOLLAVO.Core.Security.BusinessObjects
{
	using System;
	using System.Collections.Generic;
	using System.Text;
    using System.Linq;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using Newtonsoft.Json;
    using System.Runtime.Serialization;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Data.Common;
    using System.Linq.Dynamic.Core;
    using SOLLAVO.Core.Common.Entities;
    using SOLLAVO.Core.Common.Entities.Metadata;
    using SOLLAVO.Core.Common.GlobalObjects;
	/// <summary>
	/// secAudit
	/// </summary>
	[EntityInfo(
		PropertyKeyName="AuditId",
		PropertyDefaultText="actionkey",
		CompanyPropertyName="GuidCompany",
		CreatedDatePropertyName="CreatedDate",
		UpdatedDatePropertyName="UpdatedDate"
		)
	]
	[Serializable]
    [Table("secAudit", Schema="dbo")]
    [global::System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secAudit : ITrackable, IMyEntity
    {
        #region Members
        /// <summary>
        /// Backing field shared by the secBusinessObject and GuidBusinessObject setters. Each
        /// setter writes the other's field directly rather than through its property, so the two
        /// setters never call each other.
        /// </summary>
        private secBusinessObject __secBusinessObject;

        private secCompany __secCompany;
        private string __actionkey;
        private Nullable<DateTime> __RevisionStamp;
        private string __ExtraInfo;
        private string __ExtraSystemInfo;
        private string __TableName;
        private string __Actions;
        private string __ChangedColumns;
        private string __OldData;
        private string __NewData;
        private Guid __AuditId;
        private string __BusinessObjectKey;
        private Nullable<Guid> __GuidBusinessObject;
        private Nullable<Guid> __GuidUser;
        private Nullable<Guid> __GuidCompany;
        private Nullable<int> __Format;
        private Nullable<int> __Bytes;
        private Nullable<DateTime> __CreatedDate;
        private Nullable<DateTime> __UpdatedDate;
        #endregion Members

        #region Constructors

        /// <summary>
        /// Chains to the parameterless constructor first, so ModifiedProperties and
        /// secAuditProperties are never null. Both arguments are applied only when auditId has a
        /// value: new secAudit(null, "login") leaves AuditId at its default and actionkey null.
        /// </summary>
        public secAudit(Nullable<Guid> auditId, string actionkey) : this()
        {
             if (auditId.HasValue) { 
                this.AuditId = auditId.Value;
                this.actionkey = actionkey;
                
             }
        }




        [NotMapped]
        public string Key
        {
            // Returns AuditId in the default 36-character hyphenated Guid format, so the entity
            // key is exactly the primary key as text.
            get
            {
                StringBuilder key = new StringBuilder();
                key.Append(AuditId.ToString());
                return key.ToString();
            }
            set
            {
                // Guid.Parse throws FormatException on text that is not a Guid and
                // ArgumentNullException on null, so a bad key never reaches AuditId. Writing Key
                // and reading it back gives the Guid in canonical lower-case form.
                AuditId = Guid.Parse(value);
            }
        }


        [NotMapped]
        public Double? _UpdatedDateTS
        {
            get
            {
                // Seconds since 1970-01-01 UTC, fractions included. DateTime subtraction ignores
                // Kind, so a local or unspecified UpdatedDate is counted as if it were UTC. For
                // example, UpdatedDate 1970-01-02 00:00 gives 86400, and a null date gives null.
                if (this.UpdatedDate.HasValue) return (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else return null;
            }
        }

        
        [NotMapped]
        public Double? _CreatedDateTS
        {
            get
            {
                if (this.CreatedDate.HasValue) return (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else return null;
            }
        }

        
        /// <summary>
        /// Neither mapped to a column nor a DataMember, so it is only filled and read in memory.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }


        public override string ToString()
        {
            // actionkey is the property EntityInfo names as PropertyDefaultText; an empty string
            // stands in for null so callers never get null back.
            if (actionkey!=null) return actionkey.ToString();
            else return string.Empty;
        }


		#endregion Constructors

		#region Navigation Properties

		public secAudit()
        {
			// Both collections start empty here so the overloaded constructor and callers can add
			// to them without null checks.
			ModifiedProperties = new List<string>();
            secAuditProperties = new HashSet<secAuditProperty>();
                
		}

		
		
		/// <summary>
		/// Has no DataMember, so the data-contract serializer leaves this collection out.
		/// </summary>
		public virtual ICollection<secAuditProperty> secAuditProperties { get; set; }


		[DataMember]
		public virtual secBusinessObject secBusinessObject
        {
			get { return __secBusinessObject; }
			set { 
				__secBusinessObject = value;
                
			    // A null object leaves __GuidBusinessObject as it was, so clearing the navigation
			    // does not clear the foreign key. Only a non-null object copies its key.
			    if (value != null) {
				    __GuidBusinessObject = value.GuidBusinessObject;
			    }
                
			}
		}

		[DataMember]
		public virtual secCompany secCompany
        {
			get { return __secCompany; }
			set { 
				// GuidCompany is the CompanyPropertyName for this entity, so setting this object
				// also sets the company scope of the entry; null keeps it.
				__secCompany = value;
                
			    if (value != null) {
				    __GuidCompany = value.GuidCompany;
			    }
                
			}
		}
		#endregion Navigation Properties

		#region Properties

		
		[DataMember]
		public string actionkey { get { return __actionkey; } 
			set{ __actionkey = value; }
		}




		[DataMember]
		public Nullable<DateTime> RevisionStamp { get { return __RevisionStamp; } 
			set{ __RevisionStamp = value; }
		}




		[DataMember]
		public string ExtraInfo { get { return __ExtraInfo; } 
			set{ __ExtraInfo = value; }
		}




		[DataMember]
		public string ExtraSystemInfo { get { return __ExtraSystemInfo; } 
			set{ __ExtraSystemInfo = value; }
		}




		[DataMember]
		public string TableName { get { return __TableName; } 
			set{ __TableName = value; }
		}




		[DataMember]
		public string Actions { get { return __Actions; } 
			set{ __Actions = value; }
		}




		[DataMember]
		public string ChangedColumns { get { return __ChangedColumns; } 
			set{ __ChangedColumns = value; }
		}




		[DataMember]
		public string OldData { get { return __OldData; } 
			set{ __OldData = value; }
		}




		[DataMember]
		public string NewData { get { return __NewData; } 
			set{ __NewData = value; }
		}




		/// <summary>
		/// The primary key named as PropertyKeyName in EntityInfo; Key reads and writes it as text.
		/// </summary>
		[DataMember]
		public Guid AuditId { get { return __AuditId; } 
			set{ __AuditId = value; }
		}




		[DataMember]
		public string BusinessObjectKey { get { return __BusinessObjectKey; } 
			set{ __BusinessObjectKey = value; }
		}




		[DataMember]
		public Nullable<Guid> GuidBusinessObject { get { return __GuidBusinessObject; } 
			set{ 
				 __GuidBusinessObject = value;

 
				// A null key drops any loaded business object, so the navigation never outlives
				// its key.
				if (!value.HasValue) {
					__secBusinessObject = null;
				} else {
					// A loaded object whose key differs is replaced by a new stub holding only the
					// new key. With no object loaded, none is created, and an equal key keeps the
					// loaded object. Example: with object A loaded, setting key B makes
					// secBusinessObject a fresh instance whose only filled field is B.
					if (__secBusinessObject != null && __secBusinessObject.GuidBusinessObject != (Guid)value) {
						__secBusinessObject = new secBusinessObject {GuidBusinessObject = (Guid)value};
					}
				}

			}
		}




		[DataMember]
		public Nullable<Guid> GuidUser { get { return __GuidUser; } 
			set{ __GuidUser = value; }
		}




		[DataMember]
		public Nullable<Guid> GuidCompany { get { return __GuidCompany; } 
			set{ 
				 __GuidCompany = value;

 
				// GuidCompany is the CompanyPropertyName, so it changes the entry's company scope
				// even when no secCompany is loaded; a null company scope also drops the loaded
				// company.
				if (!value.HasValue) {
					__secCompany = null;
				} else {
					// Same swap rule as GuidBusinessObject: a loaded company with another key
					// becomes a stub carrying just this key.
					if (__secCompany != null && __secCompany.GuidCompany != (Guid)value) {
						__secCompany = new secCompany {GuidCompany = (Guid)value};
					}
				}

			}
		}




		[DataMember]
		public Nullable<int> Format { get { return __Format; } 
			set{ __Format = value; }
		}




		[DataMember]
		public Nullable<int> Bytes { get { return __Bytes; } 
			set{ __Bytes = value; }
		}




		[DataMember]
		public Nullable<DateTime> CreatedDate { get { return __CreatedDate; } 
			set{ __CreatedDate = value; }
		}




		[DataMember]
		public Nullable<DateTime> UpdatedDate { get { return __UpdatedDate; } 
			set{ __UpdatedDate = value; }
		}



        /// <summary>
        /// Neither mapped nor a DataMember, so it exists only in memory.
        /// </summary>
        [NotMapped]
		public string UserDef {get;set;}
		
		/// <summary>
		/// Not stored in the table but carried by the data contract. Nothing here derives it from
		/// secBusinessObject, so whoever builds the entry must set it.
		/// </summary>
		[NotMapped]
		[DataMember]
		public string BusinessObjectName {get;set;}
        
        #endregion Properties

		#region Tracking Properties
		[NotMapped]
        public TrackingState TrackingState { get; set; }

		[NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
        public String TypeChange { get; set; }
        #endregion Tracking Properties

		#region Team Properties


		public static readonly string EntityName = @"secAudit";
		public static readonly string EntitySetName = @"secAudits";
		/// <summary>
		/// Names of the mapped properties, navigations and in-memory extras as strings, so code can
		/// refer to a property without a bare literal. Renaming a property means changing its entry
		/// here.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string actionkey = @"actionkey";
			public static readonly string RevisionStamp = @"RevisionStamp";
			public static readonly string ExtraInfo = @"ExtraInfo";
			public static readonly string ExtraSystemInfo = @"ExtraSystemInfo";
			public static readonly string TableName = @"TableName";
			public static readonly string Actions = @"Actions";
			public static readonly string ChangedColumns = @"ChangedColumns";
			public static readonly string OldData = @"OldData";
			public static readonly string NewData = @"NewData";
			public static readonly string AuditId = @"AuditId";
			public static readonly string BusinessObjectKey = @"BusinessObjectKey";
			public static readonly string GuidBusinessObject = @"GuidBusinessObject";
			public static readonly string GuidUser = @"GuidUser";
			public static readonly string GuidCompany = @"GuidCompany";
			public static readonly string Format = @"Format";
			public static readonly string Bytes = @"Bytes";
			public static readonly string CreatedDate = @"CreatedDate";
			public static readonly string UpdatedDate = @"UpdatedDate";

			public static readonly string secBusinessObject = @"secBusinessObject";
			public static readonly string secCompany = @"secCompany";
			public static readonly string secAuditProperties = @"secAuditProperties";
			public static readonly string UserDef = @"UserDef";
			public static readonly string BusinessObjectName = @"BusinessObjectName";
			
		}

		#endregion Team Properties
	}  
}
