/*
 * Defines an entity for one row of the dbo.secTaskHistory table: start and end times, a response
 * string and code, a manual flag and audit fields, linked to one secTask. Entity Framework uses
 * the empty constructor, which creates the change-tracking list. The secTask and GuidTask setters
 * keep the navigation and its foreign key in step. Key and the two Unix-time properties are
 * computed from stored values on each read.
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
    /// EntityInfo lists IsManual as required and names no UpdatedBy property, since this entity
    /// stores only CreatedBy.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName="GuidTaskHistory", PropertyDefaultText = "UrlReponse", RequiredProperties = "IsManual", CreatedByPropertyName="CreatedBy", CreatedDatePropertyName="CreatedDate", UpdatedDatePropertyName="UpdatedDate")]
	[Table("secTaskHistory", Schema = "dbo")]
	[DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secTaskHistory : ITrackable, IMyEntity // POCO entity class 
	{

		#region Private Fields

        /// <summary>
        /// Backing field for the parent task, changed only through the secTask and GuidTask
        /// setters.
        /// </summary>
        private secTask __secTask;
		private System.Guid __GuidTaskHistory;
		private System.Nullable<System.DateTime> __StartTime;
		private System.Nullable<System.DateTime> __EndTime;
		private System.Nullable<System.Guid> __GuidTask;
		private string __UrlReponse;
		private System.Nullable<int> __ResponseCodeN;
		/// <summary>
		/// Non-nullable, so a new history reads false until set.
		/// </summary>
		private bool __IsManual;
		private System.Nullable<System.Guid> __CreatedBy;
		private System.Nullable<System.DateTime> __CreatedDate;
		private System.Nullable<int> __Bytes;
		private System.Nullable<System.DateTime> __UpdatedDate;

		#endregion Private Fields

        /// <summary>
        /// A history built from a null guid is left wholly unset, so the response text is dropped
        /// too. As with the empty constructor, ModifiedProperties is created.
        /// </summary>
        public secTaskHistory(System.Nullable<System.Guid> guidTaskHistory, string urlReponse) : this()
        {
            if (guidTaskHistory.HasValue)
            {
                GuidTaskHistory = guidTaskHistory.Value;
                UrlReponse = urlReponse;
            }
        }

		/// <summary>
		/// The key Guid as text. Assigning a null or malformed string makes Guid.Parse throw, and
		/// the key is kept.
		/// </summary>
		[NotMapped]
		public string Key
		{
			get
			{
				var sb = new StringBuilder();
				sb.Append(GuidTaskHistory.ToString());
				return sb.ToString();
			}
			set
			{
				GuidTaskHistory = Guid.Parse(value);
			}
		}

        /// <summary>
        /// Seconds since the Unix epoch, or null without UpdatedDate. Kind is ignored, so one day
        /// past the epoch gives 86400 whatever the Kind.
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
        /// Uses UrlReponse, the default-text property. A null value yields an empty string.
        /// </summary>
        public override string ToString()
        {
            if (this.UrlReponse != null)
                return this.UrlReponse.ToString();
            else
                return string.Empty;
        }

        // Empty constructor is required for EF.
        public secTaskHistory()
        {
            // Creates only the tracking list, because this entity owns no child collection.
            this.ModifiedProperties = new List<string>();
        }

		// Reference properties 
		[DataMember]
		public virtual secTask secTask
        {
            get
            {
                return this.__secTask;
            }
            set
            {
                // Assigning the navigation also copies its key into the foreign key. Clearing the
                // navigation keeps the key.
                this.__secTask = value;
                if (value != null)
                {
                    this.__GuidTask = value.GuidTask;
                }
            }
        }

		// Primitive properties 
		[DataMember]
		public System.Guid GuidTaskHistory
		{
			get
			{
				return this.__GuidTaskHistory;
			}
			set
			{
				this.__GuidTaskHistory = value;
			}
		}

		/// <summary>
		/// StartTime and EndTime are independent, and nothing checks that the end comes after the
		/// start.
		/// </summary>
		[DataMember]
		public System.Nullable<System.DateTime> StartTime
		{
			get
			{
				return this.__StartTime;
			}
			set
			{
				this.__StartTime = value;
			}
		}

		[DataMember]
		public System.Nullable<System.DateTime> EndTime
		{
			get
			{
				return this.__EndTime;
			}
			set
			{
				this.__EndTime = value;
			}
		}

		[DataMember]
		public System.Nullable<System.Guid> GuidTask
		{
			get
			{
				return this.__GuidTask;
			}
			// A null task key clears the navigation. A different key replaces a loaded task with a
			// new one holding only that key. An equal key, or no loaded task, leaves the
			// navigation as is.
			set
			{
				this.__GuidTask = value;
                if (!value.HasValue)
                {
                    this.__secTask = null;
                }
                else
                {
                    if (this.__secTask != null && this.__secTask.GuidTask != value.Value){
                        // The new task comes from secTask's empty constructor, so it has its own
                        // empty history set that does not contain this history.
                        this.__secTask = new secTask { GuidTask = value.Value };
                    }
                }
			}
		}

		[DataMember]
		public string UrlReponse
		{
			get
			{
				return this.__UrlReponse;
			}
			set
			{
				this.__UrlReponse = value;
			}
		}

		/// <summary>
		/// Stored as given, with no range check on the code.
		/// </summary>
		[DataMember]
		public System.Nullable<int> ResponseCodeN
		{
			get
			{
				return this.__ResponseCodeN;
			}
			set
			{
				this.__ResponseCodeN = value;
			}
		}

		[DataMember]
		public bool IsManual
		{
			get
			{
				return this.__IsManual;
			}
			set
			{
				this.__IsManual = value;
			}
		}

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


		#region Tracking Properties

        /// <summary>
        /// Not mapped. It starts at the enum's default until a caller sets it.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Empty from the constructor. No setter here records names in it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

		#endregion Tracking Properties
        public static readonly string EntityName = @"secTaskHistory";
        public static readonly string EntitySetName = @"secTaskHistories";
        /// <summary>
        /// Property names as string constants, including the secTask navigation. A renamed property
        /// needs its entry changed by hand.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidTaskHistory = "GuidTaskHistory";
            public static readonly string StartTime = "StartTime";
            public static readonly string EndTime = "EndTime";
            public static readonly string GuidTask = "GuidTask";
            public static readonly string UrlReponse = "UrlReponse";
            public static readonly string ResponseCodeN = "ResponseCodeN";
            public static readonly string IsManual = "IsManual";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string Bytes = "Bytes";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secTask = "secTask";
        }
    }

}
