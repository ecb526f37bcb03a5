/*
 * Maps a message between the API and its business object, with text views of its flags, dates and
 * byte count. Bind(businessObject), which the business-object constructor uses, always copies
 * GuidMessage and copies other fields only when they are non-null. It also fills two user links,
 * from the loaded secUser and secUser1, with their user names. GetBusinessObject builds the
 * business object, trims strings and strips their tabs, and attaches secUser from FksecUser or
 * GuidUser and secUser1 from FksecUser1 or ToUser. The Boolean and Int32 *Text properties wrap an
 * override that wins over the typed value, while the date ones format and parse the typed dates.
 */
using System;

namespace SOLLAVO.Core.Security.Api.Models.secMessages
{
    public class  secMessageModel :SOLLAVO.Core.Api.Models.ModelBase
    {
        /// <summary>
        /// Fills the model through Bind(businessObject), which also keeps resultObj as
        /// BusinessObjectObject.
        /// </summary>
        public secMessageModel(SOLLAVO.Core.Security.BusinessObjects.secMessage resultObj)
        {
            Bind(resultObj);
        }


        public  secMessageModel()
        {
        }
    
        /// <summary>
        /// Override text for ReadedText; while it is null or empty, the getter formats Readed. Each
        /// of the six _...Text fields pairs with one property below, and none is ever parsed back
        /// into its typed value.
        /// </summary>
        public string _ReadedText = null;
        
        public string _SendedToOtherText = null;
        
        public string _IsDeletedText = null;
        
        public string _IsDraftText = null;
        
        public string _IsProcessedText = null;
        
        public string _BytesText = null;
        


        /// <summary>
        /// Идентификатор
        /// </summary>
        public override string Id
        { 
        	// An unset GuidMessage gives an empty Id string, not null.
        	get
        	{
        	    return GuidMessage.ToString();
        	}
        	set
        	{
        	    // Null or empty text clears GuidMessage; Guid.Parse throws on malformed text.
        	    GuidMessage = string.IsNullOrEmpty(value) ? null : System.Guid.Parse(value);
        	}
        }

        /// <summary>
        /// Наименование для отображения
        /// </summary>
        public override string ToString()
        {
			// The display name is the message title, or an empty string when there is none.
			if(this.TitleMessage != null)
				return this.TitleMessage.ToString();
            return "";
        }

            /// <summary>
        /// Прочитано
        /// </summary>
        public System.Boolean? Readed
        { get; set; }


        /// <summary>
        /// Readed is a Boolean in this model. With no override, true reads "True", false reads
        /// "False" and null reads empty. After ReadedText = "1" the getter returns "1" while Readed
        /// is unchanged.
        /// </summary>
        public string ReadedText
        {
          get {
                if (string.IsNullOrEmpty (_ReadedText)) {
                    if (Readed == null) return string.Empty; else return Readed.ToString();
                } else {
                    return _ReadedText;
                }
            }
            set {
                _ReadedText = value;
            }
        }

            /// <summary>
        /// Отправлено другому?
        /// </summary>
        public System.Boolean? SendedToOther
        { get; set; }


        /// <summary>
        /// Same override-then-fallback rule, applied to SendedToOther.
        /// </summary>
        public string SendedToOtherText
        {
          get {
                if (string.IsNullOrEmpty (_SendedToOtherText)) {
                    if (SendedToOther == null) return string.Empty; else return SendedToOther.ToString();
                } else {
                    return _SendedToOtherText;
                }
            }
            set {
                _SendedToOtherText = value;
            }
        }

            /// <summary>
        /// Guid пользователя
        /// </summary>
        public System.Guid? GuidUser
        { get; set; }

            /// <summary>
        /// Заголовок сообщения
        /// </summary>
        public string TitleMessage
        { get; set; }
            /// <summary>
        /// текст сообщения
        /// </summary>
        public string ContentMessage
        { get; set; }

            /// <summary>
        /// Дата отправки
        /// </summary>
        public System.DateTime? SendDate
        { get; set; }

        /// <summary>
        /// Current-culture short date, so the time of the send is dropped. The setter ignores null
        /// or empty text and lets Convert.ToDateTime throw on text it cannot parse.
        /// </summary>
        public string SendDateText
        {
            get {
                 if (SendDate != null)
                    return SendDate.Value.ToShortDateString();
                return string.Empty;
            }                    
            set {
                 if (!string.IsNullOrEmpty(value))
                    SendDate = Convert.ToDateTime(value);
               }
            }
        /// <summary>
        /// Дата прочтения
        /// </summary>
        public System.DateTime? ReadDate
        { get; set; }

        /// <summary>
        /// Works like SendDateText; empty input leaves ReadDate as it is, so this text cannot clear
        /// a read date.
        /// </summary>
        public string ReadDateText
        {
            get {
                 if (ReadDate != null)
                    return ReadDate.Value.ToShortDateString();
                return string.Empty;
            }                    
            set {
                 if (!string.IsNullOrEmpty(value))
                    ReadDate = Convert.ToDateTime(value);
               }
            }
            /// <summary>
        /// Пользователю
        /// </summary>
        public System.Guid? ToUser
        { get; set; }

