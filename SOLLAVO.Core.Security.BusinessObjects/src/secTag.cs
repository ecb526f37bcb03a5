using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using System.Linq.Dynamic.Core.CustomTypeProviders;


namespace SOLLAVO.Core.Security.BusinessObjects 
{   
    ///<summary>
    /// There are no comments for secTag in the schema.
    ///</summary>
    [System.Serializable]
    [EntityInfoAttribute(PropertyKeyName = "GuidTag",
	                PropertyDefaultText = "Title",
	                RequiredProperties = "Title",
                    CreatedDatePropertyName = "CreatedDate",
                    UpdatedDatePropertyName = "UpdatedDate"
	            )]
    [Table("secTags", Schema="dbo")]
    [DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secTag: ITrackable, IMyEntity
    {
		public static readonly string EntityName = "secTag";
		public static readonly string EntitySetName = "secTags";

		#region Primitive Properties
		
        /// <summary>
        /// There are no comments for GuidTag in the schema.
        ///</summary>
		[DataMember]
		public System.Guid GuidTag
		{
			get { return __GuidTag; }
			set
			{
				__GuidTag = value;
			}
		}
		private System.Guid __GuidTag;

	
        /// <summary>
        /// There are no comments for Title in the schema.
        ///</summary>
		[DataMember]
		public System.String Title
		{
			get { return __Title; }
			set
			{
				__Title = value;
			}
		}
		private System.String __Title;

	
        /// <summary>
        /// There are no comments for Title_EN in the schema.
        ///</summary>
		[DataMember]
		public System.String Title_EN
		{
			get { return __Title_EN; }
			set
			{
				__Title_EN = value;
			}
		}
		private System.String __Title_EN;

	
        /// <summary>
        /// There are no comments for Title_ES in the schema.
        ///</summary>
		[DataMember]
		public System.String Title_ES
		{
			get { return __Title_ES; }
			set
			{
				__Title_ES = value;
			}
		}
		private System.String __Title_ES;

	
        /// <summary>
        /// There are no comments for TagKey in the schema.
        ///</summary>
		[DataMember]
		public System.String TagKey
		{
			get { return __TagKey; }
			set
			{
				__TagKey = value;
			}
		}
		private System.String __TagKey;

	
        /// <summary>
        /// There are no comments for Bytes in the schema.
        ///</summary>
		[DataMember]
		public System.Int32? Bytes
		{
			get { return __Bytes; }
			set
			{
				__Bytes = value;
			}
		}
		private System.Int32? __Bytes;

	
        /// <summary>
        /// There are no comments for CreatedDate in the schema.
        ///</summary>
		[DataMember]
		public System.DateTime? CreatedDate
		{
			get { return __CreatedDate; }
			set
			{
				__CreatedDate = value;
			}
		}
		private System.DateTime? __CreatedDate;

	
        /// <summary>
        /// There are no comments for UpdatedDate in the schema.
        ///</summary>
		[DataMember]
		public System.DateTime? UpdatedDate
		{
			get { return __UpdatedDate; }
			set
			{
				__UpdatedDate = value;
			}
		}
		private System.DateTime? __UpdatedDate;

		#endregion

		#region Includable Properties		
		#endregion

		#region Custom Constructors		
	
        /// <summary>
        /// Constructs a secTag object using the required properties.
        /// </summary>
        public secTag(System.Guid? guidTag, System.String title) : this()
        {
		    // With a null guidTag the title is dropped and GuidTag stays Guid.Empty. This
		    // constructor calls the parameterless one, so ModifiedProperties and
		    // secContentTags start empty.
		    if(guidTag.HasValue)
            {
		        this.GuidTag = guidTag.Value;
		        this.Title = title;
            }
		}
		#endregion

		#region Additional Properties		
		#endregion

		#region KeyProperty
		[NotMapped]
        public string Key
        {
            get
            {
                var result = new StringBuilder();
                // The key text is GuidTag in the default Guid format. The setter below must accept
                // the same text back.
                result.Append(this.GuidTag.ToString());
                return result.ToString();
            }
            set
            {
				// Guid.Parse throws on null or malformed text and leaves GuidTag unchanged.
				this.GuidTag = Guid.Parse(value);
            }
        }
		[NotMapped]
		public System.Double? _UpdatedDateTS
		{
			get 
			{
				// The result is in epoch seconds, counted as if the stored time were UTC whatever
				// its Kind. For example, 1970-01-01 00:01 gives 60.
				if(this.UpdatedDate.HasValue)
					return (this.UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				else
					return null;
			}
        }
		[NotMapped]
		public System.Double? _CreatedDateTS
		{
			get 
			{
				if(this.CreatedDate.HasValue)
					return (this.CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				else
					return null;
			}
        }
		#endregion
		#region User Properties
		[NotMapped]
		public UserInfo CreatedByUser { get; set; }
		#endregion
		public override string ToString()
		{
			// This falls back to an empty string when Title is null.
			if(Title != null)
				return Title.ToString();
			return string.Empty;
		}

		public secTag()
        {
			// The tracking list and secContentTags start empty. Instances built with the other
			// constructor get them too.
			this.ModifiedProperties = new List<string>();
			this.secContentTags = new HashSet<secContentTag>();
        }
    
        public virtual ICollection<secContentTag> secContentTags { get; set; }

		#region ITrackable

        [NotMapped]
        public TrackingState TrackingState { get; set; }
    
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

		#endregion ITrackable

        #region Struct PropertyNames
        /// <summary>
        /// Each string must equal its property name, because the names are matched as text.
        /// </summary>
        public struct PropertyNames
        {
		    public static readonly string GuidTag = "GuidTag";
		    public static readonly string Title = "Title";
		    public static readonly string Title_EN = "Title_EN";
		    public static readonly string Title_ES = "Title_ES";
		    public static readonly string TagKey = "TagKey";
		    public static readonly string Bytes = "Bytes";
		    public static readonly string CreatedDate = "CreatedDate";
		    public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secContentTags = "secContentTags";
        }
        #endregion

    }
}
