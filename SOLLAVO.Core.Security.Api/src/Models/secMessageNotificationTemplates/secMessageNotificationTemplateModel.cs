/*
 * Carries a message notification template between the API layer and its business object. The
 * business-object constructor and Bind(businessObject) fill the model. They copy only non-null
 * values and pick up the linked notification's key together with its ActionKey text.
 * GetBusinessObject goes the other way: it trims strings, strips their tabs, and builds a
 * secMessageNotification reference from FksecMessageNotification or, failing that, from
 * GuidMessageNotification. The Boolean and Int32 *Text properties hold an override that wins over
 * the typed value, while the date *Text properties format and parse the typed dates. Bind(model)
 * copies stored values from one model to another.
 */
using System;

namespace SOLLAVO.Core.Security.Api.Models.secMessageNotificationTemplates
{
    public class  secMessageNotificationTemplateModel :SOLLAVO.Core.Api.Models.ModelBase
    {
        /// <summary>
        /// Fills the new model through Bind(businessObject), so null fields on resultObj leave this
        /// model's properties null and resultObj is kept as BusinessObjectObject.
        /// </summary>
        public secMessageNotificationTemplateModel(SOLLAVO.Core.Security.BusinessObjects.secMessageNotificationTemplate resultObj)
        {
            Bind(resultObj);
        }


        /// <summary>
        /// Leaves every property null until it is set or bound.
        /// </summary>
        public  secMessageNotificationTemplateModel()
        {
        }
    
        /// <summary>
        /// Override text for IsBaseText; while it is null or empty, the getter falls back to
        /// IsBase. The three _...Text fields are public, so they can be set directly as well as
        /// through their properties.
        /// </summary>
        public string _IsBaseText = null;
        
        public string _IsDeletedText = null;
        
        public string _BytesText = null;
        


        /// <summary>
        /// Идентификатор
        /// </summary>
        public override string Id
        { 
        	// Formatting a Nullable<Guid> with no value gives an empty string, so a template with
        	// no key has an empty Id rather than null.
        	get
        	{
        	    return GuidMessageTemplate.ToString();
        	}
        	set
        	{
        	    // Null or empty text clears GuidMessageTemplate; Guid.Parse throws on malformed text.
        	    GuidMessageTemplate = string.IsNullOrEmpty(value) ? null : System.Guid.Parse(value);
        	}
        }

        /// <summary>
        /// Наименование для отображения
        /// </summary>
        public override string ToString()
        {
			// The display name is the sender email; with no FromEmail the model shows as an empty
			// string.
			if(this.FromEmail != null)
				return this.FromEmail.ToString();
            return "";
        }

        /// <summary>
        /// This is the key that Id reads and writes, and Bind(businessObject) copies it without a
        /// null check.
        /// </summary>
        [SOLLAVO.Core.Common.Entities.Metadata.SystemProperty()]
        public System.Guid? GuidMessageTemplate
        { get; set; }
            /// <summary>
        /// Email отправителя
        /// </summary>
        public string FromEmail
        { get; set; }
            /// <summary>
        /// Шаблон сообщения
        /// </summary>
        public string TemplateHtml
        { get; set; }
            /// <summary>
        /// Имя отправителя
        /// </summary>
        public string FromName
        { get; set; }
            /// <summary>
        /// Guid команды
        /// </summary>
        public System.Guid? GuidMessageNotification
        { get; set; }
            /// <summary>
        /// Основной
        /// </summary>
        public System.Boolean? IsBase
        { get; set; }


        /// <summary>
        /// A non-empty override wins; otherwise IsBase is formatted, so true reads "True", false
        /// reads "False" and null reads as an empty string. After IsBaseText = "yes" the getter
        /// returns "yes" while IsBase is unchanged; assigning "" or null brings the derived text
        /// back.
        /// </summary>
        public string IsBaseText
        {
          get {
                if (string.IsNullOrEmpty (_IsBaseText)) {
                    if (IsBase == null) return string.Empty; else return IsBase.ToString();
                } else {
                    return _IsBaseText;
                }
            }
            // Only the override is stored; IsBase is never parsed from this text, so
            // GetBusinessObject sends the typed value and not the text.
            set {
                _IsBaseText = value;
            }
        }

