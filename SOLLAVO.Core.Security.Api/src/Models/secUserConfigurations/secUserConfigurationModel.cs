/*
 * Converts per-user configuration records between the API model and the stored business object, in
 * both directions. The constructor that takes a record calls Bind, which copies the keys, the
 * values and the linked catalog and user display names into the model. GetBusinessObject goes the
 * other way: it builds a new record from the non-null fields and adds key-only catalog and user
 * links. As a side effect, it writes the fallback keys back into the model's Fk fields. The int,
 * boolean and Bytes text properties return a text override set by the client in place of the typed
 * value, and that text is never parsed back.
 */
#region NameSpaces
using System;
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Api.Models;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;
#endregion

namespace SOLLAVO.Core.Security.Api.Models.secUserConfigurations
{
/// <summary>
/// Maps a per-user setting; the setting holds a string, int or boolean value against a catalog
/// entry.
/// </summary>
public class secUserConfigurationModel :ModelBase
    {
        /// <summary>
        /// These fields back the text overrides, and while one is null or empty its Text property
        /// falls back to the typed value.
        /// </summary>
        public string _ValueIntText = null;
        public string _ValueBooleanText = null;
        public string _BytesText = null;
        /// <summary>
        /// Builds the model from a stored record through Bind, so the Fk keys and display texts are
        /// filled in from any links the record has loaded.
        /// </summary>
        public secUserConfigurationModel(SOLLAVO.Core.Security.BusinessObjects.secUserConfiguration resultObj)
        {
            Bind(resultObj);
        }

        /// <summary>
        /// Leaves every property null, so calling GetBusinessObject on a fresh model sets none of
        /// the record's fields and builds no links.
        /// </summary>
        public secUserConfigurationModel()
        { }

