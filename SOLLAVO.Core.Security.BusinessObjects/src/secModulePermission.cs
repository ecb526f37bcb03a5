/*
 * Ties a module to a permission through a join record whose Key text is built from the module and
 * permission Guids rather than from its own id. Assigning a navigation copies its key into the
 * backing field. Assigning a key swaps a loaded navigation with a differing key for a stub holding
 * only the new key. The Key setter goes through the GuidModule and GuidPermission properties, so
 * that swap applies to text keys as well. The entity metadata lists GuidModulePermission,
 * secModule and secPermission as required.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;

using SOLLAVO.Core.Common.GlobalObjects;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [EntityInfoAttribute(PropertyKeyName = "GuidModulePermission", RequiredProperties = "GuidModulePermission,secModule,secPermission")]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Table("secModulePermissions", Schema = "dbo")]
    public class secModulePermission : ITrackable, IMyEntity
    {
        #region Primitive Properties


        /// <summary>
        /// Backing fields for the three Guid properties; the navigation setters write the first two
        /// directly.
        /// </summary>
        private Guid __GuidModule;
        private Guid __GuidPermission;
        private Guid __GuidModulePermission;

        [NotMapped]
        public string Key
        {
            get
            {
                // The result is GuidModule and GuidPermission joined by '|', so module M and
                // permission P give "M|P". GuidModulePermission is not part of this text.
                StringBuilder key = new StringBuilder();
                key.Append(this.GuidModule.ToString());
                key.Append("|");
                key.Append(this.GuidPermission.ToString());
                return key.ToString();
            }
            set
            {
                // A value containing '|' is split, and its first two parts are parsed as module
                // and permission, with any further parts ignored. Text without '|' is parsed as
                // the permission only, leaving GuidModule as it was. A null fails the test and
                // reaches Guid.Parse(null), which throws. For "M|" the module is set before the
                // empty permission part throws.
                if (value != null && value.IndexOf('|') >= 0)
                {
                    string[] parts = value.Split('|');
                    this.GuidModule = System.Guid.Parse(parts[0]);
                    this.GuidPermission = System.Guid.Parse(parts[1]);
                }
                else
                    this.GuidPermission = System.Guid.Parse(value);
            }
        }

        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Object's ToString, giving the full type name rather than the key.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
        #endregion
        #region Complex Properties

        /// <summary>
        /// Loaded related objects, or null when not loaded; a null never clears a key.
        /// </summary>
        private secModule __secModule;
        private secPermission __secPermission;

        #endregion
        #region Constructors

        public static readonly string EntityName = "secModulePermission";
        public static readonly string EntitySetName = "secModulePermissions";

        /// <summary>
        /// ModifiedProperties starts empty rather than null.
        /// </summary>
        public secModulePermission()
        {
            this.ModifiedProperties = new List<string>();
        }
        #endregion

        #region Structs

        public struct PropertyNames
        {
            public static readonly string GuidModule = "GuidModule";
            public static readonly string GuidPermission = "GuidPermission";
            public static readonly string GuidModulePermission = "GuidModulePermission";
            public static readonly string secModule = "secModule";
            public static readonly string secPermission = "secPermission";
        }

        #endregion

        #region surrogate DataContract Properties
        [DataMember]
        public virtual secModule secModule
        {
            get { return __secModule; }
            set
            {
                // The module's key is copied in. A null module keeps GuidModule.
                __secModule = value;
                if (value != null)
                    __GuidModule = value.GuidModule;
            }
        }
        [DataMember]
        public virtual secPermission secPermission
        {
            get { return __secPermission; }
            set
            {
                // The permission's key is copied in. A null permission keeps GuidPermission.
                __secPermission = value;
                if (value != null)
                    __GuidPermission = value.GuidPermission;
            }
        }
        [DataMember]
        public System.Guid GuidModule
        {
            get { return this.__GuidModule; }
            set
            {
                this.__GuidModule = value;
                // With module M1 loaded, assigning M2 swaps in new secModule { GuidModule = M2 }
                // and leaves M1 unchanged. Assigning M1 again keeps the loaded module, and with no
                // module loaded only the key changes.
                if (__secModule != null)
                    if (__secModule.GuidModule != value)
                        __secModule = new secModule {GuidModule = value };
            }
        }
        [DataMember]
        public System.Guid GuidPermission
        {
            get { return this.__GuidPermission; }
            set
            {
                this.__GuidPermission = value;
                // The same rule applies to the permission: a differing key swaps in a stub, and an
                // equal key keeps it.
                if (__secPermission != null)
                    if (__secPermission.GuidPermission != value)
                        __secPermission = new secPermission {GuidPermission = value };
            }
        }
        [DataMember]
        public System.Guid GuidModulePermission
        {
            get { return this.__GuidModulePermission; }
            // The record's own id is stored as given; it takes no part in Key.
            set
            {
                this.__GuidModulePermission = value;
            }
        }

        #endregion

        #region Change-Tracking

        /// <summary>
        /// Without DataMember, these stay out of the data contract.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion

    }
}
