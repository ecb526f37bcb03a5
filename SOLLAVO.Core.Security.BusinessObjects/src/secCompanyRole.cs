/*
 * Links a company to a role in a Guid-keyed join record, holding both foreign-key Guids next to
 * optional secCompany and secRole navigation objects. Setting a navigation copies its key into the
 * backing field. Setting a key while a navigation with a different key is loaded swaps that
 * navigation for a new stub carrying only the new key, so the key and the navigation agree. The
 * navigation setters write the backing fields directly, so the key setters' swap logic does not
 * run on them. The entity metadata also names GuidCompany as the company property.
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
    [EntityInfoAttribute(PropertyKeyName = "GuidCompanyRole", RequiredProperties = "GuidCompany,GuidRole,secCompany,secRole", CompanyPropertyName = "GuidCompany")]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Table("secCompanyRoles", Schema = "dbo")]
    public class secCompanyRole : ITrackable, IMyEntity
    {
        #region Primitive Properties


        /// <summary>
        /// Backing fields shared by the Guid properties and the navigation setters, each starting
        /// as Guid.Empty.
        /// </summary>
        private Guid __GuidCompany;
        private Guid __GuidRole;
        private Guid __GuidCompanyRole;

        [NotMapped]
        public string Key
        {
            // The key is GuidCompanyRole alone, in Guid's default hyphenated form.
            get
            {
                StringBuilder key = new StringBuilder();
                key.Append(this.GuidCompanyRole.ToString());
                return key.ToString();
            }
            // Guid.Parse throws on null or unparseable text, leaving the id unchanged.
            set
            {
                this.GuidCompanyRole = System.Guid.Parse(value);
            }
        }

        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Object's ToString, so the text is the full type name and not a key.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
        #endregion
        #region Complex Properties

        /// <summary>
        /// Null means no navigation is loaded, and the key fields keep their values either way.
        /// </summary>
        private secCompany __secCompany;
        private secRole __secRole;

        #endregion
        #region Constructors

        public static readonly string EntityName = "secCompanyRole";
        public static readonly string EntitySetName = "secCompanyRoles";

        /// <summary>
        /// ModifiedProperties starts empty rather than null.
        /// </summary>
        public secCompanyRole()
        {
            this.ModifiedProperties = new List<string>();
        }
        #endregion

        #region Structs

        public struct PropertyNames
        {
            public static readonly string GuidCompany = "GuidCompany";
            public static readonly string GuidRole = "GuidRole";
            public static readonly string GuidCompanyRole = "GuidCompanyRole";
            public static readonly string secCompany = "secCompany";
            public static readonly string secRole = "secRole";
        }

        #endregion

        #region surrogate DataContract Properties
        [DataMember]
        public virtual secCompany secCompany
        {
            get { return __secCompany; }
            set
            {
                // Setting a company copies its GuidCompany. Setting null (a company not loaded)
                // leaves the key as it is.
                __secCompany = value;
                if (value != null)
                    __GuidCompany = value.GuidCompany;
            }
        }
        [DataMember]
        public virtual secRole secRole
        {
            get { return __secRole; }
            set
            {
                // Setting a role copies its GuidRole. Setting null (a role not loaded) leaves the
                // key as it is.
                __secRole = value;
                if (value != null)
                    __GuidRole = value.GuidRole;
            }
        }
        [DataMember]
        public System.Guid GuidCompany
        {
            get { return this.__GuidCompany; }
            set
            {
                this.__GuidCompany = value;
                // For example, with a company keyed A loaded, setting B replaces it with new
                // secCompany { GuidCompany = B }, and the old instance is left untouched. Setting
                // A again keeps the loaded company, and with no company loaded only the key
                // changes.
                if (__secCompany != null)
                    if (__secCompany.GuidCompany != value)
                        __secCompany = new secCompany {GuidCompany = value };
            }
        }
        [DataMember]
        public System.Guid GuidRole
        {
            get { return this.__GuidRole; }
            set
            {
                this.__GuidRole = value;
                // The role follows the same rule: a different key swaps in a stub secRole, and an
                // equal key keeps the loaded one.
                if (__secRole != null)
                    if (__secRole.GuidRole != value)
                        __secRole = new secRole {GuidRole = value };
            }
        }
        [DataMember]
        public System.Guid GuidCompanyRole
        {
            get { return this.__GuidCompanyRole; }
            // The record's own id, with no navigation to keep in step.
            set
            {
                this.__GuidCompanyRole = value;
            }
        }

        #endregion

        #region Change-Tracking

        /// <summary>
        /// Without DataMember, the tracking state stays out of the data contract.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion

    }
}
