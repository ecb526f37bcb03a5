/*
 * Links a module to a role through a Guid-keyed record whose module and role keys are nullable, so
 * either link may be absent. Assigning a navigation copies its key into the backing field but
 * leaves the key in place when the navigation is null. Assigning a null key clears the loaded
 * navigation, and assigning a differing non-null key swaps the navigation for a stub with that
 * key. Because the navigation setters write fields directly, they do not trigger the key setters.
 * The entity metadata names only the key GuidModuleRole and lists no required properties.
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
    [EntityInfoAttribute(PropertyKeyName = "GuidModuleRole")]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Table("secModuleRole", Schema = "dbo")]
    public class secModuleRole : ITrackable, IMyEntity
    {
        #region Primitive Properties


        /// <summary>
        /// The record's own id is non-nullable, while GuidModule and GuidRole may be null.
        /// </summary>
        private Guid __GuidModuleRole;
        private Guid? __GuidModule;
        private Guid? __GuidRole;

        [NotMapped]
        public string Key
        {
            // The key is GuidModuleRole alone, in Guid's default hyphenated format.
            get
            {
                StringBuilder key = new StringBuilder();
                key.Append(this.GuidModuleRole.ToString());
                return key.ToString();
            }
            // Guid.Parse throws on null or malformed text before GuidModuleRole is touched.
            set
            {
                this.GuidModuleRole = System.Guid.Parse(value);
            }
        }

        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Returns the full type name from object's ToString.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
        #endregion
        #region Complex Properties

        /// <summary>
        /// Null means the navigation is not loaded.
        /// </summary>
        private secModule __secModule;
        private secRole __secRole;

        #endregion
        #region Constructors

        public static readonly string EntityName = "secModuleRole";
        public static readonly string EntitySetName = "secModuleRoles";

        /// <summary>
        /// New instances get an empty, non-null ModifiedProperties.
        /// </summary>
        public secModuleRole()
        {
            this.ModifiedProperties = new List<string>();
        }
        #endregion

        #region Structs

        public struct PropertyNames
        {
            public static readonly string GuidModuleRole = "GuidModuleRole";
            public static readonly string GuidModule = "GuidModule";
            public static readonly string GuidRole = "GuidRole";
            public static readonly string secModule = "secModule";
            public static readonly string secRole = "secRole";
        }

        #endregion

        #region surrogate DataContract Properties
        [DataMember]
        public virtual secModule secModule
        {
            get { return __secModule; }
            set
            {
                // Setting a module copies its key. Setting null leaves GuidModule as it is.
                __secModule = value;
                if (value != null)
                    __GuidModule = value.GuidModule;
            }
        }
        [DataMember]
        public virtual secRole secRole
        {
            get { return __secRole; }
            set
            {
                // Setting a role copies its key. Setting null leaves GuidRole as it is.
                __secRole = value;
                if (value != null)
                    __GuidRole = value.GuidRole;
            }
        }
        [DataMember]
        public System.Guid GuidModuleRole
        {
            // Stored as given, since no navigation is keyed by it.
            get { return this.__GuidModuleRole; }
            set
            {
                this.__GuidModuleRole = value;
            }
        }
        [DataMember]
        public System.Guid? GuidModule
        {
            get { return this.__GuidModule; }
            set
            {
                this.__GuidModule = value;
                // A null key also drops the loaded module, the reverse of the navigation setter,
                // which keeps the key when given null. For a non-null key, with module M1 loaded,
                // assigning M2 swaps in new secModule { GuidModule = M2 }. An equal key or no
                // loaded module changes only the key.
                if (value == null)
                    __secModule = null;
                else
                {
                    if (__secModule != null)
                        if (__secModule.GuidModule != value)
                            __secModule = new secModule {GuidModule = value.Value };
                }
            }
        }
        [DataMember]
        public System.Guid? GuidRole
        {
            get { return this.__GuidRole; }
            set
            {
                this.__GuidRole = value;
                // The role follows the same rule: null clears the loaded role, and a differing
                // value replaces it with a stub built from value.Value.
                if (value == null)
                    __secRole = null;
                else
                {
                    if (__secRole != null)
                        if (__secRole.GuidRole != value)
                            __secRole = new secRole {GuidRole = value.Value };
                }
            }
        }

        #endregion

        #region Change-Tracking

        /// <summary>
        /// Without DataMember, the tracking state is not part of the data contract.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion

    }
}
