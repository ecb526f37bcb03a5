using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;


namespace SOLLAVO.Core.Security.BusinessObjects
{
    /*
Tabella:          secCompanyLogin
*/
    /// <summary>
    /// secCompanyLogin
    /// </summary>
    [JsonObject(IsReference = true)]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [System.Serializable]
    [Table(name: "secCompanyLogin", Schema = "dbo")]
    [EntityInfoAttribute(PropertyKeyName = "GuidCompanyLogin", PropertyDefaultText = "MicrosoftClientId", RequiredProperties = "GuidCompany,secCompany", CompanyPropertyName = "GuidCompany")]
    public class secCompanyLogin : ITrackable, IMyEntity
    {
        /// <summary>
        /// Set name is plural, table name singular. They are kept separately.
        /// </summary>
        public static readonly string EntityName = "secCompanyLogin";
        public static readonly string EntitySetName = "secCompanyLogins";

        #region "Properties"
#pragma warning disable 0109 //il warning e' : remove the unnecessary 'new' keyword
        public new struct PropertyNames
        {
            public static readonly string GuidCompanyLogin = "GuidCompanyLogin";
            public static readonly string GuidCompany = "GuidCompany";
            public static readonly string Microsoft = "Microsoft";
            public static readonly string Google = "Google";
            public static readonly string LinkedIn = "LinkedIn";
            public static readonly string Facebook = "Facebook";
            public static readonly string Yahoo = "Yahoo";
            public static readonly string Twitter = "Twitter";
            public static readonly string MicrosoftClientId = "MicrosoftClientId";
            public static readonly string MicrosoftClientSecret = "MicrosoftClientSecret";
            public static readonly string secCompany = "secCompany";
        }
#pragma warning restore 0109

        #endregion
        #region "Constructors"
        public secCompanyLogin(

                    Guid? guidCompanyLogin,
                    string microsoftClientId
         ) : this()
        {
            // Key and MicrosoftClientId are set only when a key is given. With a null key the
            // client id argument is ignored.
            if (guidCompanyLogin != null)
            {
                this.GuidCompanyLogin = guidCompanyLogin.Value;
                this.MicrosoftClientId = microsoftClientId;
            }
        }


        #endregion

        #region "Extended Properties"

        /// <summary>
        /// Key a stringa, di tutti i campi chiave
        /// </summary>
        [NotMapped]
        public String Key
        {
            // The key string is the Guid in its default 36-character hyphenated form. Setting it
            // throws on null or text that is not a Guid.
            get
            {
                System.Text.StringBuilder chiave = new System.Text.StringBuilder();
                chiave.Append(GuidCompanyLogin.ToString()).Append("");
                return chiave.ToString();
            }
            set
            {
                GuidCompanyLogin = Guid.Parse(value);
            }
        }




        /// <summary>
        /// contiene l'utente creatore del documento
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }


        #endregion

        /// <summary>
        /// Returns MicrosoftClientId, the default text, or an empty string, never null.
        /// </summary>
        public override string ToString()
        {
            if (this.MicrosoftClientId != null) return this.MicrosoftClientId.ToString();
            else return string.Empty;
        }


        #region "Costruttori"
        /// <summary>
        /// Starts with an empty list so changed names can be added without a null check.
        /// </summary>
        public secCompanyLogin()
        {
            ModifiedProperties = new List<string>();
        }