        public System.Guid? GuidCompany
        { get; set; }

        public System.DateTime? CreatedDate
        { get; set; }

        /// <summary>
        /// Reads as the current culture's short date, so the time of day is dropped. Writing parses
        /// the text with Convert.ToDateTime under the current culture and throws FormatException on
        /// text it cannot parse. Null or empty text is ignored and cannot clear CreatedDate.
        /// Reading the text and writing it back resets the time to midnight.
        /// </summary>
        public string CreatedDateText
        {
            get {
                 if (CreatedDate != null)
                    return CreatedDate.Value.ToShortDateString();
                return string.Empty;
            }                    
            set {
                 if (!string.IsNullOrEmpty(value))
                    CreatedDate = Convert.ToDateTime(value);
               }
            }
        public System.DateTime? UpdatedDate
        { get; set; }

        /// <summary>
        /// Unlike CreatedDateText, this uses the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), which
        /// keeps the time to the second. A read followed by a write-back loses only fractional
        /// seconds and the DateTimeKind. Empty input is ignored here too.
        /// </summary>
        public string UpdatedDateText
        {
            get {
                 if (UpdatedDate != null)
                    return UpdatedDate.Value.ToString("s");
                return string.Empty;
            }                    
            set {
                 if (!string.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
               }
            }
        public System.Guid? CreatedBy
        { get; set; }
        public System.Guid? UpdatedBy
        { get; set; }
        public System.Boolean? IsDeleted
        { get; set; }


        /// <summary>
        /// Same override-then-fallback rule as IsBaseText, applied to IsDeleted.
        /// </summary>
        public string IsDeletedText
        {
          get {
                if (string.IsNullOrEmpty (_IsDeletedText)) {
                    if (IsDeleted == null) return string.Empty; else return IsDeleted.ToString();
                } else {
                    return _IsDeletedText;
                }
            }
            set {
                _IsDeletedText = value;
            }
        }

        public string ActionGroupKey
        { get; set; }
        public string Title
        { get; set; }
            /// <summary>
        ///                 Заголовок письма
        /// </summary>
        public string MessageSubject
        { get; set; }
            /// <summary>
        ///                 Второй email
        /// </summary>
        public string ToCC
        { get; set; }
            /// <summary>
        ///                 Описание на русском
        /// </summary>
        public string Description_RU
        { get; set; }
            /// <summary>
        ///                 Описание на английском
        /// </summary>
        public string Description_EN
        { get; set; }
            /// <summary>
        ///                 Заголовок на английском
        /// </summary>
        public string TitleMessage_EN
        { get; set; }
        public string TitleMessage_RU
        { get; set; }
        public System.Int32? Bytes
        { get; set; }

        /// <summary>
        /// Same rule for the Int32: Bytes = 1024 with no override reads "1024". The text is never
        /// parsed back into Bytes.
        /// </summary>
        public string BytesText
        {
          get {
                if (string.IsNullOrEmpty (_BytesText)) {
                    if (Bytes == null) return string.Empty; else return Bytes.ToString();
                } else {
                    return _BytesText;
                }
            }
            set {
                _BytesText = value;
            }
        }

            /// <summary>
            /// Key of the linked notification. Bind(businessObject) fills it from the loaded
            /// secMessageNotification, and GetBusinessObject prefers it over
            /// GuidMessageNotification when building the reference.
            /// </summary>
            public System.Guid?  FksecMessageNotification { get; set; } 
        /// <summary>
        /// Display text for the link, taken from the linked notification's ActionKey;
        /// GetBusinessObject does not read it.
        /// </summary>
        public string FksecMessageNotificationText { get; set; }
        
            /// <summary>
            /// Copies the stored values, nulls included, so a null on model overwrites the value
            /// here. The Fk link field, its text and the _...Text overrides are not copied and keep
            /// this instance's values.
            /// </summary>
            public void Bind(SOLLAVO.Core.Security.Api.Models.secMessageNotificationTemplates.secMessageNotificationTemplateModel model)
        {

GuidMessageTemplate = model.GuidMessageTemplate;
            FromEmail = model.FromEmail;
            TemplateHtml = model.TemplateHtml;
            FromName = model.FromName;
            GuidMessageNotification = model.GuidMessageNotification;
            IsBase = model.IsBase;
            GuidCompany = model.GuidCompany;
            CreatedDate = model.CreatedDate;
            UpdatedDate = model.UpdatedDate;
            CreatedBy = model.CreatedBy;
            UpdatedBy = model.UpdatedBy;
            IsDeleted = model.IsDeleted;
            ActionGroupKey = model.ActionGroupKey;
            Title = model.Title;
            MessageSubject = model.MessageSubject;
            ToCC = model.ToCC;
            Description_RU = model.Description_RU;
            Description_EN = model.Description_EN;
            TitleMessage_EN = model.TitleMessage_EN;
            TitleMessage_RU = model.TitleMessage_RU;
            Bytes = model.Bytes;
        }
    
        /// <summary>
        /// Builds a new business object from this model. Null model values are skipped, so those
        /// fields keep whatever the new business object starts with.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMessageNotificationTemplate GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secMessageNotificationTemplate businessObj = new SOLLAVO.Core.Security.BusinessObjects.secMessageNotificationTemplate();
			if (this.GuidMessageTemplate != null)
			
                businessObj.GuidMessageTemplate = this.GuidMessageTemplate.Value;
			// Each non-null string is trimmed and then loses every tab, inner ones included, so "
			// a\tb " becomes "ab".
			if (this.FromEmail != null)
                businessObj.FromEmail = this.FromEmail.Trim().Replace("\t",string.Empty);
			// The HTML template goes through the same step, so tab characters inside its markup
			// are removed.
			if (this.TemplateHtml != null)
                businessObj.TemplateHtml = this.TemplateHtml.Trim().Replace("\t",string.Empty);
			if (this.FromName != null)
                businessObj.FromName = this.FromName.Trim().Replace("\t",string.Empty);
			if (this.GuidMessageNotification != null)
                businessObj.GuidMessageNotification = this.GuidMessageNotification.Value;
			if (this.IsBase != null)
                businessObj.IsBase = this.IsBase;
			if (this.GuidCompany != null)
                businessObj.GuidCompany = this.GuidCompany.Value;
			if (this.CreatedDate != null)
				if (this.CreatedDate != null)
                businessObj.CreatedDate = this.CreatedDate.Value;
			if (this.UpdatedDate != null)
				if (this.UpdatedDate != null)
                businessObj.UpdatedDate = this.UpdatedDate.Value;
			if (this.CreatedBy != null)
                businessObj.CreatedBy = this.CreatedBy.Value;
			if (this.UpdatedBy != null)
                businessObj.UpdatedBy = this.UpdatedBy.Value;
			if (this.IsDeleted != null)
                businessObj.IsDeleted = this.IsDeleted;

			if (this.ActionGroupKey != null)
                businessObj.ActionGroupKey = this.ActionGroupKey.Trim().Replace("\t",string.Empty);
			if (this.Title != null)
                businessObj.Title = this.Title.Trim().Replace("\t",string.Empty);
			if (this.MessageSubject != null)
                businessObj.MessageSubject = this.MessageSubject.Trim().Replace("\t",string.Empty);
			if (this.ToCC != null)
                businessObj.ToCC = this.ToCC.Trim().Replace("\t",string.Empty);
			if (this.Description_RU != null)
                businessObj.Description_RU = this.Description_RU.Trim().Replace("\t",string.Empty);
			if (this.Description_EN != null)
                businessObj.Description_EN = this.Description_EN.Trim().Replace("\t",string.Empty);
			if (this.TitleMessage_EN != null)
                businessObj.TitleMessage_EN = this.TitleMessage_EN.Trim().Replace("\t",string.Empty);
			if (this.TitleMessage_RU != null)
                businessObj.TitleMessage_RU = this.TitleMessage_RU.Trim().Replace("\t",string.Empty);
			if (this.Bytes != null)
                businessObj.Bytes = this.Bytes;

			// A notification reference is built when either key is present. If only
			// GuidMessageNotification is set, it is first copied into FksecMessageNotification,
			// which changes this model. If both are set, FksecMessageNotification wins: with Fk =
			// A and GuidMessageNotification = B, the object carries GuidMessageNotification B but
			// references A.
			if (this.FksecMessageNotification != null || this.GuidMessageNotification != null) 
			{
			    if (GuidMessageNotification != null && this.FksecMessageNotification == null) {
			        this.FksecMessageNotification = GuidMessageNotification;
			    }
                // The reference carries only the key, not the rest of the notification's fields.
                businessObj.secMessageNotification = new SOLLAVO.Core.Security.BusinessObjects.secMessageNotification()
                {
                    GuidMessageNotification = this.FksecMessageNotification.Value
                };
			}			
            return businessObj;
        }
                

