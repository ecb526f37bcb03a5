/*
 * Defines the API model for a notification-recipient record: nullable Guid references to the
 * event, user, recipient type and message template, an email capped at 255 characters, audit dates
 * and two navigation objects. GetBusinessObject copies these values into a new business object,
 * which is how the controller's create, update and delete calls pass submitted models to the
 * business layer.
 */
using System;
using System.ComponentModel.DataAnnotations;

#pragma warning disable 1591

namespace SOLLAVO.Core.Security.Api.Models.secEventNotifyTos
{
    using BusinessObjects = global::SOLLAVO.Core.Security.BusinessObjects;

    
    /// <summary>Represents the secEventNotifyTo class model</summary> 
    public partial class secEventNotifyToModel
    {     
		/// <summary> Class constructor</summary>   
        public secEventNotifyToModel() {}
        /// <summary>GuidEventNotifyTo</summary> 
        
        public Guid GuidEventNotifyTo { get; set; }  
                   
        /// <summary>GuidEventNotify</summary> 
        
         public Guid? GuidEventNotify { get; set; } 
			
                  
        /// <summary>GuidUser</summary> 
        
         public Guid? GuidUser { get; set; } 
			
        /// <summary>Email</summary> 
        
        [StringLength(255)]
		
         public string Email { get; set; } 
			
                  
        /// <summary>GuidDestinataryType</summary> 
        
         public Guid? GuidDestinataryType { get; set; } 
			
                  
        /// <summary>GuidMessageTemplate</summary> 
        
         public Guid? GuidMessageTemplate { get; set; } 
			
        /// <summary>Bytes</summary> 
        
         public Int32? Bytes { get; set; } 
			
        /// <summary>CreatedDate</summary> 
        
         public DateTime? CreatedDate { get; set; } 
			
        /// <summary>UpdatedDate</summary> 
        
         public DateTime? UpdatedDate { get; set; } 
			        /// <summary>secEventNotify</summary>
        public SOLLAVOCoreSecurityModel.secEventNotify secEventNotify { get; set; }
		        /// <summary>secReusableCatalogValue</summary>
        public SOLLAVOCoreSecurityModel.secReusableCatalogValue secReusableCatalogValue { get; set; }
		
            
        /// <summary>
        /// Builds a new business object and copies every property across one by one; the two
        /// navigation properties are assigned directly rather than rebuilt, and nothing is
        /// validated here, so null and empty values pass through unchanged.
        /// </summary>
        public BusinessObjects.secEventNotifyTo GetBusinessObject()
        {
            
            BusinessObjects.secEventNotifyTo secEventNotifyTo = new BusinessObjects.secEventNotifyTo();
            secEventNotifyTo.GuidEventNotifyTo = this.GuidEventNotifyTo;
                                                secEventNotifyTo.GuidEventNotify = this.GuidEventNotify;
                                                secEventNotifyTo.GuidUser = this.GuidUser;
                                                secEventNotifyTo.Email = this.Email;
                                                secEventNotifyTo.GuidDestinataryType = this.GuidDestinataryType;
                                                secEventNotifyTo.GuidMessageTemplate = this.GuidMessageTemplate;
                                                secEventNotifyTo.Bytes = this.Bytes;
                                                secEventNotifyTo.CreatedDate = this.CreatedDate;
                                                secEventNotifyTo.UpdatedDate = this.UpdatedDate;
                                                secEventNotifyTo.secEventNotify = this.secEventNotify;
                                                secEventNotifyTo.secReusableCatalogValue = this.secReusableCatalogValue;
				            return secEventNotifyTo;
        }
    }
}
#pragma warning restore 1591