        #endregion
        /// <summary>
        /// Assigning a company copies its GuidCompany; clearing the company keeps the key. The
        /// backing field is written directly so the key setter does not replace this object with a
        /// stub.
        /// </summary>
        [DataMember]
        public virtual secCompany secCompany { get { return __secCompany; } set { __secCompany = value; if (value != null) { __GuidCompany = value.GuidCompany; } } }
        private secCompany __secCompany;
        private Guid __GuidCompanyLogin;
        [DataMember]
        ///<summary>
        ///PK GuidCompanyLogin Guid
        ///NN, WK: secCompanyLogin_PK, secCompanyLogin_UniqueConstraint
        ///
        ///</summary> 
        public System.Guid GuidCompanyLogin { get { return __GuidCompanyLogin; } set { __GuidCompanyLogin = value; } }
        private Guid __GuidCompany;
        [DataMember]
        ///<summary>
        ///FK GuidCompany GuidCompany
        /// REFERENCES: secCompany.GuidCompany
        /// Guid
        ///NN: secCompanyLogin_secCompany
        ///Rierimento Azienda
        ///</summary> 
        public System.Guid GuidCompany
        {
            get
            { return __GuidCompany; }
            set
            {
                // With a non-nullable key there is no null branch. A different key replaces a
                // loaded company with a stub holding only that key. The same key keeps it. If no
                // company is loaded, none is created.
                __GuidCompany = value; if (__secCompany != null && __secCompany.GuidCompany != value) { __secCompany = new secCompany() { GuidCompany = value }; }
            }
        }
        private bool? __Microsoft;
        [DataMember]
        ///<summary>
        ///Microsoft bit
        ///NN: secCompanyLogin_Microsoft
        ///CheckBox Attività Microsoft
        /// null=('0')
        ///</summary> 
        public System.Boolean? Microsoft { get { return __Microsoft; } set { __Microsoft = value; } }
        private bool? __Google;
        [DataMember]
        ///<summary>
        ///Google bit
        ///NN: secCompanyLogin_Google
        ///CheckBox Attività Google
        /// null=('0')
        ///</summary> 
        public System.Boolean? Google { get { return __Google; } set { __Google = value; } }
        private bool? __LinkedIn;
        [DataMember]
        ///<summary>
        ///LinkedIn bit
        ///NN: secCompanyLogin_LinkedIn
        ///CheckBox Attività LinkedIn
        /// null=('0')
        ///</summary> 
        public System.Boolean? LinkedIn { get { return __LinkedIn; } set { __LinkedIn = value; } }
        private bool? __Facebook;
        [DataMember]
        ///<summary>
        ///Facebook bit
        ///NN: secCompanyLogin_Facebook
        ///CheckBox Attività Facebook
        /// null=('0')
        ///</summary> 
        public System.Boolean? Facebook { get { return __Facebook; } set { __Facebook = value; } }
        private bool? __Yahoo;
        [DataMember]
        ///<summary>
        ///Yahoo bit
        ///NN: secCompanyLogin_Yahoo
        ///CheckBox Attività Yahoo
        /// null=('0')
        ///</summary> 
        public System.Boolean? Yahoo { get { return __Yahoo; } set { __Yahoo = value; } }
        private bool? __Twitter;
        [DataMember]
        ///<summary>
        ///Twitter bit
        ///NN: secCompanyLogin_Twitter
        ///CheckBox Attività Twitter
        /// null=('0')
        ///</summary> 
        public System.Boolean? Twitter { get { return __Twitter; } set { __Twitter = value; } }
        private string __MicrosoftClientId;
        [DataMember]
        ///<summary>
        ///MicrosoftClientId nvarchar(255)
        ///[ Text ] Chiave di Identifiazione WEB Microsoft 
        /// nvarchar(255)
        ///</summary> 
        public string MicrosoftClientId { get { return __MicrosoftClientId; } set { __MicrosoftClientId = value; } }
        private string __MicrosoftClientSecret;
        [DataMember]
        ///<summary>
        ///MicrosoftClientSecret nvarchar(255)
        ///[ Text ] chiave Segreta Azienda Microsoft
        /// nvarchar(255)
        ///</summary> 
        public string MicrosoftClientSecret { get { return __MicrosoftClientSecret; } set { __MicrosoftClientSecret = value; } }

        /// <summary>
        /// Not mapped, so the tracking state is never stored in the table.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Not stored. Only the parameterless constructor sets this to an empty list.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }


    }
}
