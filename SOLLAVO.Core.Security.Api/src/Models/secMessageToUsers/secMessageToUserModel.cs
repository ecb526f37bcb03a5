/*
 * Maps a message-to-user record between the API and its business object, with text views of its
 * dates, its Notified flag and its byte count. Bind(businessObject), which the business-object
 * constructor uses, always copies the three keys and copies other fields only when they are
 * non-null. It also fills FksecMessage and FksecUser, with display text from the loaded message
 * title and user name. GetBusinessObject goes the other way: it trims strings, strips their tabs,
 * and always attaches secMessage and secUser references built from the Fk keys, which it first
 * defaults from GuidMessage and GuidUser. Bind(model) copies stored values between two models.
 */
using System;

namespace SOLLAVO.Core.Security.Api.Models.secMessageToUsers
{
    public class  secMessageToUserModel :SOLLAVO.Core.Api.Models.ModelBase
    {
        /// <summary>
        /// Fills the model through Bind(businessObject), which also keeps resultObj as
        /// BusinessObjectObject.
        /// </summary>
        public secMessageToUserModel(SOLLAVO.Core.Security.BusinessObjects.secMessageToUser resultObj)
        {
            Bind(resultObj);
        }


        public  secMessageToUserModel()
        {
        }
    
        /// <summary>
        /// Override text for NotifiedText; while it is null or empty, the getter falls back to
        /// Notified. _BytesText below works the same way for Bytes.
        /// </summary>
        public string _NotifiedText = null;
        
        public string _BytesText = null;
        


        /// <summary>
        /// Идентификатор
        /// </summary>
        public override string Id
        { 
        	// An unset GuidMessageToUser gives an empty Id string, not null.
        	get
        	{
        	    return GuidMessageToUser.ToString();
        	}
        	set
        	{
        	    // Null or empty text clears GuidMessageToUser; Guid.Parse throws on malformed text.
        	    GuidMessageToUser = string.IsNullOrEmpty(value) ? null : System.Guid.Parse(value);
        	}
        }

        /// <summary>
        /// Наименование для отображения
        /// </summary>
        public override string ToString()
        {
			// The display text is the byte count, for example "512" for Bytes = 512, and an empty
			// string when Bytes is null.
			if(Bytes != null)
				return Bytes.ToString();
            return "";
        }

            /// <summary>
        /// Заголовок
        /// </summary>
        public string Title
        { get; set; }
            /// <summary>
        /// От кого
        /// </summary>
        public string From
        { get; set; }
            /// <summary>
        /// Дата получения
        /// </summary>
        public System.DateTime? DateReceived
        { get; set; }

