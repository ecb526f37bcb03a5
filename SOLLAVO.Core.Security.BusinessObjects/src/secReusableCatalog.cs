/*
 * Holds a reusable catalog: an id, a name key, a title and an optional DataType id that points at
 * one secReusableCatalogValue. DataType and the secReusableCatalogValue reference are kept in step
 * like the other foreign key pairs, each setter writing the other's backing field. The
 * parameterless constructor gives ModifiedProperties and the three related collections empty
 * instances, and the id-and-name constructor builds on it.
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
    /// The entity info names GuidReusableCatalog as key and NameKey as default text, matching Key
    /// and ToString. The table is dbo.secReusableCatalog.
    /// </summary>
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [EntityInfoAttribute(PropertyKeyName = "GuidReusableCatalog", PropertyDefaultText = "NameKey")]
    [Table("secReusableCatalog", Schema="dbo")]
    [DynamicLinqType]
    [Serializable]
    public class secReusableCatalog : ITrackable, IMyEntity
    {
        public static readonly string EntityName = "secReusableCatalog";
        public static readonly string EntitySetName = "secReusableCatalogs";
    
        /// <summary>
        /// The id and NameKey are set only when guidReusableCatalog has a value. This constructor
        /// also creates ModifiedProperties and the collections through the parameterless one.
        /// </summary>
        public secReusableCatalog(Guid? guidReusableCatalog, string nameKey) : this()
        {
            if ((guidReusableCatalog.HasValue))
            {
                this.GuidReusableCatalog = guidReusableCatalog.Value;
                this.NameKey = nameKey;
            }
        }
    
        /// <summary>
        /// Text form of GuidReusableCatalog. Guid.Parse in the setter throws on null or on text
        /// that is not a Guid, leaving the id unchanged.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                var builder = new System.Text.StringBuilder();
                builder.Append(this.GuidReusableCatalog.ToString());
                return  builder.ToString();
            }
            set
            {
                this.GuidReusableCatalog = System.Guid.Parse(value);
            }
        }
        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
        
        /// <summary>
        /// Returns NameKey, or the empty string when NameKey is null.
        /// </summary>
        public override string ToString()
          {
              if (this.NameKey != null)
                  return this.NameKey.ToString();
              else
                  return string.Empty;
          }
    
        /// <summary>
        /// Names of the four columns and four navigation properties as strings.
        /// secReusableCatalogValue and secReusableCatalogValues differ only by the trailing s: one
        /// is the reference, the other the collection.
        /// </summary>
        public struct PropertyNames
        {
        	public static readonly string GuidReusableCatalog = "GuidReusableCatalog";
        	public static readonly string NameKey = "NameKey";
        	public static readonly string DataType = "DataType";
        	public static readonly string Title = "Title";
        	public static readonly string secCompanyConfigurations = "secCompanyConfigurations";
        	public static readonly string secReusableCatalogValue = "secReusableCatalogValue";
        	public static readonly string secReusableCatalogValues = "secReusableCatalogValues";
        	public static readonly string secUserConfigurations = "secUserConfigurations";
        }
        #region Navigation Properties
        /// <summary>
        /// These collections carry no DataMember, so DataContractSerializer leaves them out. The
        /// constructor starts each as an empty HashSet.
        /// </summary>
        public virtual ICollection<secCompanyConfiguration> secCompanyConfigurations { get; set; }
        public virtual ICollection<secReusableCatalogValue> secReusableCatalogValues { get; set; }
        public virtual ICollection<secUserConfiguration> secUserConfigurations { get; set; }
        /// <summary>
        /// The value that DataType points to. Setting it copies its id into DataType, and null
        /// keeps DataType.
        /// </summary>
        [DataMember]
        public virtual secReusableCatalogValue secReusableCatalogValue
        {
            get
            {
                return this.__secReusableCatalogValue;
            }
            set
            {
                this.__secReusableCatalogValue = value;
                if (value != null)
                {
                    this.__DataType = value.GuidReusableCatalogValue;
                }
                }
        }
        #endregion
        #region Primitive Properties
        [DataMember]
        public System.Guid GuidReusableCatalog
        {
            get
            {
                return this.__GuidReusableCatalog;
            }
            set
            {
                this.__GuidReusableCatalog = value;
            }
        }
        [DataMember]
        public string NameKey
        {
            get
            {
                return this.__NameKey;
            }
            set
            {
                this.__NameKey = value;
            }
        }
        /// <summary>
        /// Setting DataType reconciles secReusableCatalogValue. Null clears it, a matching id keeps
        /// it, and a different id replaces the loaded value with a new secReusableCatalogValue
        /// holding only that GuidReusableCatalogValue. With no value loaded, the reference stays
        /// null.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> DataType
        {
            get
            {
                return this.__DataType;
            }
            set
            {
                this.__DataType = value;
                if (!value.HasValue)
                    this.__secReusableCatalogValue = null;
                else if (this.__secReusableCatalogValue != null && this.__secReusableCatalogValue.GuidReusableCatalogValue != value.Value) 
                    this.__secReusableCatalogValue = new secReusableCatalogValue{ GuidReusableCatalogValue = value.Value};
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
        /// Neither mapped nor a data member, and nothing in this class sets it.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
        
        #region Private data members
        private secReusableCatalogValue __secReusableCatalogValue;
        private System.Guid __GuidReusableCatalog;
        private string __NameKey;
        private Nullable<System.Guid> __DataType;
        private string __Title;
        #endregion
        #region ChangeTracking
        /// <summary>
        /// Also runs first in the two-argument constructor. secReusableCatalogValue does not
        /// override Equals, so secReusableCatalogValues compares by reference: adding the same
        /// instance twice keeps one, while two instances with the same id are both kept.
        /// </summary>
        public secReusableCatalog()
        {
            this.ModifiedProperties = new List<string>();
            this.secCompanyConfigurations = new HashSet<secCompanyConfiguration>();
            this.secReusableCatalogValues = new HashSet<secReusableCatalogValue>();
            this.secUserConfigurations = new HashSet<secUserConfiguration>();
        }
        
    
        #endregion
    }
}