            /// <summary>
        /// Кому Email
        /// </summary>
        public string ToEmail
        { get; set; }
            /// <summary>
        /// Копия CC 
        /// </summary>
        public string ToCC
        { get; set; }
        /// <summary>
        /// The key behind Id, and the only field that Bind(businessObject) copies without a null
        /// check.
        /// </summary>
        [SOLLAVO.Core.Common.Entities.Metadata.SystemProperty()]
        public System.Guid? GuidMessage
        { get; set; }
            /// <summary>
        /// Отправлено от компании
        /// </summary>
        public System.Guid? FromCompany
        { get; set; }

            /// <summary>
        /// Удалено
        /// </summary>
        public System.Boolean? IsDeleted
        { get; set; }


        /// <summary>
        /// Same override-then-fallback rule, applied to IsDeleted.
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

            /// <summary>
        /// Черновик
        /// </summary>
        public System.Boolean? IsDraft
        { get; set; }


        /// <summary>
        /// Same rule for IsDraft.
        /// </summary>
        public string IsDraftText
        {
          get {
                if (string.IsNullOrEmpty (_IsDraftText)) {
                    if (IsDraft == null) return string.Empty; else return IsDraft.ToString();
                } else {
                    return _IsDraftText;
                }
            }
            set {
                _IsDraftText = value;
            }
        }

            /// <summary>
        /// Обработано
        /// </summary>
        public System.Boolean? IsProcessed
        { get; set; }


        /// <summary>
        /// Same rule for IsProcessed.
        /// </summary>
        public string IsProcessedText
        {
          get {
                if (string.IsNullOrEmpty (_IsProcessedText)) {
                    if (IsProcessed == null) return string.Empty; else return IsProcessed.ToString();
                } else {
                    return _IsProcessedText;
                }
            }
            set {
                _IsProcessedText = value;
            }
        }

        public System.Int32? Bytes
        { get; set; }

        /// <summary>
        /// Same rule for the Int32: with no override, Bytes = 300 reads "300".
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
        /// The sortable "s" text keeps the time to the second, unlike the short-date properties; a
        /// write-back loses only fractional seconds and the DateTimeKind.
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
            /// Key of the user linked as secUser; it pairs with GuidUser in GetBusinessObject.
            /// </summary>
            public System.Guid?  FksecUser { get; set; } 
        public string FksecUserText { get; set; }
        
            /// <summary>
            /// Key of the second user link, secUser1; it pairs with ToUser, not with GuidUser.
            /// </summary>
            public System.Guid?  FksecUser1 { get; set; } 
        public string FksecUser1Text { get; set; }
        
            /// <summary>
            /// Copies the eighteen stored values, nulls included. The two Fk pairs and the text
            /// overrides keep this instance's values.
            /// </summary>
            public void Bind(SOLLAVO.Core.Security.Api.Models.secMessages.secMessageModel model)
        {

Readed = model.Readed;
            SendedToOther = model.SendedToOther;
            GuidUser = model.GuidUser;
            TitleMessage = model.TitleMessage;
            ContentMessage = model.ContentMessage;
            SendDate = model.SendDate;
            ReadDate = model.ReadDate;
            ToUser = model.ToUser;
            ToEmail = model.ToEmail;
            ToCC = model.ToCC;
            GuidMessage = model.GuidMessage;
            FromCompany = model.FromCompany;
            IsDeleted = model.IsDeleted;
            IsDraft = model.IsDraft;
            IsProcessed = model.IsProcessed;
            Bytes = model.Bytes;
            CreatedDate = model.CreatedDate;
            UpdatedDate = model.UpdatedDate;
        }
    
        /// <summary>
        /// Builds a new business object. Null model values are skipped, so those fields keep
        /// whatever the new business object starts with.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMessage GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secMessage businessObj = new SOLLAVO.Core.Security.BusinessObjects.secMessage();
			if (this.Readed != null)
                businessObj.Readed = this.Readed;

			if (this.SendedToOther != null)
                businessObj.SendedToOther = this.SendedToOther;

			if (this.GuidUser != null)
                businessObj.GuidUser = this.GuidUser.Value;
			if (this.TitleMessage != null)
                businessObj.TitleMessage = this.TitleMessage.Trim().Replace("\t",string.Empty);
			// The message body is also trimmed and stripped of all tabs, so tab-indented content
			// loses its indentation.
			if (this.ContentMessage != null)
                businessObj.ContentMessage = this.ContentMessage.Trim().Replace("\t",string.Empty);
			if (this.SendDate != null)
				if (this.SendDate != null)
                businessObj.SendDate = this.SendDate.Value;
			if (this.ReadDate != null)
				if (this.ReadDate != null)
                businessObj.ReadDate = this.ReadDate.Value;
			if (this.ToUser != null)
                businessObj.ToUser = this.ToUser.Value;
			// Recipient addresses get the same treatment, so " x@y " is sent as "x@y".
			if (this.ToEmail != null)
                businessObj.ToEmail = this.ToEmail.Trim().Replace("\t",string.Empty);
			if (this.ToCC != null)
                businessObj.ToCC = this.ToCC.Trim().Replace("\t",string.Empty);
			if (this.GuidMessage != null)
			