        public override string Id
        {
            // The id exposes only the user guid, although GuidReusableCatalog is also a system
            // property of the record.
            get { return GuidUser.ToString(); }
            // Null or empty text clears GuidUser, and Guid.Parse throws a FormatException on
            // malformed text.
            set { GuidUser = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        public override string ToString()
        {
            // Only ValueString is shown, so a setting that holds just an int or a boolean prints
            // as an empty string.
            if (this.ValueString != null) return this.ValueString.ToString();
            else return "";
        } // ToString()

        
        [Common.Entities.Metadata.SystemPropertyAttribute]
        public Guid? GuidUser { get; set; } 

        [Common.Entities.Metadata.SystemPropertyAttribute]
        public Guid? GuidReusableCatalog { get; set; } 
		  
		public string ValueString { get; set; } 
		  
		public int? ValueInt { get; set; } 
		
		public string ValueIntText 
		{
			// An override set through ValueIntText wins over ValueInt when read, and it is never
			// parsed back into ValueInt.
			get
			{ if (string.IsNullOrEmpty( _ValueIntText ) )
			{ if (ValueInt!=null) return ValueInt.ToString();
			else return string.Empty ; }
			else
			{ return this._ValueIntText ; } }
			set { this._ValueIntText = value; }
		}
		  
		public bool? ValueBoolean { get; set; } 
		
		public string ValueBooleanText 
		{
			get
			{ if (string.IsNullOrEmpty( _ValueBooleanText ) )
			{ if (ValueBoolean!=null) return ValueBoolean.ToString();
			else return string.Empty ; }
			else
			{ return this._ValueBooleanText ; } }
			set { this._ValueBooleanText = value; }
		}
		  
		public int? Bytes { get; set; } 
		
		public string BytesText 
		{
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
			// Empty input leaves CreatedDate unchanged rather than clearing it. Other text goes
			// through Convert.ToDateTime under the current culture and throws if it cannot be
			// read.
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
			set
			{ if (!String.IsNullOrEmpty(value)) this.UpdatedDate = Convert.ToDateTime(value);}
		}
		  
        /// <summary>
        /// Each Fk pair holds a linked record's key and display text. Bind fills both from the
        /// record's loaded link, and GetBusinessObject reads only the key to build the link.
        /// </summary>
        public Guid? FksecReusableCatalog { get; set; }
        public string FksecReusableCatalogText { get; set; }

        public Guid? FksecUser { get; set; }
        public string FksecUserText { get; set; }
		  


		/// <summary>
		/// Copies only stored values, nulls included, so this replaces rather than merges. The Fk
		/// fields and the text overrides keep their current values.
		/// </summary>
		public void Bind(secUserConfigurationModel model)
		{
            this.GuidUser = model.GuidUser;
            this.GuidReusableCatalog = model.GuidReusableCatalog;
            this.ValueString = model.ValueString;
            this.ValueInt = model.ValueInt;
            this.ValueBoolean = model.ValueBoolean;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
			
		} // Bind(secUserConfigurationModel model)

		public SOLLAVO.Core.Security.BusinessObjects.secUserConfiguration GetBusinessObject()
		{
			SOLLAVO.Core.Security.BusinessObjects.secUserConfiguration businessObject = new SOLLAVO.Core.Security.BusinessObjects.secUserConfiguration();
            // Keys are cast to a non-nullable Guid only after the null check, so a null key leaves
            // the record's own default in place.
            if (this.GuidUser != null) businessObject.GuidUser = (Guid)this.GuidUser;
            if (this.GuidReusableCatalog != null) businessObject.GuidReusableCatalog = (Guid)this.GuidReusableCatalog;
            // Stored text is trimmed and loses every tab, including inner ones; for example " a\tb
            // " is stored as "ab".
            if (this.ValueString != null) businessObject.ValueString = this.ValueString.Trim().Replace("\t",string.Empty);
            if (this.ValueInt != null) businessObject.ValueInt = this.ValueInt;
            if (this.ValueBoolean != null) businessObject.ValueBoolean = this.ValueBoolean;
            if (this.Bytes != null) businessObject.Bytes = this.Bytes;
            if (this.CreatedDate != null) if (this.CreatedDate != null) businessObject.CreatedDate = this.CreatedDate;
            if (this.UpdatedDate != null) if (this.UpdatedDate != null) businessObject.UpdatedDate = this.UpdatedDate;
			
			
            // Each reference is built only when its key is known, so a model lacking both the
            // catalog key and FksecReusableCatalog leaves it unset, and likewise for the user.
            if (this.GuidReusableCatalog != null & this.FksecReusableCatalog == null) this.FksecReusableCatalog = this.GuidReusableCatalog;
            
            // FksecReusableCatalog stays on the model after this call. A later call keeps that
            // link even if GuidReusableCatalog has changed in the meantime, because the fallback
            // applies only while the Fk value is null.
            if (this.FksecReusableCatalog != null)
            businessObject.secReusableCatalog = new SOLLAVO.Core.Security.BusinessObjects.secReusableCatalog()
            {
            	GuidReusableCatalog = (Guid)this.FksecReusableCatalog
            };
			
			
            // An explicit FksecUser wins over GuidUser. For example, GuidUser U with FksecUser
            // null gives a secUser link keyed U and sets FksecUser to U.
            if (this.GuidUser != null & this.FksecUser == null) this.FksecUser = this.GuidUser;
            
            if (this.FksecUser != null)
            businessObject.secUser = new SOLLAVO.Core.Security.BusinessObjects.secUser()
            {
            	GuidUser = (Guid)this.FksecUser
            };
			
			
			// Each call returns a new record, and BusinessObjectObject on the base is not changed
			// here.
			return businessObject;
		} // GetBusinessObject()

        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secUserConfiguration businessObject)
        {
        	// Guid keys are copied unconditionally, while the other fields keep their model value
        	// when the record holds null.
        	base.BusinessObjectObject = businessObject;
            this.GuidUser = businessObject.GuidUser;
            this.GuidReusableCatalog = businessObject.GuidReusableCatalog;
            if (businessObject.ValueString != null) this.ValueString = businessObject.ValueString;
            if (businessObject.ValueInt != null) this.ValueInt = businessObject.ValueInt;
            if (businessObject.ValueBoolean != null) this.ValueBoolean = businessObject.ValueBoolean;
            if (businessObject.Bytes != null) this.Bytes = businessObject.Bytes;
            if (businessObject.CreatedDate != null) this.CreatedDate = businessObject.CreatedDate;
            if (businessObject.UpdatedDate != null) this.UpdatedDate = businessObject.UpdatedDate;
			
			
			if (businessObject.secReusableCatalog != null) 
            {
        		// The catalog display text is its NameKey, or an empty string when that is null.
        		this.FksecReusableCatalogText = businessObject.secReusableCatalog.NameKey!= null ? businessObject.secReusableCatalog.NameKey.ToString() : "";
        		this.FksecReusableCatalog = businessObject.secReusableCatalog.GuidReusableCatalog;
        	}
			
			
			if (businessObject.secUser != null) 
            {
        		// The user's display text is UserName, or an empty string when that is null.
        		this.FksecUserText = businessObject.secUser.UserName!= null ? businessObject.secUser.UserName.ToString() : "";
        		this.FksecUser = businessObject.secUser.GuidUser;
        	}
			
			
        }

    } // secUserConfigurationModel

}
