/*
 * Maps a menu-form record between its security business object and an API model.
 * Bind(businessObject), also used by the constructor, copies non-null values into the model and
 * picks up the keys and display text of an attached business object, parent form, module and
 * permission. GetBusinessObject builds a new business object, trimming strings and attaching stubs
 * that carry only those keys. FormKey is the one required field and the only string Bind
 * normalises on the way in. The parent link points at another menu form, so forms can nest.
 */
using System;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Models.secMenuForms
{
	/// <summary>
	/// Model class for MenuForm
	/// </summary>
	public class secMenuFormModel: ModelBase
	{	
		/// <summary>
		/// Backing field for BytesText; a non-empty value here is returned in place of the Bytes
		/// number.
		/// </summary>
		public string _BytesText = null;
		/// <summary>
		/// Fills the new model from a business object through Bind.
		/// </summary>
		public secMenuFormModel(SOLLAVO.Core.Security.BusinessObjects.secMenuForm resultObj) 
        {
            Bind(resultObj);
        }
		public secMenuFormModel()
        {
        }
								
		/// <summary>
		/// Key exposed as a string. A null GuidForm reads as "". Null or empty text clears GuidForm;
		/// Guid.Parse throws on malformed text.
		/// </summary>
		public override string Id
        {
            get
            {
                return GuidForm.ToString();
            }
            set
            {
                GuidForm = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }
        /// <summary>
        /// Display text is the Url, or an empty string when Url is null.
        /// </summary>
        public override string ToString()
        {
            if (Url != null)
                return Url.ToString();
            else
                return "";
        }

        
        public string Url { get; set; }
        
        /// <summary>
        /// Marked required through DataAnnotations; Bind(businessObject) never leaves it null.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required()]
        public string FormKey { get; set; }
        
        public string Title { get; set; }
        
        public Guid? GuidModule { get; set; }
        
        public Guid? GuidBusinessObject { get; set; }
        
        public Guid? GuidPermission { get; set; }
        
        /// <summary>
        /// GuidForm is the key behind Id.
        /// </summary>
        [SOLLAVO.Core.Common.Entities.Metadata.SystemProperty()]
        public Guid? GuidForm { get; set; }
        
        public Guid? ParentGuidForm { get; set; }
        
        public string ActionName { get; set; }
        
        public string OverrideApp { get; set; }
        
        public string UseMode { get; set; }
        
        public string LangResource { get; set; }
        
        public int? Bytes { get; set; }
                    
        /// <summary>
        /// Returns a non-empty _BytesText first, then Bytes as digits (2048 gives "2048"), then an
        /// empty string. Setting it does not change Bytes.
        /// </summary>
        public string BytesText
        {
            get { 
				if(string.IsNullOrEmpty(_BytesText))
				if(Bytes.HasValue)
				return Bytes.ToString();
 else return string.Empty; else return _BytesText;  
				}
            set { _BytesText = value; }
        }
                
        public DateTime? CreatedDate { get; set; }
        
        /// <summary>
        /// Reads the date with ToShortDateString, dropping the time and following the current
        /// culture. Null or empty text leaves CreatedDate unchanged. Other text goes through
        /// Convert.ToDateTime, which throws FormatException on text it can't read.
        /// </summary>
        public string CreatedDateText
        {
            get { if(CreatedDate.HasValue)
				return CreatedDate.Value.ToShortDateString();
 else return string.Empty; }
            set { if(!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); }
        }
                
        public DateTime? UpdatedDate { get; set; }
        
        /// <summary>
        /// Reads in the sortable "s" pattern, keeping the time; writes follow the same rules as
        /// CreatedDateText.
        /// </summary>
        public string UpdatedDateText
        {
            get { if(UpdatedDate.HasValue)
				return UpdatedDate.Value.ToString("s");
 else return string.Empty; }
            set { if(!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value); }
        }
        
        /// <summary>
        /// Each Fk key and Text pair describes a related object. Bind(businessObject) fills them
        /// from attached objects, and GetBusinessObject turns the keys into stubs.
        /// </summary>
        public Guid? FksecBusinessObject { get; set; }
        
        public string FksecBusinessObjectText { get; set; } 
        
        /// <summary>
        /// FksecMenuParent pairs with ParentGuidForm, and its text is the parent form's Url rather
        /// than a name.
        /// </summary>
        public Guid? FksecMenuParent { get; set; }
        
        public string FksecMenuParentText { get; set; } 
        
        public Guid? FksecModule { get; set; }
        
        public string FksecModuleText { get; set; } 
        
        public Guid? FksecPermission { get; set; }
        
        public string FksecPermissionText { get; set; } 
        

					

		#region Binding

		/// <summary>
		/// Copies the typed values and strings, key included, from another model. Nulls in the
		/// source overwrite values here, while the BytesText override and the Fk pairs are left as
		/// they were.
		/// </summary>
		public void Bind(secMenuFormModel model)
        {
			Url = model.Url;		
			FormKey = model.FormKey;		
			Title = model.Title;		
			GuidModule = model.GuidModule;		
			GuidBusinessObject = model.GuidBusinessObject;		
			GuidPermission = model.GuidPermission;		
			GuidForm = model.GuidForm;		
			ParentGuidForm = model.ParentGuidForm;		
			ActionName = model.ActionName;		
			OverrideApp = model.OverrideApp;		
			UseMode = model.UseMode;		
			LangResource = model.LangResource;		
			Bytes = model.Bytes;		
			CreatedDate = model.CreatedDate;		
			UpdatedDate = model.UpdatedDate;		
		
        }
		
		/// <summary>
		/// Builds a fresh business object. Null values are skipped, and each string is trimmed and
		/// stripped of every tab, so "Home\tIndex " becomes "HomeIndex".
		/// </summary>
		public SOLLAVO.Core.Security.BusinessObjects.secMenuForm GetBusinessObject()
        {
			
			
			var businessObject = new SOLLAVO.Core.Security.BusinessObjects.secMenuForm();
			
			if(Url != null)
			businessObject.Url = Url.Trim().Replace("\t", string.Empty);
			
			if(FormKey != null)
			businessObject.FormKey = FormKey.Trim().Replace("\t", string.Empty);
			
			if(Title != null)
			businessObject.Title = Title.Trim().Replace("\t", string.Empty);
			
			if(GuidModule.HasValue)
			businessObject.GuidModule = GuidModule;
			
			if(GuidBusinessObject.HasValue)
			businessObject.GuidBusinessObject = GuidBusinessObject;
			
			if(GuidPermission.HasValue)
			businessObject.GuidPermission = GuidPermission;
			
			if(GuidForm.HasValue)
			businessObject.GuidForm = GuidForm.Value;
			
			if(ParentGuidForm.HasValue)
			businessObject.ParentGuidForm = ParentGuidForm;
			
			if(ActionName != null)
			businessObject.ActionName = ActionName.Trim().Replace("\t", string.Empty);
			
			if(OverrideApp != null)
			businessObject.OverrideApp = OverrideApp.Trim().Replace("\t", string.Empty);
			
			if(UseMode != null)
			businessObject.UseMode = UseMode.Trim().Replace("\t", string.Empty);
			
			if(LangResource != null)
			businessObject.LangResource = LangResource.Trim().Replace("\t", string.Empty);
			
			if(Bytes.HasValue)
			businessObject.Bytes = Bytes;
			
			if(CreatedDate.HasValue)
if(CreatedDate.HasValue)
			businessObject.CreatedDate = CreatedDate.Value;
			
			if(UpdatedDate.HasValue)
if(UpdatedDate.HasValue)
			businessObject.UpdatedDate = UpdatedDate.Value;

			
			// Each link below is attached as an object holding only its key. An Fk value takes
			// precedence over the matching Guid property. When only the Guid property is set, it
			// is first copied into the Fk property, so the call changes this model as well.
			if((FksecBusinessObject.HasValue) || (GuidBusinessObject.HasValue))
			{
				if(GuidBusinessObject.HasValue && (!FksecBusinessObject.HasValue))
					FksecBusinessObject = GuidBusinessObject;
				
				businessObject.secBusinessObject= new SOLLAVO.Core.Security.BusinessObjects.secBusinessObject
				{
					GuidBusinessObject = FksecBusinessObject.Value
				};
			}
			
			// The parent link is a menu-form stub keyed by GuidForm. With ParentGuidForm P and no
			// FksecMenuParent, both FksecMenuParent and the stub get P. With FksecMenuParent Q
			// set, the stub gets Q while businessObject.ParentGuidForm stays P.
			if((FksecMenuParent.HasValue) || (ParentGuidForm.HasValue))
			{
				if(ParentGuidForm.HasValue && (!FksecMenuParent.HasValue))
					FksecMenuParent = ParentGuidForm;
				
				businessObject.secMenuParent= new SOLLAVO.Core.Security.BusinessObjects.secMenuForm
				{
					GuidForm = FksecMenuParent.Value
				};
			}
			
			if((FksecModule.HasValue) || (GuidModule.HasValue))
			{
				if(GuidModule.HasValue && (!FksecModule.HasValue))
					FksecModule = GuidModule;
				
				businessObject.secModule= new SOLLAVO.Core.Security.BusinessObjects.secModule
				{
					GuidModule = FksecModule.Value
				};
			}
			
			if((FksecPermission.HasValue) || (GuidPermission.HasValue))
			{
				if(GuidPermission.HasValue && (!FksecPermission.HasValue))
					FksecPermission = GuidPermission;
				
				businessObject.secPermission= new SOLLAVO.Core.Security.BusinessObjects.secPermission
				{
					GuidPermission = FksecPermission.Value
				};
			}
			
			return businessObject;
        } // GetBusinessObject 
		
		/// <summary>
		/// Loads the model from a business object and keeps the source in BusinessObjectObject.
		/// Null values in the source leave the model's values untouched; the key is always
		/// assigned.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secMenuForm businessObject)
        {
			BusinessObjectObject = businessObject;
			
			if(businessObject.Url != null)
			Url = businessObject.Url;
			
			// FormKey is the exception: a null becomes an empty string, and any other value is
			// trimmed and stripped of tabs, matching GetBusinessObject.
			FormKey = businessObject.FormKey != null ? businessObject.FormKey.Trim().Replace("\t", string.Empty) : "";
			
			if(businessObject.Title != null)
			Title = businessObject.Title;
			
			if(businessObject.GuidModule.HasValue)
			GuidModule = businessObject.GuidModule;
			
			if(businessObject.GuidBusinessObject.HasValue)
			GuidBusinessObject = businessObject.GuidBusinessObject;
			
			if(businessObject.GuidPermission.HasValue)
			GuidPermission = businessObject.GuidPermission;
			
			GuidForm = businessObject.GuidForm;
			
			if(businessObject.ParentGuidForm.HasValue)
			ParentGuidForm = businessObject.ParentGuidForm;
			
			if(businessObject.ActionName != null)
			ActionName = businessObject.ActionName;
			
			if(businessObject.OverrideApp != null)
			OverrideApp = businessObject.OverrideApp;
			
			if(businessObject.UseMode != null)
			UseMode = businessObject.UseMode;
			
			if(businessObject.LangResource != null)
			LangResource = businessObject.LangResource;
			
			if(businessObject.Bytes.HasValue)
			Bytes = businessObject.Bytes;
			
			if(businessObject.CreatedDate.HasValue)
				CreatedDate = businessObject.CreatedDate;
			
			if(businessObject.UpdatedDate.HasValue)
				UpdatedDate = businessObject.UpdatedDate;

			
			// A related object that is present sets both its key and its display text, with the
			// text falling back to an empty string when the name is null. An absent one leaves the
			// Fk pair as it was.
			if(businessObject.secBusinessObject != null)
			{
			
				
				FksecBusinessObjectText = businessObject.secBusinessObject.Name != null ? businessObject.secBusinessObject.Name.ToString() : "";
				FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject;
			}
			
			// For the parent form, the display text is its Url.
			if(businessObject.secMenuParent != null)
			{
			
				
				FksecMenuParentText = businessObject.secMenuParent.Url != null ? businessObject.secMenuParent.Url.ToString() : "";
				FksecMenuParent = businessObject.secMenuParent.GuidForm;
			}
			
			if(businessObject.secModule != null)
			{
			
				
				FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
				FksecModule = businessObject.secModule.GuidModule;
			}
			
			if(businessObject.secPermission != null)
			{
			
				
				FksecPermissionText = businessObject.secPermission.Name != null ? businessObject.secPermission.Name.ToString() : "";
				FksecPermission = businessObject.secPermission.GuidPermission;
			}
			
		}
		
		#endregion
		
	}
}
