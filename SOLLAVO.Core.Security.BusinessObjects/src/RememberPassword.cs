/*
 * Holds a single UserNameOrEmail string behind an integer id and shows that string as its display
 * text. Key converts the id to and from text, and the constructor starts ModifiedProperties as an
 * empty list for the ITrackable change-tracking contract. The attributes give IdRememberPassword
 * as the key and make UserNameOrEmail both the default text and the only required field. The
 * class-level NotMapped keeps the type out of the Entity Framework model.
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
    [EntityInfoAttribute(PropertyKeyName = "IdRememberPassword", PropertyDefaultText = "UserNameOrEmail", RequiredProperties = "UserNameOrEmail")]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Table("RememberPassword", Schema = "dbo")]
    [NotMapped]
    public class RememberPassword : ITrackable, IMyEntity
    {
        #region Primitive Properties

        [DataMember]
        public int IdRememberPassword { get; set; }

        [NotMapped]
        public string Key
        {
            // The id in text form, so a new instance with IdRememberPassword 0 gives "0".
            get
            {
                StringBuilder key = new StringBuilder();
                key.Append(this.IdRememberPassword.ToString());
                return key.ToString();
            }
            // A value like "abc" or null makes Int32.Parse throw before the id is assigned.
            set
            {
                this.IdRememberPassword = Int32.Parse(value);
            }
        }

        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// A null value falls back to an empty string, so the display text is never null.
        /// </summary>
        public override string ToString()
        {
            if (this.UserNameOrEmail != null)
                return this.UserNameOrEmail.ToString();
            else
                return string.Empty;
        }

        #endregion
        #region Complex Properties


        #endregion
        #region Constructors

        public static readonly string EntityName = "RememberPassword";
        public static readonly string EntitySetName = "RememberPasswords";

        /// <summary>
        /// New instances get an empty, non-null ModifiedProperties.
        /// </summary>
        public RememberPassword()
        {
            this.ModifiedProperties = new List<string>();
        }
        #endregion

        #region Structs

        /// <summary>
        /// Constants for the key and the single required field.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string IdRememberPassword = "IdRememberPassword";
            public static readonly string UserNameOrEmail = "UserNameOrEmail";
        }

        #endregion       
        #region surrogate DataContract Properties
        /// <summary>
        /// The only DataMember besides the id, and the value ToString returns.
        /// </summary>
        [DataMember]
        public string UserNameOrEmail { get; set; }

        #endregion

        #region Change-Tracking

        /// <summary>
        /// These lack DataMember, so they are not part of the data contract.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion

    }
}