        /// <summary>
        /// Current-culture short date, so the time is dropped. The setter ignores null or empty
        /// text and lets Convert.ToDateTime throw on text it cannot parse.
        /// </summary>
        public string DateReceivedText
        {
            get {
                 if (DateReceived != null)
                    return DateReceived.Value.ToShortDateString();
                return string.Empty;
            }                    
            set {
                 if (!string.IsNullOrEmpty(value))
                    DateReceived = Convert.ToDateTime(value);
               }
            }
        /// <summary>
        /// Гуид сообщения
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required()]
        public System.Guid GuidMessage
        { get; set; }
            /// <summary>
        /// Гуид пользователя
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required()]
        public System.Guid GuidUser
        { get; set; }
            /// <summary>
        /// Прочитано
        /// </summary>
        public System.DateTime? Readed
        { get; set; }

        /// <summary>
        /// Readed is a date in this model, so the date rule applies: short date out,
        /// culture-dependent parse in, and empty input ignored, which means this text cannot clear
        /// a read date.
        /// </summary>
        public string ReadedText
        {
            get {
                 if (Readed != null)
                    return Readed.Value.ToShortDateString();
                return string.Empty;
            }                    
            set {
                 if (!string.IsNullOrEmpty(value))
                    Readed = Convert.ToDateTime(value);
               }
            }
        /// <summary>
        /// The key behind Id; Bind(businessObject) copies it without a null check.
        /// </summary>
        [SOLLAVO.Core.Common.Entities.Metadata.SystemProperty()]
        public System.Guid? GuidMessageToUser
        { get; set; }
            /// <summary>
        /// Уведомлен
        /// </summary>
        public System.Boolean? Notified
        { get; set; }


        /// <summary>
        /// A non-empty override wins; otherwise Notified reads as "True", "False" or an empty
        /// string. The setter stores only the override and never changes Notified.
        /// </summary>
        public string NotifiedText
        {
          get {
                if (string.IsNullOrEmpty (_NotifiedText)) {
                    if (Notified == null) return string.Empty; else return Notified.ToString();
                } else {
                    return _NotifiedText;
                }
            }
            set {
                _NotifiedText = value;
            }
        }

        public System.Int32? Bytes
        { get; set; }

        /// <summary>
        /// Same rule for the Int32: with no override, Bytes = 2048 reads "2048". The text is never
        /// parsed back.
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

        public System.DateTime? CreatedDate
        { get; set; }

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
        /// The sortable "s" text keeps the time to the second, unlike the short-date properties
        /// above.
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
            /// <summary>
            /// Key of the linked message. Bind(businessObject) fills it from secMessage, and
            /// GetBusinessObject uses it for the reference, defaulting it to GuidMessage when it is
            /// null.
            /// </summary>
            public System.Guid?  FksecMessage { get; set; } 
        /// <summary>
        /// Title of the linked message, for display only.
        /// </summary>
        public string FksecMessageText { get; set; }
            /// <summary>
            /// Key of the linked user, filled and used in the same way with GuidUser as the
            /// default.
            /// </summary>
            public System.Guid?  FksecUser { get; set; } 
        /// <summary>
        /// User name of the linked user, for display only.
        /// </summary>
        public string FksecUserText { get; set; }
        
            /// <summary>
            /// Copies the eleven stored values, nulls included. The Fk pairs and the text overrides
            /// are left as they are.
            /// </summary>
            public void Bind(SOLLAVO.Core.Security.Api.Models.secMessageToUsers.secMessageToUserModel model)
        {

Title = model.Title;
            From = model.From;
            DateReceived = model.DateReceived;
            GuidMessage = model.GuidMessage;
            GuidUser = model.GuidUser;
            Readed = model.Readed;
            GuidMessageToUser = model.GuidMessageToUser;
            Notified = model.Notified;
            Bytes = model.Bytes;
            CreatedDate = model.CreatedDate;
            UpdatedDate = model.UpdatedDate;
        }
    
        public SOLLAVO.Core.Security.BusinessObjects.secMessageToUser GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secMessageToUser businessObj = new SOLLAVO.Core.Security.BusinessObjects.secMessageToUser();
			// Null strings are skipped; others are trimmed and lose every tab, so " a\tb " becomes
			// "ab".
			if (this.Title != null)
                businessObj.Title = this.Title.Trim().Replace("\t",string.Empty);
			if (this.From != null)
                businessObj.From = this.From.Trim().Replace("\t",string.Empty);
			if (this.DateReceived != null)
				if (this.DateReceived != null)
                businessObj.DateReceived = this.DateReceived.Value;
			// GuidMessage is a non-nullable Guid, so this test always passes and the key is always
			// copied. The same holds for GuidUser below.
			if (this.GuidMessage != null)
			
                businessObj.GuidMessage = this.GuidMessage;
			if (this.GuidUser != null)
			
                businessObj.GuidUser = this.GuidUser;
			if (this.Readed != null)
				if (this.Readed != null)
                businessObj.Readed = this.Readed.Value;
			if (this.GuidMessageToUser != null)
			
                businessObj.GuidMessageToUser = this.GuidMessageToUser.Value;
			if (this.Notified != null)
                businessObj.Notified = this.Notified;

			if (this.Bytes != null)
                businessObj.Bytes = this.Bytes;
			if (this.CreatedDate != null)
				if (this.CreatedDate != null)
                businessObj.CreatedDate = this.CreatedDate.Value;
			if (this.UpdatedDate != null)
				if (this.UpdatedDate != null)
                businessObj.UpdatedDate = this.UpdatedDate.Value;
			// Always entered, for the same reason. A FksecMessage left by an earlier Bind takes
			// priority over GuidMessage. When FksecMessage is null it is set from GuidMessage,
			// which changes this model.
			if (this.GuidMessage != null) {
			    if (this.FksecMessage == null) {
			        this.FksecMessage = GuidMessage;
			    }
                businessObj.secMessage = new SOLLAVO.Core.Security.BusinessObjects.secMessage()
                {
                    GuidMessage = this.FksecMessage.Value
                };
			}            
			// Same rule for the user link: FksecUser wins, otherwise it is set from GuidUser.
			if (this.GuidUser != null) {
			    if (this.FksecUser == null) {
			        this.FksecUser = GuidUser;
			    }
                businessObj.secUser = new SOLLAVO.Core.Security.BusinessObjects.secUser()
                {
                    GuidUser = this.FksecUser.Value
                };
			}            
            return businessObj;
        }
                

        /// <summary>
        /// Keeps the business object as BusinessObjectObject. The three keys are copied as they
        /// are; other fields only when non-null, so nulls never overwrite values already on this
        /// model.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secMessageToUser businessObject)
        {
            this.BusinessObjectObject = businessObject;
			if (businessObject.Title != null)
                this.Title = businessObject.Title;
			if (businessObject.From != null)
                this.From = businessObject.From;
			if (businessObject.DateReceived != null)
                this.DateReceived = businessObject.DateReceived.Value;
            this.GuidMessage = businessObject.GuidMessage;
            this.GuidUser = businessObject.GuidUser;
			if (businessObject.Readed != null)
                this.Readed = businessObject.Readed.Value;
            this.GuidMessageToUser = businessObject.GuidMessageToUser;
			if (businessObject.Notified != null)
                this.Notified = businessObject.Notified;

			if (businessObject.Bytes != null)
                this.Bytes = businessObject.Bytes;
			if (businessObject.CreatedDate != null)
                this.CreatedDate = businessObject.CreatedDate.Value;
			if (businessObject.UpdatedDate != null)
                this.UpdatedDate = businessObject.UpdatedDate.Value;
			// Link fields are filled only when the related message or user was loaded with the
			// record; otherwise they keep their old values.
			if (businessObject.secMessage != null)
			{
              this.FksecMessageText = businessObject.secMessage.TitleMessage != null ? businessObject.secMessage.TitleMessage.ToString() : "";
              this.FksecMessage = businessObject.secMessage.GuidMessage;
			}            
			if (businessObject.secUser != null)
			{
              this.FksecUserText = businessObject.secUser.UserName != null ? businessObject.secUser.UserName.ToString() : "";
              this.FksecUser = businessObject.secUser.GuidUser;
			}            
        }
    }
}
