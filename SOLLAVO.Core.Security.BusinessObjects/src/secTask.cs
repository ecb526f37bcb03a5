/*
 * Defines an entity for one row of the dbo.secTask table: a start time, an hour interval, an
 * endpoint string and owner and audit fields, linked to a module. A task also owns a set of
 * secTaskHistory rows, created empty by the empty constructor. As in the other entities, the
 * module navigation and GuidModule are kept in step by their setters, and Key and the timestamps
 * are computed on read. No logic here runs on StartDT or RepeatEachHr; they are only stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.GlobalObjects;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using SOLLAVO.Core.Common.Entities.Metadata;
using Newtonsoft.Json;
using System.Runtime.Serialization;

 


namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// Unlike the app-history entity, EntityInfo here also names CreatedBy and UpdatedBy as the
    /// audit user properties.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName="GuidTask", PropertyDefaultText = "UrlEndPoint", CreatedByPropertyName="CreatedBy", UpdatedByPropertyName="UpdatedBy", CreatedDatePropertyName="CreatedDate", UpdatedDatePropertyName="UpdatedDate")]
	[Table("secTask", Schema = "dbo")]
	[DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secTask : ITrackable, IMyEntity // POCO entity class 
	{

		#region Private Fields

        /// <summary>
        /// Navigation backing field, changed only through the secModule and GuidModule setters.
        /// </summary>
        private secModule __secModule;
		private System.Guid __GuidTask;
		private System.Nullable<System.DateTime> __StartDT;
		private System.Nullable<int> __RepeatEachHr;
		private string __UrlEndPoint;
		private System.Nullable<System.Guid> __CompanyOwner;
		private System.Nullable<System.Guid> __GuidModule;
		private System.Nullable<System.Guid> __CreatedBy;
		private System.Nullable<System.Guid> __UpdatedBy;
		private System.Nullable<System.DateTime> __CreatedDate;
		private System.Nullable<System.DateTime> __UpdatedDate;
		private System.Nullable<int> __Bytes;

		#endregion Private Fields

        /// <summary>
        /// A task built from a null guid keeps its default key and no endpoint. The collections and
        /// ModifiedProperties are still created here, as this constructor chains to the
        /// empty one.
        /// </summary>
        public secTask(System.Nullable<System.Guid> guidTask, string urlEndPoint) : this()
        {
            if (guidTask.HasValue)
            {
                GuidTask = guidTask.Value;
                UrlEndPoint = urlEndPoint;
            }
        }

		/// <summary>
		/// The key Guid as text. The setter's Guid.Parse throws on a null or malformed string and
		/// leaves the key unchanged.
		/// </summary>
		[NotMapped]
		public string Key
		{
			get
			{
				var sb = new StringBuilder();
				sb.Append(GuidTask.ToString());
				return sb.ToString();
			}
			set
			{
				GuidTask = Guid.Parse(value);
			}
		}

        /// <summary>
        /// Seconds since the Unix epoch, or null when UpdatedDate is null. Kind is ignored, so
        /// non-UTC values are read as UTC.
        /// </summary>
        [NotMapped]
        public System.Nullable<double> _UpdatedDateTS
        {
            get
            {
                return this.UpdatedDate == null ? null : (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            }
        }

        [NotMapped]
        public System.Nullable<double> _CreatedDateTS
        {
            get
            {
                return this.CreatedDate == null ? null : (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            }
        }

        [NotMapped]
        public UserInfo CreatedByUser { get; set; }


        /// <summary>
        /// Uses UrlEndPoint, the default-text property. A null endpoint yields an empty string.
        /// </summary>
        public override string ToString()
        {
            if (this.UrlEndPoint != null)
                return this.UrlEndPoint.ToString();
            else
                return string.Empty;
        }

        // Empty constructor is required for EF.
        public secTask()
        {
            this.ModifiedProperties = new List<string>();
 
			// This class does not override Equals, so the HashSet compares histories by reference.
			// One instance added twice is kept once, but two instances with the same key are both
			// kept.
			this.secTaskHistories = new HashSet<secTaskHistory>();
        }

		// Reference properties 
		public virtual ICollection<secTaskHistory> secTaskHistories { get; set; }

		[DataMember]
		public virtual secModule secModule
        {
            get
            {
                return this.__secModule;
            }
            set
            {
                // Keeps GuidModule in line with the assigned module; null keeps the key.
                this.__secModule = value;
                if (value != null)
                {
                    this.__GuidModule = value.GuidModule;
                }
            }
        }

		// Primitive properties 
		[DataMember]
		public System.Guid GuidTask
		{
			get
			{
				return this.__GuidTask;
			}
			set
			{
				this.__GuidTask = value;
			}
		}

		[DataMember]
		public System.Nullable<System.DateTime> StartDT
		{
			get
			{
				return this.__StartDT;
			}
			set
			{
				this.__StartDT = value;
			}
		}

		/// <summary>
		/// No check is made on the interval. Zero, negative or null values are stored as given.
		/// </summary>
		[DataMember]
		public System.Nullable<int> RepeatEachHr
		{
			get
			{
				return this.__RepeatEachHr;
			}
			set
			{
				this.__RepeatEachHr = value;
			}
		}

		[DataMember]
		public string UrlEndPoint
		{
			get
			{
				return this.__UrlEndPoint;
			}
			set
			{
				this.__UrlEndPoint = value;
			}
		}

		[DataMember]
		public System.Nullable<System.Guid> CompanyOwner
		{
			get
			{
				return this.__CompanyOwner;
			}
			set
			{
				this.__CompanyOwner = value;
			}
		}

		[DataMember]
		public System.Nullable<System.Guid> GuidModule
		{
			get
			{
				return this.__GuidModule;
			}
			// A null module key also clears the navigation. A different key swaps a loaded module
			// for a new one carrying only that key. If no module is loaded, or the key is the
			// same, nothing else changes.
			set
			{
				this.__GuidModule = value;
                if (!value.HasValue)
                {
                    this.__secModule = null;
                }
                else
                {
                    if (this.__secModule != null && this.__secModule.GuidModule != value.Value){
                        // The replacement secModule has only GuidModule set. Any other data of the
                        // earlier module is no longer reachable from this task.
                        this.__secModule = new secModule { GuidModule = value.Value };
                    }
                }
			}
		}

		/// <summary>
		/// CreatedBy and UpdatedBy are named in EntityInfo, but nothing in this class fills them.
		/// </summary>
		[DataMember]
		public System.Nullable<System.Guid> CreatedBy
		{
			get
			{
				return this.__CreatedBy;
			}
			set
			{
				this.__CreatedBy = value;
			}
		}

		[DataMember]
		public System.Nullable<System.Guid> UpdatedBy
		{
			get
			{
				return this.__UpdatedBy;
			}
			set
			{
				this.__UpdatedBy = value;
			}
		}

		[DataMember]
		public System.Nullable<System.DateTime> CreatedDate
		{
			get
			{
				return this.__CreatedDate;
			}
			set
			{
				this.__CreatedDate = value;
			}
		}

		[DataMember]
		public System.Nullable<System.DateTime> UpdatedDate
		{
			get
			{
				return this.__UpdatedDate;
			}
			set
			{
				this.__UpdatedDate = value;
			}
		}

		[DataMember]
		public System.Nullable<int> Bytes
		{
			get
			{
				return this.__Bytes;
			}
			set
			{
				this.__Bytes = value;
			}
		}


		#region Tracking Properties

        /// <summary>
        /// Not mapped. It holds the enum's default until set.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Created empty in the empty constructor and never filled by this class's setters.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

		#endregion Tracking Properties
        public static readonly string EntityName = @"secTask";
        public static readonly string EntitySetName = @"secTasks";
        /// <summary>
        /// Property names as string constants, including both navigations. They must be kept in
        /// line with the properties by hand.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidTask = "GuidTask";
            public static readonly string StartDT = "StartDT";
            public static readonly string RepeatEachHr = "RepeatEachHr";
            public static readonly string UrlEndPoint = "UrlEndPoint";
            public static readonly string CompanyOwner = "CompanyOwner";
            public static readonly string GuidModule = "GuidModule";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string Bytes = "Bytes";
            public static readonly string secModule = "secModule";
            public static readonly string secTaskHistories = "secTaskHistories";
        }
    }

}
