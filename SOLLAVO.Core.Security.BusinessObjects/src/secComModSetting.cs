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
    [Table("secComModSetting", Schema = "dbo")]
    [EntityInfo(PropertyKeyName = "GuidCompModSetting", PropertyDefaultText = "ValueString", CreatedDatePropertyName ="CreatedDate", UpdatedDatePropertyName ="UpdatedDate")]
    [Serializable()]
    public class secComModSetting : ITrackable, IMyEntity
    {

        #region Primitive Properties

        /// <summary>
        /// Entity name used when the type is looked up by string.
        /// </summary>
        public static readonly string EntityName = "secComModSetting";
        
        public static readonly string EntitySetName = "secComModSettings";

        /// <summary>
        /// There are no comments for GuidCompModSetting in the schema.
        /// </summary>
        [DataMember]
        public System.Guid GuidCompModSetting
        {
            // Primary key, per EntityInfo PropertyKeyName. This setter does not touch any
            // navigation property.
            get { return _GuidCompModSetting; }
            set
            {
                _GuidCompModSetting = value;
            }
        }
        private System.Guid _GuidCompModSetting;
    
        /// <summary>
        /// There are no comments for GuidCompanyModule in the schema.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidCompanyModule
        {
            // The foreign-key setters keep _secCompanyModule in step with this key. Null clears
            // the loaded principal. A different id replaces a loaded principal with a new stub
            // that carries only that id. If no principal was loaded, it stays null and only the
            // key is kept.
            get { return _GuidCompanyModule; }
            set
            {
                // The key is stored before the principal is checked, so the comparison below is
                // against the new id.
                _GuidCompanyModule = value;
                // The nullable Guid is compared with null, so the principal is dropped only when
                // the key is cleared.
                if (value == null)
                {
                    // nothing to do, the principal is already null
                    _secCompanyModule = null;
                }
                else
                {
                    // the principal will be set only 
                    // if this foreign key does not match
                    if (_secCompanyModule != null && _secCompanyModule.GuidCompanyModule != value.Value)
                        _secCompanyModule = new secCompanyModule { GuidCompanyModule = value.Value };
                }
            }
        }
        private Nullable<System.Guid> _GuidCompanyModule;
    
        /// <summary>
        /// There are no comments for GuidSetting in the schema.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidSetting
        {
            get { return _GuidSetting; }
            set
            {
                // The same key-and-principal rule as GuidCompanyModule, applied to secSetting.
                _GuidSetting = value;
                if (value == null)
                {
                    // nothing to do, the principal is already null
                    _secSetting = null;
                }
                else
                {
                    // the principal will be set only 
                    // if this foreign key does not match
                    if (_secSetting != null && _secSetting.GuidSetting != value.Value)
                        _secSetting = new secSetting { GuidSetting = value.Value };
                }
            }
        }
        private Nullable<System.Guid> _GuidSetting;
    
        /// <summary>
        /// There are no comments for GuidSettingVaue in the schema.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidSettingVaue
        {
            get { return _GuidSettingVaue; }
            set
            {
                // The same rule again, applied to secSettingValue. Its key property is also named
                // GuidSettingVaue.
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
        /// There are no comments for ValueInt in the schema.
        /// </summary>
        [DataMember]
        public Nullable<int> ValueInt
        {
            // Only one of the ValueInt, ValueBoolean, ValueDecimal and ValueString fields is
            // expected to be filled. This class does not enforce that.
            get { return _ValueInt; }
            set
            {
                _ValueInt = value;
            }
        }
        private Nullable<int> _ValueInt;
    
        /// <summary>
        /// There are no comments for ValueBoolean in the schema.
        /// </summary>
        [DataMember]
        public Nullable<bool> ValueBoolean
        {
            get { return _ValueBoolean; }
            set
            {
                _ValueBoolean = value;
            }
        }
        private Nullable<bool> _ValueBoolean;
    
        /// <summary>
        /// There are no comments for ValueDecimal in the schema.
        /// </summary>
        [DataMember]
        public Nullable<decimal> ValueDecimal
        {
            get { return _ValueDecimal; }
            set
            {
                _ValueDecimal = value;
            }
        }
        private Nullable<decimal> _ValueDecimal;
    
        /// <summary>
        /// There are no comments for ValueString in the schema.
        /// </summary>
        [DataMember]
        public string ValueString
        {
            get { return _ValueString; }
            set
            {
                _ValueString = value;
            }
        }
        private string _ValueString;
    
        /// <summary>
        /// There are no comments for Bytes in the schema.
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

        /// <summary>
        /// SettingKey - Ключ настройки
        /// </summary>
        [NotMapped]
        [DataMember]
        public string SettingKey
        {
            get;
            set;
        }

        /// <summary>
        /// CustomValueText - ToString() Определяется на уровне Контроллера
        /// </summary>
        [NotMapped]
        public string CustomValueText { get; set; }

        #endregion

        #region NotMapped Properties

        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Round-trips GuidCompModSetting as text. Guid.Parse throws on null or malformed input.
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
                _key_string.Append(this.GuidCompModSetting.ToString());

                return _key_string.ToString();

            }
            set
            {
                this.GuidCompModSetting = Guid.Parse(value);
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
                    // Treated as UTC whatever its Kind. Example: 1970-01-01 00:01:30 gives 90.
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
                    // The same epoch arithmetic for CreatedDate. Dates before 1970 give negative
                    // values.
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
        /// Property names for dynamic queries and ModifiedProperties. They must be renamed together
        /// with the properties.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidCompModSetting = "GuidCompModSetting";
            public static readonly string GuidCompanyModule = "GuidCompanyModule";
            public static readonly string GuidSetting = "GuidSetting";
            public static readonly string GuidSettingVaue = "GuidSettingVaue";
            public static readonly string ValueInt = "ValueInt";
            public static readonly string ValueBoolean = "ValueBoolean";
            public static readonly string ValueDecimal = "ValueDecimal";
            public static readonly string ValueString = "ValueString";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secSettingValue = "secSettingValue";
            public static readonly string secSetting = "secSetting";
            public static readonly string secCompanyModule = "secCompanyModule";
            public static readonly string SettingKey = "SettingKey";
            public static readonly string CustomValueText = "CustomValueText";
        }

        [DataMember]
        /// <summary>
        /// There are no comments for secSettingValue in the schema.
        /// </summary>
        public virtual secSettingValue secSettingValue
        {
            get { return _secSettingValue; }
            set
            {
                // The navigation setter writes the key's backing field directly, not through the
                // GuidSettingVaue setter. This avoids recursion and avoids creating a stub. A null
                // principal keeps the key.
                _secSettingValue = value;
                if (value != null)
                {
                    _GuidSettingVaue = value.GuidSettingVaue;
                }
            }

        }
        private secSettingValue _secSettingValue;
        /// <summary>
        /// There are no comments for secSetting in the schema.
        /// </summary>
        [DataMember]
        public virtual secSetting secSetting
        {
            get { return _secSetting; }
            set
            {
                // Setting the principal overwrites GuidSetting with its id. Null keeps the key.
                _secSetting = value;
                if (value != null)
                {
                    _GuidSetting = value.GuidSetting;
                }
            }

        }
        private secSetting _secSetting;
        /// <summary>
        /// There are no comments for secCompanyModule in the schema.
        /// </summary>
        [DataMember]
        public virtual secCompanyModule secCompanyModule
        {
            get { return _secCompanyModule; }
            set
            {
                // Setting the principal overwrites GuidCompanyModule with its id. Null keeps the
                // key.
                _secCompanyModule = value;
                if (value != null)
                {
                    _GuidCompanyModule = value.GuidCompanyModule;
                }
            }

        }
        private secCompanyModule _secCompanyModule;

        #endregion

        #region Constructors

        /// <summary>
        /// Display text is ValueString, or empty when it is null.
        /// </summary>
        public override string ToString()
        {
            if (ValueString != null)
                return ValueString.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// Only ModifiedProperties is created here. The navigation properties start as null.
        /// </summary>
        public secComModSetting()
        {
            this.ModifiedProperties = new List<string>();
           
    
           
        }




        /// <summary>
        /// Both values are applied only when an id is supplied.
        /// </summary>
        public secComModSetting(Nullable<System.Guid> guidCompModSetting
                              , string valueString
                              ) : this()
        {
            if (guidCompModSetting.HasValue)
            {
                this.GuidCompModSetting = guidCompModSetting.Value;
                this.ValueString = valueString;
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
