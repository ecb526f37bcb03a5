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
    /// There are no comments for secGeoZipCode in the schema.
    ///</summary>
    [System.Serializable]
    [EntityInfoAttribute(PropertyKeyName = "GuidZipCode",
	                PropertyDefaultText = "AdminCode1"
	            )]
    [Table("secGeoZipCode", Schema="dbo")]
    [DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secGeoZipCode: ITrackable, IMyEntity
    {
		/// <summary>
		/// The table attribute reads secGeoZipCode, but the entity set name is the plural
		/// secGeoZipCodes. The two are separate values.
		/// </summary>
		public static readonly string EntityName = "secGeoZipCode";
		public static readonly string EntitySetName = "secGeoZipCodes";

		#region Primitive Properties
		
        /// <summary>
        /// There are no comments for GuidZipCode in the schema.
        ///</summary>
		[DataMember]
		public System.Guid GuidZipCode
		{
			get { return __GuidZipCode; }
			set
			{
				__GuidZipCode = value;
			}
		}
		private System.Guid __GuidZipCode;

	
        /// <summary>
        /// There are no comments for AdminCode1 in the schema.
        ///</summary>
		[DataMember]
		public System.String AdminCode1
		{
			get { return __AdminCode1; }
			set
			{
				__AdminCode1 = value;
			}
		}
		private System.String __AdminCode1;

	
        /// <summary>
        /// There are no comments for AdminCode2 in the schema.
        ///</summary>
		[DataMember]
		public System.String AdminCode2
		{
			get { return __AdminCode2; }
			set
			{
				__AdminCode2 = value;
			}
		}
		private System.String __AdminCode2;

	
        /// <summary>
        /// There are no comments for AdminCode3 in the schema.
        ///</summary>
		[DataMember]
		public System.String AdminCode3
		{
			get { return __AdminCode3; }
			set
			{
				__AdminCode3 = value;
			}
		}
		private System.String __AdminCode3;

	
        /// <summary>
        /// There are no comments for AdminName1 in the schema.
        ///</summary>
		[DataMember]
		public System.String AdminName1
		{
			get { return __AdminName1; }
			set
			{
				__AdminName1 = value;
			}
		}
		private System.String __AdminName1;

	
        /// <summary>
        /// There are no comments for AdminName2 in the schema.
        ///</summary>
		[DataMember]
		public System.String AdminName2
		{
			get { return __AdminName2; }
			set
			{
				__AdminName2 = value;
			}
		}
		private System.String __AdminName2;

	
        /// <summary>
        /// There are no comments for AdminName3 in the schema.
        ///</summary>
		[DataMember]
		public System.String AdminName3
		{
			get { return __AdminName3; }
			set
			{
				__AdminName3 = value;
			}
		}
		private System.String __AdminName3;

	
        /// <summary>
        /// There are no comments for Lng in the schema.
        ///</summary>
		[DataMember]
		public System.Double? Lng
		{
			get { return __Lng; }
			set
			{
				__Lng = value;
			}
		}
		private System.Double? __Lng;

	
        /// <summary>
        /// There are no comments for Lat in the schema.
        ///</summary>
		[DataMember]
		public System.Double? Lat
		{
			get { return __Lat; }
			set
			{
				__Lat = value;
			}
		}
		private System.Double? __Lat;

	
        /// <summary>
        /// There are no comments for CountryCode in the schema.
        ///</summary>
		[DataMember]
		public System.String CountryCode
		{
			get { return __CountryCode; }
			set
			{
				__CountryCode = value;
			}
		}
		private System.String __CountryCode;

	
        /// <summary>
        /// There are no comments for PostalCode in the schema.
        ///</summary>
		[DataMember]
		public System.String PostalCode
		{
			get { return __PostalCode; }
			set
			{
				__PostalCode = value;
			}
		}
		private System.String __PostalCode;

	
        /// <summary>
        /// There are no comments for PlaceName in the schema.
        ///</summary>
		[DataMember]
		public System.String PlaceName
		{
			get { return __PlaceName; }
			set
			{
				__PlaceName = value;
			}
		}
		private System.String __PlaceName;

		#endregion

		#region Includable Properties		
		#endregion

		#region Custom Constructors		
	
        /// <summary>
        /// Constructs a secGeoZipCode object using the required properties.
        /// </summary>
        public secGeoZipCode(System.Guid? guidZipCode, System.String adminCode1) : this()
        {
		    // With a null guidZipCode the adminCode1 value is also dropped, and GuidZipCode stays
		    // Guid.Empty. ModifiedProperties is created because this constructor chains to
		    // the parameterless one.
		    if(guidZipCode.HasValue)
            {
		        this.GuidZipCode = guidZipCode.Value;
		        this.AdminCode1 = adminCode1;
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
                // The key text is GuidZipCode in the default Guid format, and it must round-trip
                // through Guid.Parse in the setter.
                result.Append(this.GuidZipCode.ToString());
                return result.ToString();
            }
            set
            {
				// Guid.Parse throws on null or malformed text and leaves GuidZipCode unchanged.
				this.GuidZipCode = Guid.Parse(value);
            }
        }
		#endregion
		#region User Properties
		/// <summary>
		/// This is not mapped and is never filled here. It is kept only to match the shape of the
		/// other entities.
		/// </summary>
		[NotMapped]
		public UserInfo CreatedByUser { get; set; }
		#endregion
		public override string ToString()
		{
			// AdminCode1 is the display text. When it is null this returns an empty string, not
			// PostalCode or PlaceName.
			if(AdminCode1 != null)
				return AdminCode1.ToString();
			return string.Empty;
		}

		public secGeoZipCode()
        {
			// This entity has no navigation collections, so only the tracking list needs to be set
			// up.
			this.ModifiedProperties = new List<string>();
        }
    

		#region ITrackable

        [NotMapped]
        public TrackingState TrackingState { get; set; }
    
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

		#endregion ITrackable

        #region Struct PropertyNames
        /// <summary>
        /// Each string must equal its property name exactly. This entity has no date or collection
        /// entries.
        /// </summary>
        public struct PropertyNames
        {
		    public static readonly string GuidZipCode = "GuidZipCode";
		    public static readonly string AdminCode1 = "AdminCode1";
		    public static readonly string AdminCode2 = "AdminCode2";
		    public static readonly string AdminCode3 = "AdminCode3";
		    public static readonly string AdminName1 = "AdminName1";
		    public static readonly string AdminName2 = "AdminName2";
		    public static readonly string AdminName3 = "AdminName3";
		    public static readonly string Lng = "Lng";
		    public static readonly string Lat = "Lat";
		    public static readonly string CountryCode = "CountryCode";
		    public static readonly string PostalCode = "PostalCode";
		    public static readonly string PlaceName = "PlaceName";
        }
        #endregion

    }
}
