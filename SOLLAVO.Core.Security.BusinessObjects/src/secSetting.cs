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
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [Table("secSetting", Schema = "dbo")]
    [EntityInfo(PropertyKeyName = "GuidSetting", PropertyDefaultText = "Name", CreatedDatePropertyName ="CreatedDate", UpdatedDatePropertyName ="UpdatedDate")]
    [Serializable()]
    public class secSetting : ITrackable, IMyEntity
    {

        #region Primitive Properties

        /// <summary>
        /// Entity name used when the type is looked up by string.
        /// </summary>
        public static readonly string EntityName = "secSetting";
        
        public static readonly string EntitySetName = "secSettings";

        /// <summary>
        /// There are no comments for GuidSetting in the schema.
        /// </summary>
        [DataMember]
        public System.Guid GuidSetting
        {
            // Primary key, per EntityInfo. Changing it does not update dependents in the
            // collections.
            get { return _GuidSetting; }
            set
            {
                _GuidSetting = value;
            }
        }
        private System.Guid _GuidSetting;
    
        /// <summary>
        /// There are no comments for NameKey in the schema.
        /// </summary>
        [DataMember]
        public string NameKey
        {
            get { return _NameKey; }
            set
            {
                _NameKey = value;
            }
        }
        private string _NameKey;
    
        /// <summary>
        /// There are no comments for Name in the schema.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
            }
        }
        private string _Name;
    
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
        /// There are no comments for GuidModule in the schema.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidModule
        {
            // Keeps _secModule in step with this key. Null drops the principal. A different id
            // replaces a loaded principal with a stub that holds only the id. An unloaded
            // principal stays null.
            get { return _GuidModule; }
            set
            {
                // The key is stored before the check, so the comparison uses the new id.
                _GuidModule = value;
                if (value == null)
                {
                    // nothing to do, the principal is already null
                    _secModule = null;
                }
                else
                {
                    // the principal will be set only 
                    // if this foreign key does not match
                    if (_secModule != null && _secModule.GuidModule != value.Value)
                        _secModule = new secModule { GuidModule = value.Value };
                }
            }
        }
        private Nullable<System.Guid> _GuidModule;
    
        /// <summary>
        /// There are no comments for GuidSettingVaue in the schema.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidSettingVaue
        {
            get { return _GuidSettingVaue; }
            set
            {
                // The same rule applied to secSettingValue. Its navigation setter also writes
                // straight into _GuidSettingVaue.
                _GuidSettingVaue = value;
                if (value == null)
                {
                    // nothing to do, the principal is already null
                    _secSettingValue = null;
                }
                else
                {
                    // the principal will be set only 
                    // if this foreign key does not match
                    if (_secSettingValue != null && _secSettingValue.GuidSettingVaue != value.Value)
                        _secSettingValue = new secSettingValue { GuidSettingVaue = value.Value };
                }
            }
        }
        private Nullable<System.Guid> _GuidSettingVaue;
    
        /// <summary>
        /// There are no comments for TypeDataOption in the schema.
        /// </summary>
        [DataMember]
        public string TypeDataOption
        {
            get { return _TypeDataOption; }
            set
            {
                _TypeDataOption = value;
            }
        }
        private string _TypeDataOption;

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
        /// Round-trips GuidSetting as text. Guid.Parse throws on null or malformed input, so the
        /// key stays as it was.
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
                _key_string.Append(this.GuidSetting.ToString());

                return _key_string.ToString();

            }
            set
            {
                this.GuidSetting = Guid.Parse(value);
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
                    // Treated as UTC whatever its Kind. Example: 1970-01-01 00:00:01.5 gives 1.5.
                    return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                else
                {
                    // Null rather than 0 when the date is missing.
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
                    // The same epoch arithmetic. Dates before 1970 give negative values.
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
        /// Names used by string in dynamic queries and ModifiedProperties. They must be kept in
        /// step with the properties.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidSetting = "GuidSetting";
            public static readonly string NameKey = "NameKey";
            public static readonly string Name = "Name";
            public static readonly string Description = "Description";
            public static readonly string GuidModule = "GuidModule";
            public static readonly string GuidSettingVaue = "GuidSettingVaue";
            public static readonly string TypeDataOption = "TypeDataOption";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secComModSettings = "secComModSettings";
            public static readonly string secSettingValues = "secSettingValues";
            public static readonly string secModuleSettings = "secModuleSettings";
            public static readonly string secModule = "secModule";
            public static readonly string secSettingValue = "secSettingValue";
        }


        /// <summary>
        /// Collections of dependents. They are not kept in step with GuidSetting; only the
        /// single-principal navigations sync their keys.
        /// </summary>
        public virtual ICollection<secComModSetting> secComModSettings
        {
            get;
            set;
        }
        public virtual ICollection<secSettingValue> secSettingValues
        {
            get;
            set;
        }
        public virtual ICollection<secModuleSetting> secModuleSettings
        {
            get;
            set;
        }
        /// <summary>
        /// The setter writes _GuidModule directly, so no stub is created and the GuidModule setter
        /// is not re-entered. Null keeps the key.
        /// </summary>
        [DataMember]
        public virtual secModule secModule
        {
            get { return _secModule; }
            set
            {
                _secModule = value;
                if (value != null)
                {
                    _GuidModule = value.GuidModule;
                }
            }

        }
        private secModule _secModule;
        /// <summary>
        /// The setter copies the principal's id into _GuidSettingVaue. Null keeps it.
        /// </summary>
        [DataMember]
        public virtual secSettingValue secSettingValue
        {
            get { return _secSettingValue; }
            set
            {
                _secSettingValue = value;
                if (value != null)
                {
                    _GuidSettingVaue = value.GuidSettingVaue;
                }
            }

        }
        private secSettingValue _secSettingValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Display text is Name, or empty when it is null.
        /// </summary>
        public override string ToString()
        {
            if (Name != null)
                return Name.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// The three collections start empty, not null, so dependents can be added at once.
        /// </summary>
        public secSetting()
        {
            this.ModifiedProperties = new List<string>();
            this.secComModSettings = new HashSet<secComModSetting>();
            this.secSettingValues = new HashSet<secSettingValue>();
            this.secModuleSettings = new HashSet<secModuleSetting>();
    
           
        }




        /// <summary>
        /// Id and name are applied only when an id is given.
        /// </summary>
        public secSetting(Nullable<System.Guid> guidSetting
                              , string name
                              ) : this()
        {
            if (guidSetting.HasValue)
            {
                this.GuidSetting = guidSetting.Value;
                this.Name = name;
            }
    
        }



        #endregion

        #region ITrackable implementation

        /// <summary>
        /// Kept out of storage and used by change tracking.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion

    }
}
