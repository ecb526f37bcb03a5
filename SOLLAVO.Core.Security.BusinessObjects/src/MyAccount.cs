/*
 * Defines three form shapes for the account pages. MyAccountEdit and MyAccountDisplay carry a
 * user's names, user name, email and password, the first with a Buttons field and the second with
 * a Credits value, and MyCompanyChange carries the company to switch to and a return URL.
 * NotMapped keeps each one out of the Entity Framework model even though it names a table. Each
 * implements the same tracking contract: a TrackingState, a list of modified property names and a
 * string Key derived from its id. The PropertyNames structs repeat the member names as strings for
 * code that addresses fields by name.
 */
using System;
using System.Collections.Generic;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using SOLLAVO.Core.Common.GlobalObjects;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    // The "my account" forms (not stored tables): the fields that their models in 005
    // (Models/MyAccount) bind and that MyAccountEditsBR reads.

    [Serializable]
    [JsonObject(IsReference = true)]
    [EntityInfoAttribute(PropertyKeyName = "UserId", PropertyDefaultText = "FirstName")]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Table("MyAccountEdit", Schema = "dbo")]
    [NotMapped]
    public class MyAccountEdit : ITrackable, IMyEntity
    {
        /// <summary>
        /// Only members marked DataMember take part in DataContract serialization, so
        /// CreatedByUser, Key, TrackingState and ModifiedProperties below are left out of it.
        /// </summary>
        [DataMember]
        public Guid UserId { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string LastName { get; set; }
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public string Buttons { get; set; }

        /// <summary>
        /// Each constant equals the name of its property, so renaming a property means changing its
        /// constant as well.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string UserId = "UserId";
            public static readonly string FirstName = "FirstName";
            public static readonly string LastName = "LastName";
            public static readonly string UserName = "UserName";
            public static readonly string Email = "Email";
            public static readonly string Password = "Password";
            public static readonly string Buttons = "Buttons";
        }

        public MyAccountEdit()
        {
            // Starts the list of changed property names empty, so tracking code can add to it
            // without a null check.
            this.ModifiedProperties = new List<string>();
        }

        public UserInfo CreatedByUser { get; set; }
        /// <summary>
        /// Returns the Guid in its standard text form. The setter discards whatever is assigned, so
        /// setting Key never changes UserId.
        /// </summary>
        public string Key { get { return UserId.ToString(); } set { } }
        public TrackingState TrackingState { get; set; }
        public ICollection<string> ModifiedProperties { get; set; }
    }

    [Serializable]
    [JsonObject(IsReference = true)]
    [EntityInfoAttribute(PropertyKeyName = "UserId", PropertyDefaultText = "FirstName")]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Table("MyAccountDisplay", Schema = "dbo")]
    [NotMapped]
    public class MyAccountDisplay : ITrackable, IMyEntity
    {
        [DataMember]
        public Guid UserId { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string LastName { get; set; }
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string Password { get; set; }
        /// <summary>
        /// Nullable, so the display can carry no credit value at all.
        /// </summary>
        [DataMember]
        public decimal? Credits { get; set; }

        public struct PropertyNames
        {
            public static readonly string UserId = "UserId";
            public static readonly string FirstName = "FirstName";
            public static readonly string LastName = "LastName";
            public static readonly string UserName = "UserName";
            public static readonly string Email = "Email";
            public static readonly string Password = "Password";
            public static readonly string Credits = "Credits";
        }

        public MyAccountDisplay()
        {
            this.ModifiedProperties = new List<string>();
        }

        public UserInfo CreatedByUser { get; set; }
        public string Key { get { return UserId.ToString(); } set { } }
        public TrackingState TrackingState { get; set; }
        public ICollection<string> ModifiedProperties { get; set; }
    }

    [Serializable]
    [JsonObject(IsReference = true)]
    [EntityInfoAttribute(PropertyKeyName = "IdMyCompanyChange", PropertyDefaultText = "ReturnUrl")]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Table("MyCompanyChange", Schema = "dbo")]
    [NotMapped]
    public class MyCompanyChange : ITrackable, IMyEntity
    {
        [DataMember]
        public int IdMyCompanyChange { get; set; }
        [DataMember]
        public string ReturnUrl { get; set; }
        /// <summary>
        /// Nullable, so the form can hold no company Guid.
        /// </summary>
        [DataMember]
        public Guid? GuidCurrentCompany { get; set; }
        /// <summary>
        /// Carries the company object beside its Guid; PropertyNames has no entry for it.
        /// </summary>
        [DataMember]
        public secCompany CurrentCompany { get; set; }

        public struct PropertyNames
        {
            public static readonly string IdMyCompanyChange = "IdMyCompanyChange";
            public static readonly string ReturnUrl = "ReturnUrl";
            public static readonly string GuidCurrentCompany = "GuidCurrentCompany";
        }

        public MyCompanyChange()
        {
            this.ModifiedProperties = new List<string>();
        }

        public UserInfo CreatedByUser { get; set; }
        /// <summary>
        /// The integer id as text, so id 7 gives "7"; as in the other two forms, assignments are
        /// ignored.
        /// </summary>
        public string Key { get { return IdMyCompanyChange.ToString(); } set { } }
        public TrackingState TrackingState { get; set; }
        public ICollection<string> ModifiedProperties { get; set; }
    }
}
