/*
 * Holds two password strings behind an integer id named IdReset, and the entity metadata lists
 * both strings as required. Key converts the id to and from text, and the constructor starts
 * ModifiedProperties as an empty list for the ITrackable change-tracking contract. The class-level
 * NotMapped keeps the type out of the Entity Framework model, while the attributes still describe
 * its key, its default text and its required fields.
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
    [EntityInfoAttribute(PropertyKeyName = "IdReset", PropertyDefaultText = "Password", RequiredProperties = "Password,Password2")]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Table("ResetPassword", Schema = "dbo")]
    [NotMapped]
    public class ResetPassword : ITrackable, IMyEntity
    {
        #region Primitive Properties

        [DataMember]
        public int IdReset { get; set; }

        [NotMapped]
        public string Key
        {
            // The id as text, so IdReset 15 gives the Key "15".
            get
            {
                StringBuilder key = new StringBuilder();
                key.Append(this.IdReset.ToString());
                return key.ToString();
            }
            // Int32.Parse throws on null, empty or non-numeric text and on values beyond Int32's
            // range, so IdReset only changes on valid input.
            set
            {
                this.IdReset = Int32.Parse(value);
            }
        }

        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        public override string ToString()
        {
            if (this.Password != null)
                return this.Password.ToString();
            else
                return string.Empty;
        }

        #endregion
        #region Complex Properties


        #endregion
        #region Constructors

        /// <summary>
        /// The set name is ResetPasswordSet, not a plain plural of the entity name.
        /// </summary>
        public static readonly string EntityName = "ResetPassword";
        public static readonly string EntitySetName = "ResetPasswordSet";

        /// <summary>
        /// ModifiedProperties starts empty rather than null.
        /// </summary>
        public ResetPassword()
        {
            this.ModifiedProperties = new List<string>();
        }
        #endregion

        #region Structs

        /// <summary>
        /// Constants for the key IdReset and the two required password fields.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string IdReset = "IdReset";
            public static readonly string Password = "Password";
            public static readonly string Password2 = "Password2";
        }

        #endregion       
        #region surrogate DataContract Properties
        /// <summary>
        /// Plain auto-properties, both named in RequiredProperties.
        /// </summary>
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public string Password2 { get; set; }

        #endregion

        #region Change-Tracking

        /// <summary>
        /// Without DataMember, the tracking members stay out of the data contract.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion

    }
}