                businessObj.GuidMessage = this.GuidMessage.Value;
			if (this.FromCompany != null)
                businessObj.FromCompany = this.FromCompany.Value;
			if (this.IsDeleted != null)
                businessObj.IsDeleted = this.IsDeleted;

			if (this.IsDraft != null)
                businessObj.IsDraft = this.IsDraft;

			if (this.IsProcessed != null)
                businessObj.IsProcessed = this.IsProcessed;

			if (this.Bytes != null)
                businessObj.Bytes = this.Bytes;

			if (this.CreatedDate != null)
				if (this.CreatedDate != null)
                businessObj.CreatedDate = this.CreatedDate.Value;
			if (this.UpdatedDate != null)
				if (this.UpdatedDate != null)
                businessObj.UpdatedDate = this.UpdatedDate.Value;
			// A secUser reference is built when either key is present. FksecUser wins when it is
			// set. If only GuidUser is set, it is copied into FksecUser first, which changes this
			// model. With FksecUser = A and GuidUser = B, the object carries GuidUser B but
			// references user A.
			if (this.FksecUser != null || this.GuidUser != null) 
			{
			    if (GuidUser != null && this.FksecUser == null) {
			        this.FksecUser = GuidUser;
			    }
                businessObj.secUser = new SOLLAVO.Core.Security.BusinessObjects.secUser()
                {
                    GuidUser = this.FksecUser.Value
                };
			}			
			// Same rule for the recipient: FksecUser1 wins, otherwise ToUser is copied into it.
			// With ToUser = B and FksecUser1 null, FksecUser1 becomes B and secUser1 references B.
			if (this.FksecUser1 != null || this.ToUser != null) 
			{
			    if (ToUser != null && this.FksecUser1 == null) {
			        this.FksecUser1 = ToUser;
			    }
                businessObj.secUser1 = new SOLLAVO.Core.Security.BusinessObjects.secUser()
                {
                    GuidUser = this.FksecUser1.Value
                };
			}			
            return businessObj;
        }
                

        /// <summary>
        /// Keeps the business object as BusinessObjectObject and copies its fields, skipping nulls,
        /// so binding onto a filled model keeps the old values wherever the business object has
        /// none.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secMessage businessObject)
        {
            this.BusinessObjectObject = businessObject;
			if (businessObject.Readed != null)
                this.Readed = businessObject.Readed;

			if (businessObject.SendedToOther != null)
                this.SendedToOther = businessObject.SendedToOther;

			if (businessObject.GuidUser != null)
                this.GuidUser = businessObject.GuidUser.Value;
			if (businessObject.TitleMessage != null)
                this.TitleMessage = businessObject.TitleMessage;
			if (businessObject.ContentMessage != null)
                this.ContentMessage = businessObject.ContentMessage;
			if (businessObject.SendDate != null)
                this.SendDate = businessObject.SendDate.Value;
			if (businessObject.ReadDate != null)
                this.ReadDate = businessObject.ReadDate.Value;
			if (businessObject.ToUser != null)
                this.ToUser = businessObject.ToUser.Value;
			if (businessObject.ToEmail != null)
                this.ToEmail = businessObject.ToEmail;
			if (businessObject.ToCC != null)
                this.ToCC = businessObject.ToCC;
            // GuidMessage is copied without a null check, unlike the fields around it.
            this.GuidMessage = businessObject.GuidMessage;
			if (businessObject.FromCompany != null)
                this.FromCompany = businessObject.FromCompany.Value;
			if (businessObject.IsDeleted != null)
                this.IsDeleted = businessObject.IsDeleted;

			if (businessObject.IsDraft != null)
                this.IsDraft = businessObject.IsDraft;

			if (businessObject.IsProcessed != null)
                this.IsProcessed = businessObject.IsProcessed;

			if (businessObject.Bytes != null)
                this.Bytes = businessObject.Bytes;

			if (businessObject.CreatedDate != null)
                this.CreatedDate = businessObject.CreatedDate.Value;
			if (businessObject.UpdatedDate != null)
                this.UpdatedDate = businessObject.UpdatedDate.Value;
			// Each link is filled only when its user was loaded with the message; its text is the
			// user name, or an empty string when the name is null.
			if (businessObject.secUser != null)
			{
              this.FksecUserText = businessObject.secUser.UserName != null ? businessObject.secUser.UserName.ToString() : "";
              this.FksecUser = businessObject.secUser.GuidUser;
			}            
			if (businessObject.secUser1 != null)
			{
              this.FksecUser1Text = businessObject.secUser1.UserName != null ? businessObject.secUser1.UserName.ToString() : "";
              this.FksecUser1 = businessObject.secUser1.GuidUser;
			}            
        }
    }
}
