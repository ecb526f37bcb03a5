/*
 * Holds a user name, an email, two password strings and first and last names behind an integer id,
 * and uses the user name as its display text. Key converts the id to and from text, and the
 * constructor starts ModifiedProperties as an empty list for the ITrackable change-tracking
 * contract. The attributes give IdRegister as the key and UserName as the default text, and they
 * list the required fields. They also mark the type for dynamic LINQ and reference-preserving
 * serialization, and the class-level NotMapped keeps it out of the Entity Framework model.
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
    [EntityInfoAttribute(PropertyKeyName = "IdRegister", PropertyDefaultText = "UserName", RequiredProperties = "UserName,Email,Password,Password2,FirstName,LastName,Captcha,Buttons")]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Table("Register", Schema = "dbo")]
    [NotMapped]
    public class Register : ITrackable, IMyEntity
    {
        #region Primitive Properties

        [DataMember]
        public int IdRegister { get; set; }

        [NotMapped]
        public string Key
        {
            // The id as text, so IdRegister 7 yields "7".
            get
            {
                StringBuilder key = new StringBuilder();
                key.Append(this.IdRegister.ToString());
                return key.ToString();
            }
            // Int32.Parse throws for null, non-numeric or overflowing text such as "3000000000",
            // leaving IdRegister unchanged.
            set
            {
                this.IdRegister = Int32.Parse(value);
            }
        }

        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Matches PropertyDefaultText, and a null user name gives an empty string rather than a
        /// null or an exception.
        /// </summary>
        public override string ToString()
        {
            if (this.UserName != null)
                return this.UserName.ToString();
            else
                return string.Empty;
        }

        #endregion
        #region Complex Properties


        #endregion
        #region Constructors

        public static readonly string EntityName = "Register";
        public static readonly string EntitySetName = "Registers";

        /// <summary>
        /// Starting with an empty list means ModifiedProperties is not null on a new instance.
        /// </summary>
        public Register()
        {
            this.ModifiedProperties = new List<string>();
        }
        #endregion

        #region Structs

        /// <summary>
        /// Constants for the key and for every RequiredProperties name, in the attribute's order.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string IdRegister = "IdRegister";
            public static readonly string UserName = "UserName";
            public static readonly string Email = "Email";
            public static readonly string Password = "Password";
            public static readonly string Password2 = "Password2";
            public static readonly string FirstName = "FirstName";
            public static readonly string LastName = "LastName";
            public static readonly string Captcha = "Captcha";
            public static readonly string Buttons = "Buttons";
        }

        #endregion       
        #region surrogate DataContract Properties
        /// <summary>
        /// The serialized fields are plain auto-properties, and none of them is checked in this
        /// class.
        /// </summary>
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public string Password2 { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string LastName { get; set; }

        #endregion

        #region Change-Tracking

        /// <summary>
        /// TrackingState and ModifiedProperties lack DataMember, so the data contract leaves them
        /// out.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion

    }
}
