/*
 * Maps a feature concept to the dbo.secFeatureConcepts table, holding its names, module link,
 * three prices, a byte count and audit dates. Most scalar properties simply read and write private
 * backing fields. GuidModule and secModule are the exception: each setter writes the other's
 * backing field, so the foreign key and the module object stay in agreement. Key exposes the Guid
 * identifier as text, and two read-only properties turn the audit dates into Unix seconds. The
 * parameterless constructor creates the child collections and the ModifiedProperties list, and the
 * two-argument constructor runs it first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using System.Text;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using SOLLAVO.Core.Common.GlobalObjects;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    
    [Serializable()]
    [Table("secFeatureConcepts", Schema = "dbo")]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = @"http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [EntityInfoAttribute(PropertyKeyName="GuidFeatureConcept", PropertyDefaultText = "Name", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [DynamicLinqType]
    public class secFeatureConcept : ITrackable, IMyEntity
    {
        #region Constants

        public static readonly string EntityName = "secFeatureConcept";
        public static readonly string EntitySetName = "secFeatureConcepts";
        /// <summary>
        /// Member names as strings, for code that refers to properties by name; the last six name
        /// the child collections, the module reference and DiscountForCompany.
        /// </summary>
        public struct PropertyNames
        {
            
            public static readonly string GuidFeatureConcept =  "GuidFeatureConcept";
			public static readonly string Name =  "Name";
			public static readonly string Name_ES =  "Name_ES";
			public static readonly string Name_EN =  "Name_EN";
			public static readonly string NameKey =  "NameKey";
			public static readonly string GuidModule =  "GuidModule";
			public static readonly string Price_USD =  "Price_USD";
			public static readonly string Price_MXN =  "Price_MXN";
			public static readonly string Price =  "Price";
			public static readonly string Bytes =  "Bytes";
			public static readonly string CreatedDate =  "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
           
			public static readonly string secMemLevelFeatures =  "secMemLevelFeatures";
			public static readonly string secFeaurePrices =  "secFeaurePrices";
			public static readonly string secModule =  "secModule";
			public static readonly string secCompAppFeatures =  "secCompAppFeatures";
			public static readonly string secInvoiceDetails =  "secInvoiceDetails";
			public static readonly string DiscountForCompany =  "DiscountForCompany";
        }
        #endregion


        
        #region Primitive Properties

        /// <summary>
        /// Not stored. The getter returns GuidFeatureConcept in the default hyphenated Guid format.
        /// The setter uses Guid.Parse, so null or malformed text throws and the identifier keeps
        /// its old value.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder sbKey = new StringBuilder();
                    sbKey.Append(GuidFeatureConcept.ToString());
                return sbKey.ToString();
            }
            set
            {
                
                    GuidFeatureConcept = System.Guid.Parse(value);
                
            }
        }

        private secModule __secModule;
        private System.Guid __GuidFeatureConcept;
        private string __Name;
        private string __Name_ES;
        private string __Name_EN;
        private string __NameKey;
        private Nullable<System.Guid> __GuidModule;
        private Nullable<decimal> __Price_USD;
        private Nullable<decimal> __Price_MXN;
        private Nullable<decimal> __Price;
        private Nullable<int> __Bytes;
        private Nullable<System.DateTime> __CreatedDate;
        private Nullable<System.DateTime> __UpdatedDate;

        /// <summary>
        /// Seconds since the Unix epoch, fractional, or null when UpdatedDate is null. A value one
        /// day after the epoch gives 86400. The subtraction ignores DateTimeKind, so a local or
        /// unspecified date is counted as if it were UTC.
        /// </summary>
        [NotMapped]
        public Nullable<double> _UpdatedDateTS
        {
            get
            {
                Nullable<double> timestamp = null;
                if (UpdatedDate.HasValue)
                {
                    timestamp = (UpdatedDate - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Value.TotalSeconds;
                }
                return timestamp;
            }
        }

        /// <summary>
        /// Same conversion as _UpdatedDateTS, applied to CreatedDate; null when CreatedDate is
        /// null.
        /// </summary>
        [NotMapped]
        public Nullable<double> _CreatedDateTS
        {
            get
            {
                Nullable<double> timestamp = null;
                if (CreatedDate.HasValue)
                {
                    timestamp = (CreatedDate - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Value.TotalSeconds;
                }
                return timestamp;
            }
        }
    
    
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }
    
            #endregion


        
        #region Tracking Properties
    
        [NotMapped]
        public TrackingState TrackingState { get; set; }
    
        
        /// <summary>
        /// The constructor sets this to an empty list. None of the property setters in this class
        /// add names to it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
    
        #endregion


        #region Navigation Properties

        public secFeatureConcept(Nullable<System.Guid> guidFeatureConcept, string name) : this()
        {
            // With a null id, nothing is assigned, including the name. This one chains to the
            // parameterless constructor, so ModifiedProperties and the collections start empty.
            if(guidFeatureConcept != null){
                GuidFeatureConcept = guidFeatureConcept.Value;
                Name = name;
            }
        }

        /// <summary>
        /// Returns Name, or an empty string when Name is null, so the result is never null.
        /// </summary>
        public override string ToString()
        {
            if (Name != null)
                return Name.ToString();
            
            return string.Empty;
        }
        
        /// <summary>
        /// The four child collections start as empty HashSets, so callers can add children without
        /// checking for null.
        /// </summary>
        public secFeatureConcept()
        {
			ModifiedProperties = new List<string>();
		
    			secMemLevelFeatures = new HashSet<secMemLevelFeature>();
    			secFeaurePrices = new HashSet<secFeaurePrice>();
    			secCompAppFeatures = new HashSet<secCompAppFeature>();
    			secInvoiceDetails = new HashSet<secInvoiceDetail>();
        }
    
    		/// <summary>
    		/// These collections carry no DataMember attribute, so a DataContractSerializer leaves
    		/// them out; only the members marked DataMember are written.
    		/// </summary>
    		public virtual ICollection<secMemLevelFeature> secMemLevelFeatures {get; set;}
    		public virtual ICollection<secFeaurePrice> secFeaurePrices {get; set;}
    		public virtual ICollection<secCompAppFeature> secCompAppFeatures {get; set;}
    		public virtual ICollection<secInvoiceDetail> secInvoiceDetails {get; set;}
		[DataMember]
		public virtual secModule secModule
		{
			get { return __secModule; }
			set 
			{ 
				__secModule = value;
				// Setting the module copies its key into the backing field and not into the
				// property. This avoids running the GuidModule setter, which would otherwise
				// replace the module that was just set.
				if(value != null)
				{
					__GuidModule = value.GuidModule;
				}
			}
		}

        /// <summary>
        /// This is the key property that EntityInfoAttribute names. Key reads and writes it as
        /// text.
        /// </summary>
        [DataMember]
		public System.Guid GuidFeatureConcept
		{
			get { return  __GuidFeatureConcept; }
			set 
			{ 
				__GuidFeatureConcept = value;
                
            }
		}
		[DataMember]
		public string Name
		{
			get { return  __Name; }
			set 
			{ 
				__Name = value;
                
            }
		}
		[DataMember]
		public string Name_ES
		{
			get { return  __Name_ES; }
			set 
			{ 
				__Name_ES = value;
                
            }
		}
		[DataMember]
		public string Name_EN
		{
			get { return  __Name_EN; }
			set 
			{ 
				__Name_EN = value;
                
            }
		}
		[DataMember]
		public string NameKey
		{
			get { return  __NameKey; }
			set 
			{ 
				__NameKey = value;
                
            }
		}
		[DataMember]
		public Nullable<System.Guid> GuidModule
		{
			get { return  __GuidModule; }
			set 
			{ 
				__GuidModule = value;
				
				// A null key clears the module reference, so a stale module object cannot outlive
				// its foreign key.
				if(!value.HasValue)
				{
					__secModule = null;
				}
				else 
				{
				    // A loaded module with a different key is replaced by a new secModule that
				    // carries only the new key and default values everywhere else. For example,
				    // with module A loaded, setting GuidModule to B leaves a bare module B. If no
				    // module is loaded, none is created; if the key is unchanged, the loaded
				    // module is kept.
				    if(__secModule != null &&  __secModule.GuidModule != value.Value)
				    {
				        __secModule = new secModule{GuidModule = value.Value};
                    }
				}
			}
		}
		[DataMember]
		public Nullable<decimal> Price_USD
		{
			get { return  __Price_USD; }
			set 
			{ 
				__Price_USD = value;
                
            }
		}
		[DataMember]
		public Nullable<decimal> Price_MXN
		{
			get { return  __Price_MXN; }
			set 
			{ 
				__Price_MXN = value;
                
            }
		}
		[DataMember]
		public Nullable<decimal> Price
		{
			get { return  __Price; }
			set 
			{ 
				__Price = value;
                
            }
		}
		[DataMember]
		public Nullable<int> Bytes
		{
			get { return  __Bytes; }
			set 
			{ 
				__Bytes = value;
                
            }
		}
		[DataMember]
		public Nullable<System.DateTime> CreatedDate
		{
			get { return  __CreatedDate; }
			set 
			{ 
				__CreatedDate = value;
                
            }
		}
		[DataMember]
		public Nullable<System.DateTime> UpdatedDate
		{
			get { return  __UpdatedDate; }
			set 
			{ 
				__UpdatedDate = value;
                
            }
		}

        /// <summary>
        /// Not mapped to a column and not marked DataMember, so it is neither saved to the table
        /// nor written by a DataContractSerializer.
        /// </summary>
        [NotMapped]
        public Nullable<decimal> DiscountForCompany { get; set; }

        #endregion

    }
}
