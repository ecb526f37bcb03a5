using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// There are no comments for secAppTemplate in the schema.
    /// </summary>
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [Table("secAppTemplate", Schema = "dbo")]
    [EntityInfo(PropertyKeyName = "GuidAppTemplate", PropertyDefaultText = "Title", CreatedDatePropertyName ="CreatedDate", UpdatedDatePropertyName ="UpdatedDate")]
    [Serializable()]
    public class secAppTemplate : ITrackable, IMyEntity
    {

        #region Primitive Properties

        /// <summary>
        /// Entity name used when the type is looked up by string, for example in dynamic queries.
        /// </summary>
        public static readonly string EntityName = "secAppTemplate";
        
        /// <summary>
        /// Plural set name that goes with EntityName.
        /// </summary>
        public static readonly string EntitySetName = "secAppTemplates";

        /// <summary>
        /// There are no comments for GuidAppTemplate in the schema.
        /// </summary>
        [DataMember]
        public System.Guid GuidAppTemplate
        {
            get { return _GuidAppTemplate; }
            set
            {
                _GuidAppTemplate = value;
            }
        }
        private System.Guid _GuidAppTemplate;
    
        /// <summary>
        /// There are no comments for Title in the schema.
        /// </summary>
        [DataMember]
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
            }
        }
        private string _Title;
    
        /// <summary>
        /// There are no comments for RelativeHttpPath in the schema.
        /// </summary>
        [DataMember]
        public string RelativeHttpPath
        {
            get { return _RelativeHttpPath; }
            set
            {
                _RelativeHttpPath = value;
            }
        }
        private string _RelativeHttpPath;
    
        /// <summary>
        /// There are no comments for GuidExclusiveModule in the schema.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidExclusiveModule
        {
            get { return _GuidExclusiveModule; }
            set
            {
                _GuidExclusiveModule = value;
            }
        }
        private Nullable<System.Guid> _GuidExclusiveModule;
    
        /// <summary>
        /// There are no comments for Description in the schema.
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                _Description = value;
            }
        }
        private string _Description;

        /// <summary>
        /// Количество байт в памяти для сущности (требуется, например, для кэширования в памяти с ограниченным количество байт)
        /// </summary>
        [DataMember]
        public Nullable<int> Bytes
        {
            get { return _Bytes; }
            set
            {
                _Bytes = value;
            }
        }
        private Nullable<int> _Bytes;

        /// <summary>
        /// There are no comments for CreatedDate in the schema.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> CreatedDate
        {
            get { return _CreatedDate; }
            set
            {
                _CreatedDate = value;
            }
        }
        private Nullable<System.DateTime> _CreatedDate;
    
        /// <summary>
        /// There are no comments for UpdatedDate in the schema.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> UpdatedDate
        {
            get { return _UpdatedDate; }
            set
            {
                _UpdatedDate = value;
            }
        }
        private Nullable<System.DateTime> _UpdatedDate;

        #endregion

        #region NotMapped Properties

        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Round-trips GuidAppTemplate as text. The getter gives the Guid's default "D" form. The
        /// setter throws on null or unparsable text because it uses Guid.Parse, so the key is never
        /// left half-set.
        /// </summary>
        [NotMapped]
        /// <summary>
        /// Метод Контроллера использует свойство 
        /// Это свойство требуется для синхронизации ключевых полей при обновлении в Telerik DataSource (или аналогах)
        /// </summary>
        public string Key
        {
            get
            {
                var _key_string = new System.Text.StringBuilder();
                _key_string.Append(this.GuidAppTemplate.ToString());

                return _key_string.ToString();

            }
            set
            {
                // This writes the real primary key, so assigning Key moves the entity to a
                // different identity.
                this.GuidAppTemplate = Guid.Parse(value);
            }

        }


        /// <summary>
        /// UpdatedDate Timestamp (в секундах от 01.01.1970)
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                if (UpdatedDate != null)
                {
                    // DateTime subtraction ignores Kind, so UpdatedDate is read as if it were UTC.
                    // Example: 1970-01-02 00:00 gives 86400. Ticks below a second stay as the
                    // fractional part of the double.
                    return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                else
                {
                    // A missing date gives null, not 0, so callers can tell "unset" apart from the
                    // epoch.
                    return null;
                }
            }
        }

        /// <summary>
        /// CreatedDate Timestamp (в секундах от 01.01.1970)
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                if (CreatedDate != null)
                {
                    // Same epoch arithmetic as _UpdatedDateTS. A date before 1970 gives a negative
                    // number.
                    return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region Navigation Properties

        /// <summary>
        /// String names for use where an expression cannot be written, such as dynamic LINQ or
        /// ModifiedProperties. They must match the property names exactly, or lookups by name will
        /// silently miss.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidAppTemplate = "GuidAppTemplate";
            public static readonly string Title = "Title";
            public static readonly string RelativeHttpPath = "RelativeHttpPath";
            public static readonly string GuidExclusiveModule = "GuidExclusiveModule";
            public static readonly string Description = "Description";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secModules = "secModules";
            public static readonly string secCompanyModules = "secCompanyModules";
        }

        /// <summary>
        /// There are no comments for secModules in the schema.
        /// </summary>
        public virtual ICollection<secModule> secModules
        {
            get;
            set;
        }
        /// <summary>
        /// There are no comments for secCompanyModules in the schema.
        /// </summary>
        public virtual ICollection<secCompanyModule> secCompanyModules
        {
            get;
            set;
        }
    

        #endregion

        #region Constructors

        /// <summary>
        /// Display text is Title, or an empty string when Title is null, so it never returns null.
        /// </summary>
        public override string ToString()
        {
            if (Title != null)
                return Title.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// Collections start empty, not null, so callers can add related records straight after
        /// construction.
        /// </summary>
        public secAppTemplate()
        {

            this.ModifiedProperties = new List<string>();
            this.secModules = new HashSet<secModule>();
            this.secCompanyModules = new HashSet<secCompanyModule>();
    
           
        }




        /// <summary>
        /// The id and the title are applied only when an id is given. A null id leaves both at
        /// their defaults.
        /// </summary>
        public secAppTemplate(Nullable<System.Guid> guidAppTemplate
                              , string title
                              ) : this()
        {
            if (guidAppTemplate.HasValue)
            {
                this.GuidAppTemplate = guidAppTemplate.Value;
                this.Title = title;
            }
    
        }



        #endregion

        #region ITrackable implementation

        /// <summary>
        /// Kept out of the database. It tells change tracking whether the entity is new, changed or
        /// deleted.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        /// <summary>
        /// Names of changed properties; these should come from PropertyNames.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion

    }
}
