/*
 * Converts external sign-in account records between the API model and the stored business object.
 * Bind(record) copies the record's fields and the linked provider, user and file display names
 * into the model, and it keeps the model's values where the record holds null. GetBusinessObject
 * builds a new record with trimmed, tab-free text. It adds key-only provider, user and file links
 * when a key is known, and it writes the fallback keys back into the model's Fk fields.
 * PropertyNames supplies constant property names. The boolean and Bytes text properties return a
 * text override set by the client ahead of the typed value.
 */
#region NameSpaces
using System;
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Api.Models;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;
#endregion

namespace SOLLAVO.Core.Security.Api.Models.secUser_LoginProviders
{
/// <summary>
/// Maps a user's external sign-in account; the key is GuidUserLoginProvider and the account links
/// to a provider, a user and a file.
/// </summary>
public class secUser_LoginProvidersModel :ModelBase
    {
    /// <summary>The names of the model's properties, for filters and field lists.</summary>
    public struct PropertyNames
    {
        /// <summary>
        /// Each constant is spelled exactly like the property it names, so it can stand in for a
        /// literal property name in filters and field lists.
        /// </summary>
        public const string AccessToken = "AccessToken";
        public const string AvatarUrl = "AvatarUrl";
        public const string Bytes = "Bytes";
        public const string CreatedDate = "CreatedDate";
        public const string Email = "Email";
        public const string FavoriteName = "FavoriteName";
        public const string FirstName = "FirstName";
        public const string GuidFile = "GuidFile";
        public const string GuidLoginProvider = "GuidLoginProvider";
        public const string GuidUser = "GuidUser";
        public const string GuidUserLoginProvider = "GuidUserLoginProvider";
        public const string IdUserProvider = "IdUserProvider";
        public const string IsEmailValid = "IsEmailValid";
        public const string LastName = "LastName";
        public const string UpdatedDate = "UpdatedDate";
        public const string UrlProfile = "UrlProfile";
        public const string UserName = "UserName";
        /// <summary>
        /// The last three match the record's link properties, which the model itself carries as the
        /// FksecLoginProvider, FksecUser and FksecFile pairs.
        /// </summary>
        public const string secFile = "secFile";
        public const string secLoginProvider = "secLoginProvider";
        public const string secUser = "secUser";
    }

        /// <summary>
        /// These fields back the text overrides, and while one is null or empty its Text property
        /// falls back to the typed value.
        /// </summary>
        public string _IsEmailValidText = null;
        public string _BytesText = null;
        public string _IsDeletedText = null;
        /// <summary>
        /// Builds the model through Bind, so the key, the fields and any loaded link names come
        /// straight from the record.
        /// </summary>
        public secUser_LoginProvidersModel(SOLLAVO.Core.Security.BusinessObjects.secUser_LoginProviders resultObj)
        {
            Bind(resultObj);
        }

        /// <summary>
        /// Leaves everything null, so GetBusinessObject on a fresh model sets no fields and builds
        /// no links.
        /// </summary>
        public secUser_LoginProvidersModel()
        { }

