/*
 * Holds one value of a reusable catalog, with nullable string, integer, boolean and decimal
 * fields, an order number and a title. Its GuidReusableCatalog id and secReusableCatalog reference
 * form a pair kept in step, each setter writing the other's backing field. Sixteen collections
 * point to related records, one of them to catalogs. The parameterless constructor gives each
 * collection an empty HashSet, and the id-and-title constructor builds on it.
 */
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using Newtonsoft.Json;
using System.Runtime.Serialization;
namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// The entity info names GuidReusableCatalogValue as key and Title as default text, matching
    /// Key and ToString. The table, dbo.secReusableCatalogValues, has a plural name, unlike the
    /// class.
    /// </summary>
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [EntityInfoAttribute(PropertyKeyName = "GuidReusableCatalogValue", PropertyDefaultText = "Title")]
    [Table("secReusableCatalogValues", Schema="dbo")]
    [DynamicLinqType]
    [Serializable]
    public class secReusableCatalogValue : ITrackable, IMyEntity
    {
        public static readonly string EntityName = "secReusableCatalogValue";
        public static readonly string EntitySetName = "secReusableCatalogValues";
    
        /// <summary>
        /// The id and Title are set only when guidReusableCatalogValue has a value. This
        /// constructor also creates the collections through the parameterless one.
        /// </summary>
        public secReusableCatalogValue(Guid? guidReusableCatalogValue, string title) : this()
        {
            if ((guidReusableCatalogValue.HasValue))
            {
                this.GuidReusableCatalogValue = guidReusableCatalogValue.Value;
                this.Title = title;
            }
        }
    
        /// <summary>
        /// Text form of GuidReusableCatalogValue. The setter uses Guid.Parse, so null or non-Guid
        /// text throws and the id stays as it was.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                var builder = new System.Text.StringBuilder();
                builder.Append(this.GuidReusableCatalogValue.ToString());
                return  builder.ToString();
            }
            set
            {
                this.GuidReusableCatalogValue = System.Guid.Parse(value);
            }
        }
        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
        
        /// <summary>
        /// Returns Title, or the empty string when Title is null.
        /// </summary>
        public override string ToString()
          {
              if (this.Title != null)
                  return this.Title.ToString();
              else
                  return string.Empty;
          }
    
        /// <summary>
        /// String names of the eight columns and seventeen navigation properties.
        /// secReusableCatalog and secReusableCatalogs differ only by the trailing s: one is the
        /// single reference, the other a collection.
        /// </summary>
        public struct PropertyNames
        {
        	public static readonly string GuidReusableCatalogValue = "GuidReusableCatalogValue";
        	public static readonly string GuidReusableCatalog = "GuidReusableCatalog";
        	public static readonly string ValueString = "ValueString";
        	public static readonly string ValueInt = "ValueInt";
        	public static readonly string ValueBoolean = "ValueBoolean";
        	public static readonly string ValueDecimal = "ValueDecimal";
        	public static readonly string OrderOption = "OrderOption";
        	public static readonly string Title = "Title";
        	public static readonly string secReusableCatalogs = "secReusableCatalogs";
        	public static readonly string secReusableCatalog = "secReusableCatalog";
        	public static readonly string secCoupons = "secCoupons";
        	public static readonly string secEventNotifyTos = "secEventNotifyTos";
        	public static readonly string secIssues = "secIssues";
        	public static readonly string secIssues1 = "secIssues1";
        	public static readonly string secIssues2 = "secIssues2";
        	public static readonly string secIssueRelations = "secIssueRelations";
        	public static readonly string secWFActivities = "secWFActivities";
        	public static readonly string secCompModConfigs = "secCompModConfigs";
        	public static readonly string secIssues3 = "secIssues3";
        	public static readonly string secBusinessObjects2 = "secBusinessObjects2";
        	public static readonly string secBusinessObjects = "secBusinessObjects";
        	public static readonly string secContents = "secContents";
        	public static readonly string secContents1 = "secContents1";
        	public static readonly string secContents2 = "secContents2";
        	public static readonly string secContents3 = "secContents3";
        }
        #region Navigation Properties
        /// <summary>
        /// These collections have no DataMember, so DataContractSerializer leaves them out; among
        /// the links, only secReusableCatalog is part of the contract. Numbered names such as
        /// secIssues through secIssues3 are separate properties of the same type, each with its own
        /// set.
        /// </summary>
        public virtual ICollection<secReusableCatalog> secReusableCatalogs { get; set; }
        public virtual ICollection<secCoupon> secCoupons { get; set; }
        public virtual ICollection<secEventNotifyTo> secEventNotifyTos { get; set; }
        public virtual ICollection<secIssue> secIssues { get; set; }
        public virtual ICollection<secIssue> secIssues1 { get; set; }
        public virtual ICollection<secIssue> secIssues2 { get; set; }
        public virtual ICollection<secIssueRelation> secIssueRelations { get; set; }
        public virtual ICollection<secWFActivity> secWFActivities { get; set; }
        public virtual ICollection<secCompModConfig> secCompModConfigs { get; set; }
        public virtual ICollection<secIssue> secIssues3 { get; set; }
        public virtual ICollection<secBusinessObject> secBusinessObjects2 { get; set; }
        public virtual ICollection<secBusinessObject> secBusinessObjects { get; set; }
        public virtual ICollection<secContent> secContents { get; set; }
        public virtual ICollection<secContent> secContents1 { get; set; }
        public virtual ICollection<secContent> secContents2 { get; set; }
        public virtual ICollection<secContent> secContents3 { get; set; }
        /// <summary>
        /// The owning catalog. Setting it copies its GuidReusableCatalog into this value's foreign
        /// key, and null keeps the key.
        /// </summary>
        [DataMember]
        public virtual secReusableCatalog secReusableCatalog
        {
            get
            {
                return this.__secReusableCatalog;
            }
            set
            {
                this.__secReusableCatalog = value;
                if (value != null)
                {
                    this.__GuidReusableCatalog = value.GuidReusableCatalog;
                }
                }
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// Primary key, also read and written as text through Key. It is non-nullable, unlike
        /// GuidReusableCatalog.
        /// </summary>
        [DataMember]
        public System.Guid GuidReusableCatalogValue
        {
            get
            {
                return this.__GuidReusableCatalogValue;
            }
            set
            {
                this.__GuidReusableCatalogValue = value;
            }
        }
        /// <summary>
        /// Setting the catalog id reconciles secReusableCatalog. Null clears the reference, an id
        /// equal to the loaded catalog's keeps it, and a different id swaps in a new
        /// secReusableCatalog carrying only that id. That stub is built by the catalog's
        /// parameterless constructor, so its collections and ModifiedProperties start empty. With
        /// no catalog loaded, nothing is created.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidReusableCatalog
        {
            get
            {
                return this.__GuidReusableCatalog;
            }
            set
            {
                this.__GuidReusableCatalog = value;
                if (!value.HasValue)
                    this.__secReusableCatalog = null;
                else if (this.__secReusableCatalog != null && this.__secReusableCatalog.GuidReusableCatalog != value.Value) 
                    this.__secReusableCatalog = new secReusableCatalog{ GuidReusableCatalog = value.Value};
            }
        }
        /// <summary>
        /// The four Value properties are independent nullable fields. Nothing in this class ties
        /// them to one another or to the catalog's DataType.
        /// </summary>
        [DataMember]
        public string ValueString
        {
            get
            {
                return this.__ValueString;
            }
            set
            {
                this.__ValueString = value;
            }
        }
        [DataMember]
        public Nullable<int> ValueInt
        {
            get
            {
                return this.__ValueInt;
            }
            set
            {
                this.__ValueInt = value;
            }
        }
        [DataMember]
        public Nullable<bool> ValueBoolean
        {
            get
            {
                return this.__ValueBoolean;
            }
            set
            {
                this.__ValueBoolean = value;
            }
        }
        [DataMember]
        public Nullable<decimal> ValueDecimal
        {
            get
            {
                return this.__ValueDecimal;
            }
            set
            {
                this.__ValueDecimal = value;
            }
        }
        [DataMember]
        public Nullable<int> OrderOption
        {
            get
            {
                return this.__OrderOption;
            }
            set
            {
                this.__OrderOption = value;
            }
        }
        [DataMember]
        public string Title
        {
            get
            {
                return this.__Title;
            }
            set
            {
                this.__Title = value;
            }
        }
        #endregion
    	
        /// <summary>
        /// TrackingState and ModifiedProperties are neither mapped nor data members. The
        /// constructor creates ModifiedProperties, and no setter here adds to it.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
        
        #region Private data members
        /// <summary>
        /// Backing fields. __secReusableCatalog and __GuidReusableCatalog are written by both sides
        /// of the link.
        /// </summary>
        private secReusableCatalog __secReusableCatalog;
        private System.Guid __GuidReusableCatalogValue;
        private Nullable<System.Guid> __GuidReusableCatalog;
        private string __ValueString;
        private Nullable<int> __ValueInt;
        private Nullable<bool> __ValueBoolean;
        private Nullable<decimal> __ValueDecimal;
        private Nullable<int> __OrderOption;
        private string __Title;
        #endregion
        #region ChangeTracking
        /// <summary>
        /// Gives every collection an empty HashSet, so callers can add without a null check.
        /// secReusableCatalog does not override Equals, so secReusableCatalogs compares by
        /// reference: the same instance added twice is kept once, while two instances with the same
        /// id are both kept. TrackingState and the scalar fields keep their defaults.
        /// </summary>
        public secReusableCatalogValue()
        {
            this.ModifiedProperties = new List<string>();
            this.secReusableCatalogs = new HashSet<secReusableCatalog>();
            this.secCoupons = new HashSet<secCoupon>();
            this.secEventNotifyTos = new HashSet<secEventNotifyTo>();
            this.secIssues = new HashSet<secIssue>();
            this.secIssues1 = new HashSet<secIssue>();
            this.secIssues2 = new HashSet<secIssue>();
            this.secIssueRelations = new HashSet<secIssueRelation>();
            this.secWFActivities = new HashSet<secWFActivity>();
            this.secCompModConfigs = new HashSet<secCompModConfig>();
            this.secIssues3 = new HashSet<secIssue>();
            this.secBusinessObjects2 = new HashSet<secBusinessObject>();
            this.secBusinessObjects = new HashSet<secBusinessObject>();
            this.secContents = new HashSet<secContent>();
            this.secContents1 = new HashSet<secContent>();
            this.secContents2 = new HashSet<secContent>();
            this.secContents3 = new HashSet<secContent>();
        }
        
    
        #endregion
    }
}
