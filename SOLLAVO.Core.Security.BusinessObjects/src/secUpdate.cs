/*
 * Represents one row of dbo.secUpdate: a versioned update with a decimal VersionID, a name, SQL
 * script text, an execution result and error flag, created and updated dates, and an optional
 * module. The module key and the secModule navigation are kept in step by their setters. The two
 * timestamp properties convert the dates to Unix-epoch seconds. Key gives GuidUpdate as text, and
 * ToString gives VersionName or an empty string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// VersionID is listed as required. As a non-nullable decimal it is never null, and a new
    /// instance has 0 until VersionID is assigned.
    /// </summary>
    [Serializable()]
    [EntityInfo(PropertyKeyName = "GuidUpdate", PropertyDefaultText = "VersionName", RequiredProperties = "VersionID", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [Table("secUpdate", Schema="dbo")]
    [System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secUpdate : ITrackable, IMyEntity
    {
		private SOLLAVO.Core.Security.BusinessObjects.secModule __secModule;
		private System.Guid __GuidUpdate;
		private decimal __VersionID;
		private string __VersionName;
		private string __ScriptSQL;
		private System.Nullable<System.DateTime> __CreatedDate;
		private string __ExecutionResult;
		private System.Nullable<bool> __ExecutionWithError;
		private System.Nullable<System.DateTime> __UpdatedDate;
		private System.Nullable<System.Guid> __GuidModule;
		
		/// <summary>
		/// Inicialize una nueva instancia de la clase
		/// </summary>
		/// <param name="guidUpdate">Inserte un valor para la propiedad 'GuidUpdate'</param>
		/// <param name="versionName">Inserte un valor para la propiedad 'VersionName'</param>
		public secUpdate(System.Nullable<System.Guid> guidUpdate, string versionName) : this()
        {
			// When no key is given, the version name is dropped as well and the instance stays at
			// its defaults. This constructor chains to the
			// parameterless one, which fills ModifiedProperties.
			if (guidUpdate.HasValue)
            {
				this.GuidUpdate = guidUpdate.Value;
				this.VersionName = versionName;
			}
        }
        
        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(this.GuidUpdate.ToString());
                return sb.ToString();
            }
            set
            {
                // Guid.Parse throws on null or malformed text, and GuidUpdate is then left
                // unchanged.
                this.GuidUpdate = Guid.Parse(value);
            }
        }
		
		[NotMapped]
		public double? _UpdatedDateTS
		{
			// Seconds since 1970-01-01 UTC, computed by subtraction, which ignores DateTimeKind.
			// For example, an UpdatedDate of 1970-01-02 00:00 gives 86400.0.
			get { return this.UpdatedDate.HasValue ? (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds : (double?)null; }
		}
		
		[NotMapped]
		public double? _CreatedDateTS
		{
			// Same conversion for CreatedDate. It returns null when the date is unset.
			get { return this.CreatedDate.HasValue ? (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds : (double?)null; }
		}
		
		[NotMapped]
		public UserInfo CreatedByUser { get; set; }

        public override string ToString()
        {
           
            // VersionName null yields "", so the display text is never null.
            if (this.VersionName != null)
                return this.VersionName.ToString();
            else
				return "";
        }

        /// <summary>
        /// Inicialize una nueva instancia de la clase
        /// </summary>
        public secUpdate()
        {
			this.ModifiedProperties = new List<string>();
        }

        [DataMember]
		public virtual SOLLAVO.Core.Security.BusinessObjects.secModule secModule
		{
			get { return __secModule; }
			// Setting the navigation also copies its key into GuidModule. Setting it to null
			// keeps the key.
			set
			{
				__secModule = value;
				if(value != null)
				{
					// Stores the key field without going through the GuidModule property, so
					// assigning a module never triggers that setter's stub creation.
					this.__GuidModule = value.GuidModule;
				}
			}
		}

        [DataMember]
        public System.Guid GuidUpdate
        {
            get { return __GuidUpdate; }
            set { __GuidUpdate = value; }
        }

        /// <summary>
        /// Neither constructor sets VersionID, so it must be assigned explicitly to be anything but
        /// 0.
        /// </summary>
        [DataMember]
        public decimal VersionID
        {
            get { return __VersionID; }
            set { __VersionID = value; }
        }

        [DataMember]
        public string VersionName
        {
            get { return __VersionName; }
            set { __VersionName = value; }
        }

        /// <summary>
        /// ScriptSQL is only stored here; nothing in this class runs it.
        /// </summary>
        [DataMember]
        public string ScriptSQL
        {
            get { return __ScriptSQL; }
            set { __ScriptSQL = value; }
        }

        [DataMember]
        public Nullable<System.DateTime> CreatedDate
        {
            get { return __CreatedDate; }
            set { __CreatedDate = value; }
        }

        [DataMember]
        public string ExecutionResult
        {
            get { return __ExecutionResult; }
            set { __ExecutionResult = value; }
        }

        /// <summary>
        /// Nullable, so an update that has not run can keep null here, distinct from false.
        /// </summary>
        [DataMember]
        public Nullable<bool> ExecutionWithError
        {
            get { return __ExecutionWithError; }
            set { __ExecutionWithError = value; }
        }

        [DataMember]
        public Nullable<System.DateTime> UpdatedDate
        {
            get { return __UpdatedDate; }
            set { __UpdatedDate = value; }
        }

        [DataMember]
		public Nullable<System.Guid> GuidModule
		{
			get { return __GuidModule; }
			set { 
                __GuidModule = value;
				// Null clears secModule. A non-null key that differs from a loaded module's key
				// replaces it with a stub secModule holding just that key. For example, with
				// module A loaded, setting key B leaves a bare module B.
				if (value == null)
				{
                    this.__secModule = null;
				}
				else
				{
					if(this.__secModule != null && this.__secModule.GuidModule != value.Value)
					{
						this.__secModule = new SOLLAVO.Core.Security.BusinessObjects.secModule{ GuidModule = value.Value};
					}
				}
			}

		}

        #region Change-Tracking
		
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
       
        #endregion
		
		/// <summary>
		/// Name strings equal to each property name, including the secModule navigation.
		/// </summary>
		public struct PropertyNames
        {
			public static readonly string GuidUpdate = "GuidUpdate";
			public static readonly string VersionID = "VersionID";
			public static readonly string VersionName = "VersionName";
			public static readonly string ScriptSQL = "ScriptSQL";
			public static readonly string CreatedDate = "CreatedDate";
			public static readonly string ExecutionResult = "ExecutionResult";
			public static readonly string ExecutionWithError = "ExecutionWithError";
			public static readonly string UpdatedDate = "UpdatedDate";
			public static readonly string GuidModule = "GuidModule";
			public static readonly string secModule = "secModule";
        }
		
		public static readonly string EntityName = "secUpdate";
		public static readonly string EntitySetName = "secUpdates";
    }
}
