namespace SOLLAVO.Core.Security.BusinessObjects{
	using System;
	using SOLLAVO.Core.Common.Entities;
	using SOLLAVO.Core.Common.Entities.Metadata;
	using System.Text;
	using ModelDataAnnotations = System.ComponentModel.DataAnnotations;
	using System.Linq.Dynamic.Core.CustomTypeProviders;
	using System.Collections.Generic;
	using Newtonsoft.Json;
	using System.Runtime.Serialization;
	#region Entity
	/// <summary>
	/// Entity record for a vote on an issue; EntityInfo names GuidIssueVote as key and Comments as
	/// default text, matching Key and ToString below.
	/// </summary>
	[Serializable]
	[EntityInfo(PropertyKeyName = "GuidIssueVote", PropertyDefaultText = "Comments", CreatedByPropertyName = "CreatedBy", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
	[ModelDataAnnotations.Schema.Table("secIssueVotes", Schema = "dbo")]
	[DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secIssueVote: ITrackable, IMyEntity {
	#region Primitive Properties

	
		private System.Guid __GuidIssueVote;
        /// <summary>
        /// Primitive property 'GuidIssueVote' (type: System.Guid)
        /// </summary>
		[DataMember]
		public System.Guid GuidIssueVote
		{
		    get { return __GuidIssueVote;}
		    set { __GuidIssueVote = value;  }
		}

		private System.Nullable<System.DateTime> __CreatedDate;
        /// <summary>
        /// Primitive property 'CreatedDate' (type: System.Nullable<System.DateTime>)
        /// </summary>
        [DataMember]
		public System.Nullable<System.DateTime> CreatedDate
		{
		    get { return __CreatedDate;}
		    set { __CreatedDate = value;  }
		}

		private System.Nullable<System.Guid> __CreatedBy;
        /// <summary>
        /// Primitive property 'CreatedBy' (type: System.Nullable<System.Guid>)
        /// </summary>
        [DataMember]
		public System.Nullable<System.Guid> CreatedBy
		{
		    get { return __CreatedBy;}
		    set { __CreatedBy = value;  }
		}

		private System.Nullable<bool> __VoteValue;
        /// <summary>
        /// Primitive property 'VoteValue' (type: System.Nullable<System.Boolean>)
        /// </summary>
        [DataMember]
		public System.Nullable<bool> VoteValue
		{
		    get { return __VoteValue;}
		    set { __VoteValue = value;  }
		}

		private System.String __Comments;
        /// <summary>
        /// Primitive property 'Comments' (type: System.String)
        /// </summary>
        [DataMember]
		public System.String Comments
		{
		    get { return __Comments;}
		    set { __Comments = value;  }
		}

		private System.Nullable<System.Guid> __GuidUser;
        /// <summary>
        /// Primitive property 'GuidUser' (type: System.Nullable<System.Guid>)
        /// </summary>
        [DataMember]
		public System.Nullable<System.Guid> GuidUser
		{
		    get { return __GuidUser;}
		    set { __GuidUser = value;  }
		}

		private System.Nullable<System.Guid> __GuidIssue;
        /// <summary>
        /// Primitive property 'GuidIssue' (type: System.Nullable<System.Guid>)
        /// </summary>
        [DataMember]
		public System.Nullable<System.Guid> GuidIssue
		{
		    get { return __GuidIssue;}
		    // Setting the id keeps the navigation consistent: null clears secIssue, and a
		    // different id swaps it for a stub secIssue carrying only that id.
		    set
		    { 
		        __GuidIssue = value;
                
                if (!value.HasValue)
                { 
                   __secIssue = null; 
                }
                else
                {
                    // When secIssue is not loaded it stays null, so setting an id never creates a
                    // stub; an equal id leaves the loaded object untouched.
                    if (__secIssue != null && __secIssue.GuidIssue != value.Value)
                    { 
                       __secIssue = new secIssue{ GuidIssue = value.Value } ; 
                    }
                }
            }
		}

		private System.Nullable<int> __Bytes;
        /// <summary>
        /// Primitive property 'Bytes' (type: System.Nullable<System.Int32>)
        /// </summary>
        [DataMember]
		public System.Nullable<int> Bytes
		{
		    get { return __Bytes;}
		    set { __Bytes = value;  }
		}

		private System.Nullable<System.DateTime> __UpdatedDate;
        /// <summary>
        /// Primitive property 'UpdatedDate' (type: System.Nullable<System.DateTime>)
        /// </summary>
        [DataMember]
		public System.Nullable<System.DateTime> UpdatedDate
		{
		    get { return __UpdatedDate;}
		    set { __UpdatedDate = value;  }
		}

	#endregion Primitive Properties
	#region Navigation Properties

		private secIssue __secIssue;
        /// <summary>
        /// Parent secIssue pointed by [secIssueVote].([GuidIssue])
        /// </summary>
        [DataMember]
        public virtual secIssue secIssue
        {
		    get { return __secIssue;}
		    // Writes the backing field __GuidIssue directly so the GuidIssue setter's stub logic
		    // does not run and replace the object just assigned.
		    set
		    {
		        __secIssue = value;
                
                if (value != null)
				{	
                    __GuidIssue = value.GuidIssue; 
				}
            }
		}
	#endregion Navigation Properties
	#region IEntityWithChangeTracker
	#pragma warning disable 109

		[ModelDataAnnotations.Schema.NotMapped]
		public SOLLAVO.Core.Common.Entities.TrackingState TrackingState { get; set; }

		[ModelDataAnnotations.Schema.NotMapped]
		public ICollection<string> ModifiedProperties { get; set; }
	#pragma warning restore 109
	#endregion IEntityWithChangeTracker
		
		/// <summary>
		/// Default EntityKey property, returns GuidIssueVote as its value. Must be marked as NotMapped because property name changes for actual key.
		/// </summary>
		[ModelDataAnnotations.Schema.NotMapped]
		public string Key
		{
			get
			{
				var keyString = new StringBuilder();
				
				// The key is the Guid's default "D" format, for example 32 hex digits in groups of
				// 8-4-4-4-12 with hyphens.
				keyString.Append( this.GuidIssueVote.ToString() );

				return keyString.ToString();
			}
			// Guid.Parse throws on null or an unreadable string, so the key must be a well-formed
			// Guid.
			set => GuidIssueVote = Guid.Parse(value);
		}

		/// <summary>
		/// Seconds elapsed since the Unix epoch (UTC) until UpdatedDate, or null when UpdatedDate is not set.
		/// </summary>
		[ModelDataAnnotations.Schema.NotMapped]
		public double? _UpdatedDateTS
		{
			get
			{
			    // A DateTime with Unspecified or Local kind is subtracted as if it were UTC, since
			    // subtraction ignores Kind. For example 1970-01-02 00:00 gives 86400.
			    return UpdatedDate == null ? (double?) null : (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			}
		}

		/// <summary>
		/// Seconds elapsed since the Unix epoch (UTC) until CreatedDate, or null when CreatedDate is not set.
		/// </summary>
		[ModelDataAnnotations.Schema.NotMapped]
		public double? _CreatedDateTS
		{
			get
			{
			    return CreatedDate == null ? (double?) null : (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			}
		}

		[ModelDataAnnotations.Schema.NotMapped]
		public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser
		{ get; set; }

		/// <summary>
		/// Default ToString to show one of its properties
		/// </summary>
		public override string ToString()
		{
			return this.Comments != null ? this.Comments.ToString() : String.Empty;
		}

		/// <summary>
		/// Sets the key and the default text when a key is given.
		/// </summary>
		public secIssueVote(System.Nullable<System.Guid> guidIssueVote, string comments) : this()
		{
		    // With a null id neither the key nor Comments is set, and as with the default
		    // constructor ModifiedProperties is created either way.
		    if (guidIssueVote != null)
		    {
		    GuidIssueVote = guidIssueVote.Value;
		    Comments = comments;
		    }
		}
        
		/// <summary>
		/// Default constructor. Use it only if you will set ALL related properties.
		/// </summary>
		public secIssueVote()
		 {
			// Only this constructor gives ModifiedProperties an empty list; the other chains to
			// it.
			this.ModifiedProperties = new List<string>();			
		}

		/// <summary>
		/// This entity basic info.
		/// </summary>
        public static readonly string EntityName = "secIssueVote";
        /// <summary>
        /// Plural name of this entity.
        /// </summary>
        public static readonly string EntitySetName = "secIssueVotes";


		/// <summary>
		/// Names of the properties of this entity.
		/// </summary>
		public struct PropertyNames {
		   	/// <summary>
		   	/// These names match the property names, so they can stand for them in dynamic queries
		   	/// and change tracking.
		   	/// </summary>
		   	public static readonly string GuidIssueVote = "GuidIssueVote";
		   	public static readonly string CreatedDate = "CreatedDate";
		   	public static readonly string CreatedBy = "CreatedBy";
		   	public static readonly string VoteValue = "VoteValue";
		   	public static readonly string Comments = "Comments";
		   	public static readonly string GuidUser = "GuidUser";
		   	public static readonly string GuidIssue = "GuidIssue";
		   	public static readonly string Bytes = "Bytes";
		   	public static readonly string UpdatedDate = "UpdatedDate";
		   	public static readonly string secIssue = "secIssue";
		}
	}
	#endregion Entity
}
