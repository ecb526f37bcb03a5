/*
 * Maps a message-notification record between its security business object and an API model. The
 * constructor that takes a business object runs Bind, which copies non-null values (including
 * titles and descriptions in several languages) plus the keys and names of an attached business
 * object and module. GetBusinessObject reverses the mapping into a new business object, trimming
 * strings and attaching stubs that hold only the related keys. Text properties give Bytes and the
 * two dates a string form.
 */
using System;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Models.secMessageNotifications
{
	/// <summary>
	/// Model class for MessageNotification
	/// </summary>
	public class secMessageNotificationModel: ModelBase
	{	
		/// <summary>
		/// Override for BytesText; a non-empty value here is returned instead of the Bytes number.
		/// </summary>
		public string _BytesText = null;
		/// <summary>
		/// Fills the new model from a business object through Bind.
		/// </summary>
		public secMessageNotificationModel(SOLLAVO.Core.Security.BusinessObjects.secMessageNotification resultObj) 
        {
            Bind(resultObj);
        }
		public secMessageNotificationModel()
        {
        }
								
		/// <summary>
		/// Exposes the key as a string. When GuidMessageNotification is null the getter returns an
		/// empty string. Null or empty text clears GuidMessageNotification; Guid.Parse throws on
		/// malformed text.
		/// </summary>
		public override string Id
        {
            get
            {
                return GuidMessageNotification.ToString();
            }
            set
            {
                GuidMessageNotification = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }
        /// <summary>
        /// Display text is the ActionKey, or an empty string when it is null.
        /// </summary>
        public override string ToString()
        {
            if (ActionKey != null)
                return ActionKey.ToString();
            else
                return "";
        }

        
        /// <summary>
        /// Record key behind Id.
        /// </summary>
        [SOLLAVO.Core.Common.Entities.Metadata.SystemProperty()]
        public Guid? GuidMessageNotification { get; set; }
        
        public Guid? GuidBusinessObject { get; set; }
        
        public string ActionKey { get; set; }
        
        public string TitleMessage { get; set; }
        
        public string Description { get; set; }
        
        public Guid? GuidModule { get; set; }
        
        public string TitleMessage_EN { get; set; }
        
        public string TitleMessage_RU { get; set; }
        
        public string Description_EN { get; set; }
        
        public string Description_RU { get; set; }
        
        public int? Bytes { get; set; }
                    
        /// <summary>
        /// Returns a non-empty _BytesText first, then Bytes as digits, then an empty string.
        /// Assigning text does not parse it into Bytes.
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
        /// Shows only the date part, in the current culture's short format. Empty text leaves
        /// CreatedDate alone. Other text is parsed by Convert.ToDateTime, which throws
        /// FormatException when it fails.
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
        /// Shows date and time in the sortable "s" pattern; writing follows the same rules as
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
        /// Fk key and Text pairs for the related business object and module, filled by
        /// Bind(businessObject) and read by GetBusinessObject.
        /// </summary>
        public Guid? FksecBusinessObject { get; set; }
        
        public string FksecBusinessObjectText { get; set; } 
        
        public Guid? FksecModule { get; set; }
        
        public string FksecModuleText { get; set; } 
        

					

		#region Binding

		/// <summary>
		/// Copies the typed values and strings from another model, key included. Nulls there
		/// overwrite values here, while the BytesText override and the Fk pairs are not copied.
		/// </summary>
		public void Bind(secMessageNotificationModel model)
        {
			GuidMessageNotification = model.GuidMessageNotification;		
			GuidBusinessObject = model.GuidBusinessObject;		
			ActionKey = model.ActionKey;		
			TitleMessage = model.TitleMessage;		
			Description = model.Description;		
			GuidModule = model.GuidModule;		
			TitleMessage_EN = model.TitleMessage_EN;		
			TitleMessage_RU = model.TitleMessage_RU;		
			Description_EN = model.Description_EN;		
			Description_RU = model.Description_RU;		
			Bytes = model.Bytes;		
			CreatedDate = model.CreatedDate;		
			UpdatedDate = model.UpdatedDate;		
		
        }
		
		/// <summary>
		/// Builds a new business object. Null values are skipped, and each string is trimmed and
		/// stripped of all tabs, so " Sa\tved " becomes "Saved".
		/// </summary>
		public SOLLAVO.Core.Security.BusinessObjects.secMessageNotification GetBusinessObject()
        {
			
			
			var businessObject = new SOLLAVO.Core.Security.BusinessObjects.secMessageNotification();
			
			if(GuidMessageNotification.HasValue)
			businessObject.GuidMessageNotification = GuidMessageNotification.Value;
			
			if(GuidBusinessObject.HasValue)
			businessObject.GuidBusinessObject = GuidBusinessObject;
			
			if(ActionKey != null)
			businessObject.ActionKey = ActionKey.Trim().Replace("\t", string.Empty);
			
			if(TitleMessage != null)
			businessObject.TitleMessage = TitleMessage.Trim().Replace("\t", string.Empty);
			
			if(Description != null)
			businessObject.Description = Description.Trim().Replace("\t", string.Empty);
			
			if(GuidModule.HasValue)
			businessObject.GuidModule = GuidModule;
			
			if(TitleMessage_EN != null)
			businessObject.TitleMessage_EN = TitleMessage_EN.Trim().Replace("\t", string.Empty);
			
			if(TitleMessage_RU != null)
			businessObject.TitleMessage_RU = TitleMessage_RU.Trim().Replace("\t", string.Empty);
			
			if(Description_EN != null)
			businessObject.Description_EN = Description_EN.Trim().Replace("\t", string.Empty);
			
			if(Description_RU != null)
			businessObject.Description_RU = Description_RU.Trim().Replace("\t", string.Empty);
			
			if(Bytes.HasValue)
			businessObject.Bytes = Bytes;
			
			if(CreatedDate.HasValue)
if(CreatedDate.HasValue)
			businessObject.CreatedDate = CreatedDate.Value;
			
			if(UpdatedDate.HasValue)
if(UpdatedDate.HasValue)
			businessObject.UpdatedDate = UpdatedDate.Value;

			
			// Links are attached as stubs carrying only a key. The Fk value takes precedence. If
			// only GuidBusinessObject is set, it is copied into FksecBusinessObject first, so the
			// model changes too.
			if((FksecBusinessObject.HasValue) || (GuidBusinessObject.HasValue))
			{
				if(GuidBusinessObject.HasValue && (!FksecBusinessObject.HasValue))
					FksecBusinessObject = GuidBusinessObject;
				
				businessObject.secBusinessObject= new SOLLAVO.Core.Security.BusinessObjects.secBusinessObject
				{
					GuidBusinessObject = FksecBusinessObject.Value
				};
			}
			
			// Same rule for the module: FksecModule first, GuidModule as the fallback, which is
			// written back into FksecModule.
			if((FksecModule.HasValue) || (GuidModule.HasValue))
			{
				if(GuidModule.HasValue && (!FksecModule.HasValue))
					FksecModule = GuidModule;
				
				businessObject.secModule= new SOLLAVO.Core.Security.BusinessObjects.secModule
				{
					GuidModule = FksecModule.Value
				};
			}
			
			return businessObject;
        } // GetBusinessObject 
		
		/// <summary>
		/// Loads from a business object and keeps it in BusinessObjectObject. The key is always
		/// assigned, while null source values leave the model's existing values in place.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secMessageNotification businessObject)
        {
			BusinessObjectObject = businessObject;
			
			GuidMessageNotification = businessObject.GuidMessageNotification;
			
			if(businessObject.GuidBusinessObject.HasValue)
			GuidBusinessObject = businessObject.GuidBusinessObject;
			
			if(businessObject.ActionKey != null)
			ActionKey = businessObject.ActionKey;
			
			if(businessObject.TitleMessage != null)
			TitleMessage = businessObject.TitleMessage;
			
			if(businessObject.Description != null)
			Description = businessObject.Description;
			
			if(businessObject.GuidModule.HasValue)
			GuidModule = businessObject.GuidModule;
			
			if(businessObject.TitleMessage_EN != null)
			TitleMessage_EN = businessObject.TitleMessage_EN;
			
			if(businessObject.TitleMessage_RU != null)
			TitleMessage_RU = businessObject.TitleMessage_RU;
			
			if(businessObject.Description_EN != null)
			Description_EN = businessObject.Description_EN;
			
			if(businessObject.Description_RU != null)
			Description_RU = businessObject.Description_RU;
			
			if(businessObject.Bytes.HasValue)
			Bytes = businessObject.Bytes;
			
			if(businessObject.CreatedDate.HasValue)
				CreatedDate = businessObject.CreatedDate;
			
			if(businessObject.UpdatedDate.HasValue)
				UpdatedDate = businessObject.UpdatedDate;

			
			// An attached object sets both its key and its name as display text, with "" for a
			// null name. When the object is absent, the Fk pair keeps its earlier values.
			if(businessObject.secBusinessObject != null)
			{
			
				
				FksecBusinessObjectText = businessObject.secBusinessObject.Name != null ? businessObject.secBusinessObject.Name.ToString() : "";
				FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject;
			}
			
			// The module is handled the same way, its Name becoming FksecModuleText.
			if(businessObject.secModule != null)
			{
			
				
				FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
				FksecModule = businessObject.secModule.GuidModule;
			}
			
		}
		
		#endregion
		
	}
}
