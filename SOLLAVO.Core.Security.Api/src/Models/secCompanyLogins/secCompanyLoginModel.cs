/*
 * Carries a company's sign-in settings between the API and the secCompanyLogin record: one
 * nullable flag per outside provider, each with a text form, plus the Microsoft client id and
 * secret. Bind(businessObject) loads a record, copying only the values the record holds, and takes
 * the company reference and its display name from the loaded secCompany. GetBusinessObject goes
 * the other way: it trims text, drops tabs and always attaches a company reference built from
 * FksecCompany or, failing that, GuidCompany. The Text overrides live only in this object and are
 * never written to the record.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secCompanyLogins
{
    /// <summary>
    /// API model for which outside sign-in providers a company allows, plus the Microsoft client
    /// settings.
    /// </summary>
    public class secCompanyLoginModel : SOLLAVO.Core.Api.Models.ModelBase
    {
        
        #region Constructors
        
        /// <summary>
        /// Raw text overrides for the provider flags. A non-empty override is returned by the
        /// matching Text getter in place of the flag.
        /// </summary>
        public string _MicrosoftText = null;
        
        /// <summary>
        /// No method here parses an override back into its flag, so setting GoogleText to "True"
        /// leaves Google unchanged.
        /// </summary>
        public string _GoogleText = null;
        
        public string _LinkedInText = null;
        
        public string _FacebookText = null;
        
        public string _YahooText = null;
        
        public string _TwitterText = null;
        
        /// <summary>
        /// Bind reads businessObject without a null check, so passing null throws.
        /// </summary>
        public secCompanyLoginModel( SOLLAVO.Core.Security.BusinessObjects.secCompanyLogin resultObj )
        {
            Bind( resultObj );
        }

        public secCompanyLoginModel()
        {
        }
        #endregion
        /// <summary>
        /// Id is the text form of GuidCompanyLogin, which is an empty string while that Guid is
        /// null. The setter clears the key on null or empty text, and Guid.Parse throws on
        /// malformed text.
        /// </summary>
        public override string Id 
        { 
            get 
            { 
                return GuidCompanyLogin.ToString(); 
            } 
            set 
            { 
                GuidCompanyLogin = string.IsNullOrEmpty( value ) ? null : Guid.Parse( value ); 
            } 
        }

        /// <summary>
        /// The display text is the Microsoft client id, or an empty string when it is unset.
        /// </summary>
        public override string ToString ()
        {
            if ( MicrosoftClientId != null ) 
                return MicrosoftClientId.ToString();
            else 
                return "";
        }

        #region Properties

        [SystemProperty]
        public Guid? GuidCompanyLogin { get; set; }        
        
        /// <summary>
        /// This field is not nullable, so an unset value is Guid.Empty rather than null.
        /// </summary>
        public Guid GuidCompany { get; set; }        
        
        public bool? Microsoft { get; set; }        
        /// <summary>
        /// The Text getters print "True" or "False" when the flag is set. When the flag is unset
        /// and there is no override, they return an empty string.
        /// </summary>
        public string MicrosoftText 
        { 
            get 
            {
                // An empty string counts as no override, so assigning "" to MicrosoftText brings
                // back the flag's own text. For example, with Microsoft set to true and an
                // override of "Yes", the getter returns "Yes" until the override is cleared, and
                // "True" after that.
                if ( string.IsNullOrEmpty( _MicrosoftText ) )
                {
                    if ( Microsoft.HasValue ) 
                        return Microsoft.ToString(); 
                    else 
                        return string.Empty;
                }
                else
                {
                    return _MicrosoftText;
                }
            } 
            set 
            {
                _MicrosoftText = value;
            } 
        }

        /// <summary>
        /// GoogleText, LinkedInText, FacebookText, YahooText and TwitterText follow the same
        /// override rule as MicrosoftText, each over its own flag and its own raw field.
        /// </summary>
        public bool? Google { get; set; }        
        public string GoogleText 
        { 
            get 
            {
                if ( string.IsNullOrEmpty( _GoogleText ) )
                {
                    if ( Google.HasValue ) 
                        return Google.ToString(); 
                    else 
                        return string.Empty;
                }
                else
                {
                    return _GoogleText;
                }
            } 
            set 
            {
                _GoogleText = value;
            } 
        }

        public bool? LinkedIn { get; set; }        
        public string LinkedInText 
        { 
            get 
            {
                if ( string.IsNullOrEmpty( _LinkedInText ) )
                {
                    if ( LinkedIn.HasValue ) 
                        return LinkedIn.ToString(); 
                    else 
                        return string.Empty;
                }
                else
                {
                    return _LinkedInText;
                }
            } 
            set 
            {
                _LinkedInText = value;
            } 
        }

        public bool? Facebook { get; set; }        
        public string FacebookText 
        { 
            get 
            {
                if ( string.IsNullOrEmpty( _FacebookText ) )
                {
                    if ( Facebook.HasValue ) 
                        return Facebook.ToString(); 
                    else 
                        return string.Empty;
                }
                else
                {
                    return _FacebookText;
                }
            } 
            set 
            {
                _FacebookText = value;
            } 
        }

        public bool? Yahoo { get; set; }        
        public string YahooText 
        { 
            get 
            {
                if ( string.IsNullOrEmpty( _YahooText ) )
                {
                    if ( Yahoo.HasValue ) 
                        return Yahoo.ToString(); 
                    else 
                        return string.Empty;
                }
                else
                {
                    return _YahooText;
                }
            } 
            set 
            {
                _YahooText = value;
            } 
        }

        public bool? Twitter { get; set; }        
        public string TwitterText 
        { 
            get 
            {
                if ( string.IsNullOrEmpty( _TwitterText ) )
                {
                    if ( Twitter.HasValue ) 
                        return Twitter.ToString(); 
                    else 
                        return string.Empty;
                }
                else
                {
                    return _TwitterText;
                }
            } 
            set 
            {
                _TwitterText = value;
            } 
        }

        
        /// <summary>
        /// This is also the display text returned by ToString. GetBusinessObject trims it and
        /// removes its tabs before storing it.
        /// </summary>
        public string MicrosoftClientId { get; set; }        
        
        /// <summary>
        /// Bind copies this value as stored, while GetBusinessObject trims it and strips its tabs,
        /// so a loaded and then saved value can differ by surrounding whitespace.
        /// </summary>
        public string MicrosoftClientSecret { get; set; }        
        #endregion

        #region Foreign Properties
        
        /// <summary>
        /// Bind fills FksecCompany only from a loaded secCompany. GetBusinessObject copies
        /// GuidCompany into it when it is null. Once it is set, later changes to GuidCompany no
        /// longer change the reference that is built.
        /// </summary>
        public Guid? FksecCompany {get; set;}
        public string FksecCompanyText {get; set;}
        
        #endregion

        #region BindEntity

        /// <summary>
        /// Copies the typed fields from another model. It does not copy the Text overrides or
        /// FksecCompany.
        /// </summary>
        public void Bind(secCompanyLoginModel model)
        {
            // Every typed field is overwritten, nulls included. Bind(businessObject), by contrast,
            // skips values the record does not hold.
            this.GuidCompanyLogin = model.GuidCompanyLogin;
            this.GuidCompany = model.GuidCompany;
            this.Microsoft = model.Microsoft;
            this.Google = model.Google;
            this.LinkedIn = model.LinkedIn;
            this.Facebook = model.Facebook;
            this.Yahoo = model.Yahoo;
            this.Twitter = model.Twitter;
            this.MicrosoftClientId = model.MicrosoftClientId;
            this.MicrosoftClientSecret = model.MicrosoftClientSecret;
        }
        
        /// <summary>
        /// Unlike the other models, this always attaches a company reference.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secCompanyLogin GetBusinessObject()
        {
            // The record starts out fresh, so any flag or text left null here keeps whatever
            // default the new record has.
            SOLLAVO.Core.Security.BusinessObjects.secCompanyLogin result = new SOLLAVO.Core.Security.BusinessObjects.secCompanyLogin();
            if ( GuidCompanyLogin.HasValue )
                result.GuidCompanyLogin = GuidCompanyLogin.Value;
            // A non-nullable Guid never equals null, so this branch always runs and an unset
            // GuidCompany is stored as Guid.Empty.
            if ( GuidCompany != null )
                result.GuidCompany = GuidCompany;
            if ( Microsoft.HasValue )
                result.Microsoft = Microsoft.Value;
            if ( Google.HasValue )
                result.Google = Google.Value;
            if ( LinkedIn.HasValue )
                result.LinkedIn = LinkedIn.Value;
            if ( Facebook.HasValue )
                result.Facebook = Facebook.Value;
            if ( Yahoo.HasValue )
                result.Yahoo = Yahoo.Value;
            if ( Twitter.HasValue )
                result.Twitter = Twitter.Value;
            // Trim removes outer whitespace and Replace removes inner tabs as well, so " ab\tc "
            // is stored as "abc".
            if ( MicrosoftClientId != null )
                result.MicrosoftClientId = MicrosoftClientId.Trim().Replace("\t",string.Empty);
            if ( MicrosoftClientSecret != null )
                result.MicrosoftClientSecret = MicrosoftClientSecret.Trim().Replace("\t",string.Empty);
            // FksecCompany is filled from GuidCompany when it is missing, so Value below always
            // has a value.
            if ( GuidCompany != null )
                if ( !FksecCompany.HasValue )
                    FksecCompany = GuidCompany; 
            // The reference can differ from result.GuidCompany. With GuidCompany A and
            // FksecCompany B, the record holds A and secCompany holds B. When both are unset, the
            // reference carries Guid.Empty.
            result.secCompany = new SOLLAVO.Core.Security.BusinessObjects.secCompany(){GuidCompany = FksecCompany.Value};
            return result;
            
        }
        
        
        /// <summary>
        /// BusinessObjectObject is set before any field is read. Values the record leaves null do
        /// not clear the model, so binding into a model whose Google is true, from a record whose
        /// Google is null, keeps true.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secCompanyLogin businessObject)
        {
            base.BusinessObjectObject = businessObject;
            // Both keys are copied directly, so the record must carry them.
            this.GuidCompanyLogin = businessObject.GuidCompanyLogin;
            this.GuidCompany = businessObject.GuidCompany;
            if ( businessObject.Microsoft.HasValue )
                this.Microsoft = businessObject.Microsoft.Value;
            if ( businessObject.Google.HasValue )
                this.Google = businessObject.Google.Value;
            if ( businessObject.LinkedIn.HasValue )
                this.LinkedIn = businessObject.LinkedIn.Value;
            if ( businessObject.Facebook.HasValue )
                this.Facebook = businessObject.Facebook.Value;
            if ( businessObject.Yahoo.HasValue )
                this.Yahoo = businessObject.Yahoo.Value;
            if ( businessObject.Twitter.HasValue )
                this.Twitter = businessObject.Twitter.Value;
            if ( businessObject.MicrosoftClientId != null )
                this.MicrosoftClientId = businessObject.MicrosoftClientId;
            if ( businessObject.MicrosoftClientSecret != null )
                this.MicrosoftClientSecret = businessObject.MicrosoftClientSecret;
            // When the record has no loaded company, FksecCompany and FksecCompanyText keep their
            // earlier values, which are null on a new model.
            if ( businessObject.secCompany != null )
            {
                // The display text is the company's Name, or an empty string when Name is null.
                this.FksecCompanyText = businessObject.secCompany.Name != null ? businessObject.secCompany.Name.ToString() : "";
                this.FksecCompany = businessObject.secCompany.GuidCompany;
            }
        }
        #endregion
    }
}