        /// <summary>
        /// Keeps the business object as BusinessObjectObject and then copies its fields. The key is
        /// copied as is, and every other field only when it is non-null, so binding onto a filled
        /// model keeps the old values wherever the business object has nulls.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secMessageNotificationTemplate businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidMessageTemplate = businessObject.GuidMessageTemplate;
			if (businessObject.FromEmail != null)
                this.FromEmail = businessObject.FromEmail;
			if (businessObject.TemplateHtml != null)
                this.TemplateHtml = businessObject.TemplateHtml;
			if (businessObject.FromName != null)
                this.FromName = businessObject.FromName;
			if (businessObject.GuidMessageNotification != null)
                this.GuidMessageNotification = businessObject.GuidMessageNotification.Value;
			if (businessObject.IsBase != null)
                this.IsBase = businessObject.IsBase;
			if (businessObject.GuidCompany != null)
                this.GuidCompany = businessObject.GuidCompany.Value;
			if (businessObject.CreatedDate != null)
                this.CreatedDate = businessObject.CreatedDate.Value;
			if (businessObject.UpdatedDate != null)
                this.UpdatedDate = businessObject.UpdatedDate.Value;
			if (businessObject.CreatedBy != null)
                this.CreatedBy = businessObject.CreatedBy.Value;
			if (businessObject.UpdatedBy != null)
                this.UpdatedBy = businessObject.UpdatedBy.Value;
			if (businessObject.IsDeleted != null)
                this.IsDeleted = businessObject.IsDeleted;

