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
    [Table("secModuleSettings", Schema = "dbo")]
    [EntityInfo(PropertyKeyName = "GuidModuleSetting", PropertyDefaultText = "ValueString", CreatedDatePropertyName ="CreatedDate", UpdatedDatePropertyName ="UpdatedDate")]
    [Serializable()]
    public class secModuleSetting : ITrackable, IMyEntity
    {

        #region Primitive Properties

        public static readonly string EntityName = "secModuleSetting";
        
        public static readonly string EntitySetName = "secModuleSettings";

        /// <summary>
        /// There are no comments for GuidModuleSetting in the schema.
        /// </summary>
        [DataMember]
        public System.Guid GuidModuleSetting
        {
            // Primary key, per EntityInfo. It has no link to any navigation property.
            get { return _GuidModuleSetting; }
            set
            {
                _GuidModuleSetting = value;
            }
        }
        private System.Guid _GuidModuleSetting;
    
        /// <summary>
        /// There are no comments for GuidModule in the schema.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidModule
        {
            // Keeps _secModule in step with this key. Null drops the principal. A new id swaps a
            // loaded principal for a stub holding only that id. An unloaded principal stays null.
            get { return _GuidModule; }
            set
            {
                // The key is stored before the check, so the comparison uses the new value.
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
        /// There are no comments for GuidSetting in the schema.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidSetting
        {
            get { return _GuidSetting; }
            set
            {
                // The same key-and-principal rule, applied to secSetting.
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
        /// There are no comments for GuidSettingVaueDefault in the schema.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidSettingVaueDefault
        {
            // This key points at the default value. It is matched against
            // secSettingValue.GuidSettingVaue even though the local name differs.
            get { return _GuidSettingVaueDefault; }
            set
            {
                _GuidSettingVaueDefault = value;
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
        private Nullable<System.Guid> _GuidSettingVaueDefault;
    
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
        /// There are no comments for ValueInt in the schema.
        /// </summary>
        [DataMember]
        public Nullable<int> ValueInt
        {
            // Typed value slots. This class does not limit how many of them are filled.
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

        #endregion

        #region NotMapped Properties

        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Round-trips GuidModuleSetting as text. Guid.Parse throws on null or malformed input.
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
                _key_string.Append(this.GuidModuleSetting.ToString());

                return _key_string.ToString();

            }
            set
            {
                this.GuidModuleSetting = Guid.Parse(value);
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
                    // Read as UTC regardless of Kind. Example: 1970-01-01 01:00 gives 3600.
                    return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                }
                else
                {
                    // Null rather than 0, so a missing date stays distinguishable.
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
                    // The same epoch arithmetic. Dates before 1970 come out negative.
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
        /// Property names used by string in dynamic queries. They must match the actual property
        /// names.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidModuleSetting = "GuidModuleSetting";
            public static readonly string GuidModule = "GuidModule";
            public static readonly string GuidSetting = "GuidSetting";
            public static readonly string GuidSettingVaueDefault = "GuidSettingVaueDefault";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string ValueInt = "ValueInt";
            public static readonly string ValueBoolean = "ValueBoolean";
            public static readonly string ValueDecimal = "ValueDecimal";
            public static readonly string ValueString = "ValueString";
            public static readonly string secModule = "secModule";
            public static readonly string secSetting = "secSetting";
            public static readonly string secSettingValue = "secSettingValue";
        }

        [DataMember]
        public virtual secModule secModule
        {
            get { return _secModule; }
            set
            {
                // Writes _GuidModule directly, not through the GuidModule setter, so no stub is
                // made and there is no recursion. Null keeps the key.
                _secModule = value;
                if (value != null)
                {
                    _GuidModule = value.GuidModule;
                }
            }

        }
        private secModule _secModule;
        [DataMember]
        public virtual secSetting secSetting
        {
            get { return _secSetting; }
            set
            {
                // Setting the principal copies its GuidSetting into the key. Null keeps the key.
                _secSetting = value;
                if (value != null)
                {
                    _GuidSetting = value.GuidSetting;
                }
            }

        }
        private secSetting _secSetting;
        [DataMember]
        public virtual secSettingValue secSettingValue
        {
            get { return _secSettingValue; }
            set
            {
                // The principal's GuidSettingVaue is copied into GuidSettingVaueDefault, the only
                // key that links these two.
                _secSettingValue = value;
                if (value != null)
                {
                    _GuidSettingVaueDefault = value.GuidSettingVaue;
                }
            }

        }
        private secSettingValue _secSettingValue;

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
        /// Only ModifiedProperties is created here. The navigations start as null.
        /// </summary>
        public secModuleSetting()
        {
            this.ModifiedProperties = new List<string>();
           
    
           
        }




        /// <summary>
        /// Id and value are applied only when an id is given.
        /// </summary>
        public secModuleSetting(Nullable<System.Guid> guidModuleSetting
                              , string valueString
                              ) : this()
        {
            if (guidModuleSetting.HasValue)
            {
                this.GuidModuleSetting = guidModuleSetting.Value;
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
