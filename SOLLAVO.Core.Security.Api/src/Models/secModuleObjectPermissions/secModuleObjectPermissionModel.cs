using System;
using System.Web;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secModuleObjectPermissions
{
	/// <summary>
	/// Implements Presentation model for secModuleObjectPermission Resource API class
	/// </summary>
	public class secModuleObjectPermissionModel : ModelBase
	{
	
		
		public string _BytesText = null;
	
		/// <summary>
		/// Constructor that instantiates and Binds the Model from Business Object
		/// </summary>
		public secModuleObjectPermissionModel(secModuleObjectPermission resultObj) 
		{
			Bind(resultObj);
		}
		/// <summary>
		/// Constructor that instantiates the Model from scrach
		/// </summary>
		public secModuleObjectPermissionModel() 
		{ 

		}

		/// <summary>
		/// Returns/Sets Id of the model as string
		/// </summary>
		public override string Id {
			// With a null GuidModule this returns an empty string rather than throwing.
			get { return GuidModule.ToString(); } 
			// Null or empty text clears GuidModule; Guid.Parse throws on malformed text.
			set { GuidModule = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } 
		} 
		/// <summary>
		/// Overriden ToString -> used in UI for Autocompleteboxes for every model of this type 
		/// </summary>
		public override string ToString() { if(Bytes != null) return Bytes.ToString(); else return "";}
		[SystemProperty]
  		public Guid? GuidModule 
		{ get; set; }
		[SystemProperty]
  		public Guid? GuidBusinessObject 
		{ get; set; }
		[SystemProperty]
  		public Guid? GuidPermission 
		{ get; set; }
  		/// <summary>
		/// Returns/Sets Bytes 
		/// </summary>
  		public int? Bytes 
		{ get; set; }
		/// <summary>
		/// Returns/Sets stringified version of Bytes used in Autocompletes 
		/// </summary>
       	public string BytesText { 
			get {
				// An explicitly set text wins. Assigning null or an empty string falls back to
				// Bytes, e.g. Bytes 5 with no text gives "5".
				if(string.IsNullOrEmpty(_BytesText)) { if(Bytes != null) return Bytes.ToString(); else return string.Empty; }
				else {
					return _BytesText;
				}
			} 
			set {
				_BytesText = value;
			} 
		}		
  		/// <summary>
		/// Returns/Sets CreatedDate 
		/// </summary>
  		public DateTime? CreatedDate 
		{ get; set; }
		/// <summary>
		/// Returns/Sets stringified version of CreatedDate 
		/// </summary>
       	public string CreatedDateText { 
			// The short date follows the current culture, so the same date can read differently
			// between servers.
			get { if(CreatedDate != null) return ((DateTime)CreatedDate).ToShortDateString(); else return string.Empty; } 
			// An empty value leaves CreatedDate unchanged instead of clearing it. Unparseable text
			// throws FormatException.
			set { if(!String.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); } 
		}		
  		/// <summary>
		/// Returns/Sets UpdatedDate 
		/// </summary>
  		public DateTime? UpdatedDate 
		{ get; set; }
		/// <summary>
		/// Returns/Sets stringified version of UpdatedDate in SortableDate format
		/// </summary>
       	public string UpdatedDateText { 
			// The "s" format gives a sortable form such as 2019-03-07T14:05:00 and drops any time
			// zone.
			get { if(UpdatedDate != null) return ((DateTime)UpdatedDate).ToString("s"); else return string.Empty; } 
			// An empty value leaves UpdatedDate unchanged, and bad text throws.
			set { if(!String.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value); } 
		}
 		/// <summary>
		/// FK for secBusinessObject 
		/// </summary>
 		public Guid? FksecBusinessObject 
		{ get; set; }
		public string FksecBusinessObjectText 
		{ get; set; }
 		/// <summary>
		/// FK for secModule 
		/// </summary>
 		public Guid? FksecModule 
		{ get; set; }
		public string FksecModuleText 
		{ get; set; }
 		/// <summary>
		/// FK for secPermission 
		/// </summary>
 		public Guid? FksecPermission 
		{ get; set; }
		public string FksecPermissionText 
		{ get; set; }

		/// <summary>
		/// Binds this Model from another Model
		/// </summary>
		public void Bind(secModuleObjectPermissionModel model) {
			// Only the stored values are copied here; the Fk keys, display texts and _BytesText
			// stay as they were.
			this.GuidModule = model.GuidModule;
			this.GuidBusinessObject = model.GuidBusinessObject;
			this.GuidPermission = model.GuidPermission;
			this.Bytes = model.Bytes;
			this.CreatedDate = model.CreatedDate;
			this.UpdatedDate = model.UpdatedDate;
		}
		/// <summary>
		/// Returns the Business Object secModuleObjectPermission Binded from Presentation Model
		/// </summary>
		public secModuleObjectPermission GetBusinessObject() {
		
			   
			
			
			var businessObject = new secModuleObjectPermission();
			
			
			
			if(GuidModule != null) businessObject.GuidModule = (Guid)GuidModule;
			if(GuidBusinessObject != null) businessObject.GuidBusinessObject = (Guid)GuidBusinessObject;
			if(GuidPermission != null) businessObject.GuidPermission = (Guid)GuidPermission;
			if(Bytes != null) businessObject.Bytes = (int)Bytes;
			if(CreatedDate != null) if(CreatedDate != null) businessObject.CreatedDate = CreatedDate;
			if(UpdatedDate != null) if(UpdatedDate != null) businessObject.UpdatedDate = UpdatedDate;
			
			// An Fk value that is already set wins over the Guid key, so the two can differ in the
			// returned record. This also writes the value back onto the model.
			if(GuidBusinessObject != null && FksecBusinessObject == null) FksecBusinessObject = GuidBusinessObject;
			// If both GuidBusinessObject and FksecBusinessObject are null, the linked record is left
			// unset.
			if(FksecBusinessObject != null) businessObject.secBusinessObject = new secBusinessObject() { GuidBusinessObject = (Guid)FksecBusinessObject};
			if(GuidModule != null && FksecModule == null) FksecModule = GuidModule;
			// Same rule as for the business object: a null GuidModule with no FksecModule leaves
			// the module unset.
			if(FksecModule != null) businessObject.secModule = new secModule() { GuidModule = (Guid)FksecModule};
			if(GuidPermission != null && FksecPermission == null) FksecPermission = GuidPermission;
			// Same rule again: a null GuidPermission with no FksecPermission leaves the permission
			// unset.
			if(FksecPermission != null) businessObject.secPermission = new secPermission() { GuidPermission = (Guid)FksecPermission};
			
			return businessObject;
		}
		
		/// <summary>
		/// Binds this Presentation Model From Business Object from API/UI Presentation layer
		/// </summary>
		public void Bind(secModuleObjectPermission businessObject) {		    	
			// Keeps the source record on the model so later code can get back to it.
			this.BusinessObjectObject = businessObject;			
			
			GuidModule = businessObject.GuidModule;    
			GuidBusinessObject = businessObject.GuidBusinessObject;    
			GuidPermission = businessObject.GuidPermission;    
			// A null value in the record leaves the model's current Bytes, CreatedDate and
			// UpdatedDate in place.
			if(businessObject.Bytes != null) Bytes = (int)businessObject.Bytes;
			if(businessObject.CreatedDate != null) CreatedDate = (DateTime)businessObject.CreatedDate;
			if(businessObject.UpdatedDate != null) UpdatedDate = (DateTime)businessObject.UpdatedDate;
			
			if(businessObject.secBusinessObject != null) {
				// A missing name becomes an empty string, so the display text is never null once
				// the linked record is present.
				FksecBusinessObjectText = businessObject.secBusinessObject.Name != null ? businessObject.secBusinessObject.Name.ToString() : "";
				FksecBusinessObject =  businessObject.secBusinessObject.GuidBusinessObject;
			}
			if(businessObject.secModule != null) {
				FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
				FksecModule =  businessObject.secModule.GuidModule;
			}
			if(businessObject.secPermission != null) {
				FksecPermissionText = businessObject.secPermission.Name != null ? businessObject.secPermission.Name.ToString() : "";
				FksecPermission =  businessObject.secPermission.GuidPermission;
			}
			
		}	
	}
}