			if (businessObject.ActionGroupKey != null)
                this.ActionGroupKey = businessObject.ActionGroupKey;
			if (businessObject.Title != null)
                this.Title = businessObject.Title;
			if (businessObject.MessageSubject != null)
                this.MessageSubject = businessObject.MessageSubject;
			if (businessObject.ToCC != null)
                this.ToCC = businessObject.ToCC;
			if (businessObject.Description_RU != null)
                this.Description_RU = businessObject.Description_RU;
			if (businessObject.Description_EN != null)
                this.Description_EN = businessObject.Description_EN;
			if (businessObject.TitleMessage_EN != null)
                this.TitleMessage_EN = businessObject.TitleMessage_EN;
			if (businessObject.TitleMessage_RU != null)
                this.TitleMessage_RU = businessObject.TitleMessage_RU;
			if (businessObject.Bytes != null)
                this.Bytes = businessObject.Bytes;

			// When the linked notification was loaded with the template, its key and ActionKey
			// text fill the Fk pair; otherwise both keep their previous values.
			if (businessObject.secMessageNotification != null)
			{
              this.FksecMessageNotificationText = businessObject.secMessageNotification.ActionKey != null ? businessObject.secMessageNotification.ActionKey.ToString() : "";
              this.FksecMessageNotification = businessObject.secMessageNotification.GuidMessageNotification;
			}            
        }
    }
}
