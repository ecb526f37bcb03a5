/*
 * Carries one role-module-permission link between the API and its business object, with nullable
 * values and their text forms. One Bind overload copies fields in from a business object, and the
 * other copies them from another model. GetBusinessObject copies them back out and adds reference
 * objects built from the foreign keys. GetBusinessObject also writes the Fk properties on this
 * model, so calling it changes this model's state. The IsAllowedText and BytesText getters return
 * their stored override text when it is present and otherwise format the typed value.
 */
#region NameSpaces
using System;
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Api.Models;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;
#endregion

namespace SOLLAVO.Core.Security.Api.Models.secRoleModulePermissions
{
public class secRoleModulePermissionModel :ModelBase
    {
        /// <summary>
        /// When this is non-empty, the IsAllowedText getter returns it in place of the formatted
        /// IsAllowed value; nothing here parses it back into IsAllowed.
        /// </summary>
        public string _IsAllowedText = null;
        public string _BytesText = null;
        /// <summary>
        /// Binding right away sets BusinessObjectObject and every field, so the argument must be
        /// non-null; Bind reads its members straight away.
        /// </summary>
        public secRoleModulePermissionModel(SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission resultObj)
        {
            Bind(resultObj);
        }

        public secRoleModulePermissionModel()
        { }

        public override string Id
        {
            // An unset GuidModule gives an empty string, because Nullable<Guid>.ToString returns
            // "" when there is no value.
            get { return GuidModule.ToString(); }
            // Null or empty text clears GuidModule; Guid.Parse throws on malformed text.
            set { GuidModule = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        /// <summary>
        /// Bytes of 12 gives "12"; a null Bytes gives "".
        /// </summary>
        public override string ToString()
        {
            if (this.Bytes != null) return this.Bytes.ToString();
            else return "";
        } // ToString()

        
        public DateTime? UpdatedDate { get; set; } 
		
		/// <summary>
		/// The "s" sortable format keeps the time to the second, so this text round-trips through
		/// the setter. Empty input leaves the current value. Convert.ToDateTime parses with the
		/// current culture and throws on text it cannot read.
		/// </summary>
		public string UpdatedDateText 
		{
			get
			{ if (UpdatedDate!=null) return UpdatedDate.Value.ToString("s");
			else return string.Empty ; }
			set
			{ if (!String.IsNullOrEmpty(value)) this.UpdatedDate = Convert.ToDateTime(value);}
		}
		  
		public DateTime? CreatedDate { get; set; } 
		
		public string CreatedDateText 
		{
			// The culture's short date format drops the time, so writing this text back stores
			// midnight of that day.
			get
			{ if (CreatedDate!=null) return CreatedDate.Value.ToShortDateString();
			else return string.Empty ; }
			set
			{ if (!String.IsNullOrEmpty(value)) this.CreatedDate = Convert.ToDateTime(value);}
		}
        
        [Common.Entities.Metadata.SystemPropertyAttribute]
        public Guid? GuidModule { get; set; } 

        [Common.Entities.Metadata.SystemPropertyAttribute]
        public Guid? GuidRole { get; set; } 

        [Common.Entities.Metadata.SystemPropertyAttribute]
        public Guid? GuidPermission { get; set; } 
		  
		public Guid? UpdatedBy { get; set; } 
		  
		public Guid? CreatedBy { get; set; } 
		  
		public bool? IsAllowed { get; set; } 
		
		/// <summary>
		/// For example, IsAllowed true with no override gives "True". Setting this text leaves
		/// IsAllowed unchanged.
		/// </summary>
		public string IsAllowedText 
		{
			get
			{ if (string.IsNullOrEmpty( _IsAllowedText ) )
			{ if (IsAllowed!=null) return IsAllowed.ToString();
			else return string.Empty ; }
			else
			{ return this._IsAllowedText ; } }
			set { this._IsAllowedText = value; }
		}
		  
		public int? Bytes { get; set; } 
		
		/// <summary>
		/// Works like IsAllowedText: override text first, then Bytes formatted, then "".
		/// </summary>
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
		  
        /// <summary>
        /// GetBusinessObject fills this from GuidModule when it is empty. Binding from a business
        /// object sets it, together with FksecModuleText, only when secModule is loaded.
        /// </summary>
        public Guid? FksecModule { get; set; }
        public string FksecModuleText { get; set; }

        public Guid? FksecRole { get; set; }
        public string FksecRoleText { get; set; }

        public Guid? FksecPermission { get; set; }
        public string FksecPermissionText { get; set; }
		  


		/// <summary>
		/// Copies only the typed values. The Fk keys and their texts, the override texts and
		/// BusinessObjectObject stay as they were on this model.
		/// </summary>
		public void Bind(secRoleModulePermissionModel model)
		{
            this.UpdatedDate = model.UpdatedDate;
            this.CreatedDate = model.CreatedDate;
            this.GuidModule = model.GuidModule;
            this.GuidRole = model.GuidRole;
            this.GuidPermission = model.GuidPermission;
            this.UpdatedBy = model.UpdatedBy;
            this.CreatedBy = model.CreatedBy;
            this.IsAllowed = model.IsAllowed;
            this.Bytes = model.Bytes;
			
		} // Bind(secRoleModulePermissionModel model)

		/// <summary>
		/// Null values are skipped, so those properties keep whatever a new business object starts
		/// with.
		/// </summary>
		public SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission GetBusinessObject()
		{
			SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission businessObject = new SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission();
            if (this.UpdatedDate != null) if (this.UpdatedDate != null) businessObject.UpdatedDate = this.UpdatedDate;
            if (this.CreatedDate != null) if (this.CreatedDate != null) businessObject.CreatedDate = this.CreatedDate;
            if (this.GuidModule != null) businessObject.GuidModule = (Guid)this.GuidModule;
            if (this.GuidRole != null) businessObject.GuidRole = (Guid)this.GuidRole;
            if (this.GuidPermission != null) businessObject.GuidPermission = (Guid)this.GuidPermission;
            if (this.UpdatedBy != null) businessObject.UpdatedBy = this.UpdatedBy;
            if (this.CreatedBy != null) businessObject.CreatedBy = this.CreatedBy;
            if (this.IsAllowed != null) businessObject.IsAllowed = this.IsAllowed;
            if (this.Bytes != null) businessObject.Bytes = this.Bytes;
			
			
            // This assignment stays on this model, so a later change to GuidModule no longer
            // reaches FksecModule.
            if (this.GuidModule != null & this.FksecModule == null) this.FksecModule = this.GuidModule;
            
            // Each reference is built only when its key is known, so a model lacking both
            // GuidModule and FksecModule leaves it unset; the same applies to role and permission
            // below.
            if (this.FksecModule != null)
            businessObject.secModule = new SOLLAVO.Core.Security.BusinessObjects.secModule()
            {
            	GuidModule = (Guid)this.FksecModule
            };
			
			
            if (this.GuidRole != null & this.FksecRole == null) this.FksecRole = this.GuidRole;
            
            if (this.FksecRole != null)
            businessObject.secRole = new SOLLAVO.Core.Security.BusinessObjects.secRole()
            {
            	GuidRole = (Guid)this.FksecRole
            };
			
			
            if (this.GuidPermission != null & this.FksecPermission == null) this.FksecPermission = this.GuidPermission;
            
            if (this.FksecPermission != null)
            businessObject.secPermission = new SOLLAVO.Core.Security.BusinessObjects.secPermission()
            {
            	GuidPermission = (Guid)this.FksecPermission
            };
			
			
			return businessObject;
		} // GetBusinessObject()

        /// <summary>
        /// The three keys are copied even when they are empty. The other values are copied only
        /// when non-null, so a null in the source keeps this model's existing value.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secRoleModulePermission businessObject)
        {
        	base.BusinessObjectObject = businessObject;
            if (businessObject.UpdatedDate != null) this.UpdatedDate = businessObject.UpdatedDate;
            if (businessObject.CreatedDate != null) this.CreatedDate = businessObject.CreatedDate;
            this.GuidModule = businessObject.GuidModule;
            this.GuidRole = businessObject.GuidRole;
            this.GuidPermission = businessObject.GuidPermission;
            if (businessObject.UpdatedBy != null) this.UpdatedBy = businessObject.UpdatedBy;
            if (businessObject.CreatedBy != null) this.CreatedBy = businessObject.CreatedBy;
            if (businessObject.IsAllowed != null) this.IsAllowed = businessObject.IsAllowed;
            if (businessObject.Bytes != null) this.Bytes = businessObject.Bytes;
			
			
			// A null Name becomes an empty FksecModuleText. When secModule is not loaded, the Fk
			// values stay as they were.
			if (businessObject.secModule != null) 
            {
        		this.FksecModuleText = businessObject.secModule.Name!= null ? businessObject.secModule.Name.ToString() : "";
        		this.FksecModule = businessObject.secModule.GuidModule;
        	}
			
			
			// The same rule applies to the role, using its RoleName as the display text.
			if (businessObject.secRole != null) 
            {
        		this.FksecRoleText = businessObject.secRole.RoleName!= null ? businessObject.secRole.RoleName.ToString() : "";
        		this.FksecRole = businessObject.secRole.GuidRole;
        	}
			
			
			if (businessObject.secPermission != null) 
            {
        		this.FksecPermissionText = businessObject.secPermission.Name!= null ? businessObject.secPermission.Name.ToString() : "";
        		this.FksecPermission = businessObject.secPermission.GuidPermission;
        	}
			
			
        }

    } // secRoleModulePermissionModel

}