        public override string Id
        {
            // A null key gives an empty string.
            get { return GuidUserLoginProvider.ToString(); }
            // Null or empty text clears the key, and Guid.Parse throws a FormatException on
            // malformed text.
            set { GuidUserLoginProvider = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        public override string ToString()
        {
            // Display form is the profile URL, or an empty string when none is set.
            if (this.UrlProfile != null) return this.UrlProfile.ToString();
            else return "";
        } // ToString()

        
		  
		public string UrlProfile { get; set; } 
		  
		public string UserName { get; set; } 
		  
		public string FavoriteName { get; set; } 
		  
		public string FirstName { get; set; } 
		  
		public string LastName { get; set; } 
		  
		public string Email { get; set; } 
		  
		public bool? IsEmailValid { get; set; } 
		
		public string IsEmailValidText 
		{
			// If the override is set to "yes", the getter returns "yes" while IsEmailValid stays
			// null, and GetBusinessObject stores no value.
			get
			{ if (string.IsNullOrEmpty( _IsEmailValidText ) )
			{ if (IsEmailValid!=null) return IsEmailValid.ToString();
			else return string.Empty ; }
			else
			{ return this._IsEmailValidText ; } }
			set { this._IsEmailValidText = value; }
		}
		  
		public Guid? GuidUser { get; set; } 

        /// <summary>
        /// This key backs Id and is the only field here marked as a system property.
        /// </summary>
        [Common.Entities.Metadata.SystemPropertyAttribute]
        public Guid? GuidUserLoginProvider { get; set; } 
		  
		public Guid? GuidLoginProvider { get; set; } 
		  
		public string IdUserProvider { get; set; } 
		  
		public int? Bytes { get; set; } 
		
		public string BytesText 
		{
			// With Bytes at 5 and no override, the getter gives "5". An override of "abc" is
			// returned as is and does not change Bytes.
			get
			{ if (string.IsNullOrEmpty( _BytesText ) )
			{ if (Bytes!=null) return Bytes.ToString();
			else return string.Empty ; }
			else
			{ return this._BytesText ; } }
			set { this._BytesText = value; }
		}
		  
		public DateTime? CreatedDate { get; set; } 
		
		public string CreatedDateText 
		{
			// The short date form drops the time of day and follows the current culture.
			get
			{ if (CreatedDate!=null) return CreatedDate.Value.ToShortDateString();
			else return string.Empty ; }
			// Empty input leaves CreatedDate unchanged. Other text goes through Convert.ToDateTime
			// under the current culture and throws if it cannot be read.
			set
			{ if (!String.IsNullOrEmpty(value)) this.CreatedDate = Convert.ToDateTime(value);}
		}
		  
		public DateTime? UpdatedDate { get; set; } 
		
		public string UpdatedDateText 
		{
			// The "s" format gives a sortable yyyy-MM-ddTHH:mm:ss text that keeps the time of day.
			get
			{ if (UpdatedDate!=null) return UpdatedDate.Value.ToString("s");
			else return string.Empty ; }
			// Empty input leaves UpdatedDate unchanged, and text that cannot be read throws.
			set
			{ if (!String.IsNullOrEmpty(value)) this.UpdatedDate = Convert.ToDateTime(value);}
		}
		  
		public Guid? GuidFile { get; set; } 
		  
		public string AccessToken { get; set; } 
		  
		public string AvatarUrl { get; set; } 
		  
		public bool? IsDeleted { get; set; } 
		
		/// <summary>
		/// Text set here overrides IsDeleted on read and is not converted back, so it does not
		/// change what GetBusinessObject stores.
		/// </summary>
		public string IsDeletedText 
		{
			get
			{ if (string.IsNullOrEmpty( _IsDeletedText ) )
			{ if (IsDeleted!=null) return IsDeleted.ToString();
			else return string.Empty ; }
			else
			{ return this._IsDeletedText ; } }
			set { this._IsDeletedText = value; }
		}
		  
        /// <summary>
        /// Each Fk pair holds a linked record's key and display text. Bind fills both from a loaded
        /// link, and GetBusinessObject uses only the key.
        /// </summary>
        public Guid? FksecLoginProvider { get; set; }
        public string FksecLoginProviderText { get; set; }

        public Guid? FksecUser { get; set; }
        public string FksecUserText { get; set; }

        public Guid? FksecFile { get; set; }
        public string FksecFileText { get; set; }
		  


		/// <summary>
		/// Model-to-model copy that leaves Fk fields and text overrides untouched.
		/// </summary>
		public void Bind(secUser_LoginProvidersModel model)
		{
            // Every stored field is copied, nulls included, so this replaces the model's values
            // rather than merging them, unlike Bind(record).
            this.UrlProfile = model.UrlProfile;
            this.UserName = model.UserName;
            this.FavoriteName = model.FavoriteName;
            this.FirstName = model.FirstName;
            this.LastName = model.LastName;
            this.Email = model.Email;
            this.IsEmailValid = model.IsEmailValid;
            this.GuidUser = model.GuidUser;
            this.GuidUserLoginProvider = model.GuidUserLoginProvider;
            this.GuidLoginProvider = model.GuidLoginProvider;
            this.IdUserProvider = model.IdUserProvider;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
            this.GuidFile = model.GuidFile;
            this.AccessToken = model.AccessToken;
            this.AvatarUrl = model.AvatarUrl;
            this.IsDeleted = model.IsDeleted;
			
		} // Bind(secUser_LoginProvidersModel model)

		public SOLLAVO.Core.Security.BusinessObjects.secUser_LoginProviders GetBusinessObject()
		{
			// Each call returns a new record, and only non-null model fields are written to it.
			SOLLAVO.Core.Security.BusinessObjects.secUser_LoginProviders businessObject = new SOLLAVO.Core.Security.BusinessObjects.secUser_LoginProviders();
            // Every text field is trimmed and stripped of tabs before it is stored, the access
            // token included; any tab inside the token is removed as well.
            if (this.UrlProfile != null) businessObject.UrlProfile = this.UrlProfile.Trim().Replace("\t",string.Empty);
            if (this.UserName != null) businessObject.UserName = this.UserName.Trim().Replace("\t",string.Empty);
            if (this.FavoriteName != null) businessObject.FavoriteName = this.FavoriteName.Trim().Replace("\t",string.Empty);
            if (this.FirstName != null) businessObject.FirstName = this.FirstName.Trim().Replace("\t",string.Empty);
            if (this.LastName != null) businessObject.LastName = this.LastName.Trim().Replace("\t",string.Empty);
            if (this.Email != null) businessObject.Email = this.Email.Trim().Replace("\t",string.Empty);
            if (this.IsEmailValid != null) businessObject.IsEmailValid = this.IsEmailValid;
            // GuidUser and GuidFile stay nullable in the record, while the provider keys are cast
            // to Guid.
            if (this.GuidUser != null) businessObject.GuidUser = this.GuidUser;
            // The cast cannot fail, because the null check runs first.
            if (this.GuidUserLoginProvider != null) businessObject.GuidUserLoginProvider = (Guid)this.GuidUserLoginProvider;
            if (this.GuidLoginProvider != null) businessObject.GuidLoginProvider = (Guid)this.GuidLoginProvider;
            if (this.IdUserProvider != null) businessObject.IdUserProvider = this.IdUserProvider.Trim().Replace("\t",string.Empty);
            if (this.Bytes != null) businessObject.Bytes = this.Bytes;
            if (this.CreatedDate != null) if (this.CreatedDate != null) businessObject.CreatedDate = this.CreatedDate;
            if (this.UpdatedDate != null) if (this.UpdatedDate != null) businessObject.UpdatedDate = this.UpdatedDate;
            if (this.GuidFile != null) businessObject.GuidFile = this.GuidFile;
            if (this.AccessToken != null) businessObject.AccessToken = this.AccessToken.Trim().Replace("\t",string.Empty);
            if (this.AvatarUrl != null) businessObject.AvatarUrl = this.AvatarUrl.Trim().Replace("\t",string.Empty);
            if (this.IsDeleted != null) businessObject.IsDeleted = this.IsDeleted;
			
			
			// Unlike the other models, a link is built only when its reference or its own key is
			// present, so missing keys leave the link null instead of throwing.
			if(this.FksecLoginProvider != null | this.GuidLoginProvider!=null)
			{
				// The non-short-circuit & evaluates both sides; an explicit FksecLoginProvider
				// wins over GuidLoginProvider.
				if (this.GuidLoginProvider != null & this.FksecLoginProvider == null) this.FksecLoginProvider = this.GuidLoginProvider;
	
				// The cast holds here: if FksecLoginProvider was null, the test above requires
				// GuidLoginProvider to be non-null, and the fallback has just copied it.
				businessObject.secLoginProvider = new SOLLAVO.Core.Security.BusinessObjects.secLoginProvider()
	            {
	                GuidLoginProvider= (Guid)this.FksecLoginProvider
	            };
			}
			
			
			// For example, GuidUser U with FksecUser null enters the block, sets FksecUser to U
			// and builds a secUser link keyed U. If both are null, no user link is built.
			if(this.FksecUser != null | this.GuidUser!=null)
			{
				if (this.GuidUser != null & this.FksecUser == null) this.FksecUser = this.GuidUser;
	
				businessObject.secUser = new SOLLAVO.Core.Security.BusinessObjects.secUser()
	            {
	                GuidUser= (Guid)this.FksecUser
	            };
			}
			
			
			// The file link follows the same rule, and an explicit FksecFile wins over GuidFile.
			if(this.FksecFile != null | this.GuidFile!=null)
			{
				if (this.GuidFile != null & this.FksecFile == null) this.FksecFile = this.GuidFile;
	
				businessObject.secFile = new SOLLAVO.Core.Security.BusinessObjects.secFile()
	            {
	                GuidFile= (Guid)this.FksecFile
	            };
			}
			
			
			// The Fk fields filled in by the fallbacks stay set on the model after this call. A
			// later change to a Guid field therefore does not move a link that has already been
			// filled.
			return businessObject;
		} // GetBusinessObject()

        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secUser_LoginProviders businessObject)
        {
        	// GuidUserLoginProvider is always taken from the record; every other field is copied
        	// only when the record value is non-null, so existing model values survive.
        	base.BusinessObjectObject = businessObject;
            if (businessObject.UrlProfile != null) this.UrlProfile = businessObject.UrlProfile;
            if (businessObject.UserName != null) this.UserName = businessObject.UserName;
            if (businessObject.FavoriteName != null) this.FavoriteName = businessObject.FavoriteName;
            if (businessObject.FirstName != null) this.FirstName = businessObject.FirstName;
            if (businessObject.LastName != null) this.LastName = businessObject.LastName;
            if (businessObject.Email != null) this.Email = businessObject.Email;
            if (businessObject.IsEmailValid != null) this.IsEmailValid = businessObject.IsEmailValid;
            if (businessObject.GuidUser != null) this.GuidUser = businessObject.GuidUser;
            this.GuidUserLoginProvider = businessObject.GuidUserLoginProvider;
            if (businessObject.GuidLoginProvider != null) this.GuidLoginProvider = businessObject.GuidLoginProvider;
            if (businessObject.IdUserProvider != null) this.IdUserProvider = businessObject.IdUserProvider;
            if (businessObject.Bytes != null) this.Bytes = businessObject.Bytes;
            if (businessObject.CreatedDate != null) this.CreatedDate = businessObject.CreatedDate;
            if (businessObject.UpdatedDate != null) this.UpdatedDate = businessObject.UpdatedDate;
            if (businessObject.GuidFile != null) this.GuidFile = businessObject.GuidFile;
            if (businessObject.AccessToken != null) this.AccessToken = businessObject.AccessToken;
            if (businessObject.AvatarUrl != null) this.AvatarUrl = businessObject.AvatarUrl;
            if (businessObject.IsDeleted != null) this.IsDeleted = businessObject.IsDeleted;
			
			
			// Provider display text is its Name, the user's text is UserName and the file's text
			// is FileName, each set to an empty string when null.
			if (businessObject.secLoginProvider != null) 
            {
        		this.FksecLoginProviderText = businessObject.secLoginProvider.Name!= null ? businessObject.secLoginProvider.Name.ToString() : "";
        		// The Fk key comes from the loaded link and replaces whatever the model held, even
        		// when it differs from GuidLoginProvider.
        		this.FksecLoginProvider = businessObject.secLoginProvider.GuidLoginProvider;
        	}
			
			
			if (businessObject.secUser != null) 
            {
        		this.FksecUserText = businessObject.secUser.UserName!= null ? businessObject.secUser.UserName.ToString() : "";
        		// The user key is taken from the loaded link, separately from GuidUser.
        		this.FksecUser = businessObject.secUser.GuidUser;
        	}
			
			
			if (businessObject.secFile != null) 
            {
        		this.FksecFileText = businessObject.secFile.FileName!= null ? businessObject.secFile.FileName.ToString() : "";
        		// The file key is taken from the loaded link, separately from GuidFile.
        		this.FksecFile = businessObject.secFile.GuidFile;
        	}
			
			
        }

    } // secUser_LoginProvidersModel

}
