/*
 * Maps a money payment record between its API model and its business object, keyed by
 * GuidPaymentType. Bind(businessObject), also run by the constructor, copies values in and keeps
 * the source on the inherited BusinessObjectObject. GetBusinessObject copies values out into a new
 * object with text trimmed and tabs removed, and Bind(model) copies from another model. BytesText
 * and the two date texts are string views for form input.
 */
using System;
using SOLLAVO.Core.Common.Entities;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secMoneyPayments
{
    public class secMoneyPaymentModel : SOLLAVO.Core.Api.Models.ModelBase
    {
        /// <summary>
        /// Bind dereferences the argument immediately, so null throws NullReferenceException.
        /// </summary>
        public secMoneyPaymentModel(SOLLAVO.Core.Security.BusinessObjects.secMoneyPayment resultObj) 
        {
            this.Bind(resultObj);
        }

        public secMoneyPaymentModel()
        {
        }

        /// <summary>
        /// Id is GuidPaymentType as a string, or "" when it is null. Null or empty text clears
        /// GuidPaymentType; Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id 
        { 
            get 
            {
                return this.GuidPaymentType.ToString();
            }
            set 
            {
                this.GuidPaymentType = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); 
            }
        }

        /// <summary>
        /// Shows Name, or "" when Name is null, although NameKey is the required field.
        /// </summary>
        public override string ToString()
        {
            if (this.Name != null)
                return this.Name.ToString();
            else
                return "";
        }


        public String Name { get; set; }

        /// <summary>
        /// Required makes DataAnnotations validation reject a null, empty or whitespace-only
        /// NameKey by default.
        /// </summary>
        [Required]
        public String NameKey { get; set; }

        [SystemProperty]
        public Guid? GuidPaymentType { get; set; }

        public int? Bytes { get; set; }

        /// <summary>
        /// Backs BytesText; it is not copied by either Bind method or by GetBusinessObject.
        /// </summary>
        public String _BytesText = null;

        /// <summary>
        /// Stored text wins when non-empty, otherwise Bytes is formatted, otherwise "". Writing
        /// never changes Bytes: with Bytes 7, setting "abc" reads back "abc", and setting null
        /// afterwards reads back "7".
        /// </summary>
        public string BytesText 
        {
            get
            {
                if (String.IsNullOrEmpty(this._BytesText))
                {
                    if (this.Bytes.HasValue)
                        return this.Bytes.ToString();
                    else
                        return string.Empty;
                }
                else
                {
                    return this._BytesText;
                }
            }
            set
            {
                this._BytesText = value;
            }
        }

        public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// The short date format drops the time, so a round trip through this text moves
        /// CreatedDate to midnight. Null or empty input is ignored and leaves the date as it is;
        /// unparsable input throws FormatException.
        /// </summary>
        public string CreatedDateText 
        {
            get
            {
                if (this.CreatedDate.HasValue)
                    return this.CreatedDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.CreatedDate = Convert.ToDateTime(value);
            }
        }

        public DateTime? UpdatedDate { get; set; }
        /// <summary>
        /// Format "s" gives the sortable form to whole seconds; the setter follows the same rules
        /// as CreatedDateText.
        /// </summary>
        public string UpdatedDateText 
        {
            get
            {
                if (this.UpdatedDate.HasValue)
                    return this.UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.UpdatedDate = Convert.ToDateTime(value);
            }
        }


        //<summary>
        // Bind to WebAPI Model. 
        // This method sets all propeties to each other.
        // </summary>
        public void Bind(secMoneyPaymentModel model)
        {
            // Nulls are copied too, so the target matches model in every plain value; _BytesText
            // and BusinessObjectObject stay as they were.
            this.Name = model.Name;
            this.NameKey = model.NameKey;
            this.GuidPaymentType = model.GuidPaymentType;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
        }
    
        // <summary>
        // GetBusinessObject
        // </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyPayment GetBusinessObject()
        {
            // Fields that are null here are skipped, so the new object keeps its defaults for
            // them.
            SOLLAVO.Core.Security.BusinessObjects.secMoneyPayment result = new SOLLAVO.Core.Security.BusinessObjects.secMoneyPayment();

            // Trimming and then removing tabs turns " Bank\t Wire\t" into "Bank Wire".
            if (this.Name != null)
                result.Name = this.Name.Trim().Replace("\t", string.Empty);

            if (this.NameKey != null)
                result.NameKey = this.NameKey.Trim().Replace("\t", string.Empty);

            if ((this.GuidPaymentType != null) && this.GuidPaymentType.HasValue)
                result.GuidPaymentType = this.GuidPaymentType.Value;

            if ((this.Bytes != null) && this.Bytes.HasValue)
                result.Bytes = this.Bytes.Value;

            if ((this.CreatedDate != null) && this.CreatedDate.HasValue)
            {
                if (this.CreatedDate != null && this.CreatedDate.HasValue)
                    result.CreatedDate = this.CreatedDate.Value;
            }

            if ((this.UpdatedDate != null) && this.UpdatedDate.HasValue)
            {
                if (this.UpdatedDate != null && this.UpdatedDate.HasValue)
                    result.UpdatedDate = this.UpdatedDate.Value;
            }


            return result;
        }
    
        // <summary>
        // Bind
        // </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secMoneyPayment businessObject)
        {
            // The source is kept before any field is read from it.
            this.BusinessObjectObject = businessObject;

            // Name is taken only when non-null; otherwise the model keeps its current Name.
            if (businessObject.Name != null)
                this.Name = businessObject.Name;

            // NameKey is always set: null becomes "", and other text is trimmed with tabs removed,
            // matching GetBusinessObject.
            this.NameKey = businessObject.NameKey != null ? businessObject.NameKey.Trim().Replace("\t", string.Empty) : "";

                // The key is copied without a check, so Id follows the source.
                this.GuidPaymentType = businessObject.GuidPaymentType;

            // Bytes and dates that are missing on the source leave the model's values unchanged.
            if (businessObject.Bytes != null && businessObject.Bytes.HasValue)
                this.Bytes = businessObject.Bytes.Value;

            if (businessObject.CreatedDate != null && businessObject.CreatedDate.HasValue)
                this.CreatedDate = businessObject.CreatedDate.Value;

            if (businessObject.UpdatedDate != null && businessObject.UpdatedDate.HasValue)
                this.UpdatedDate = businessObject.UpdatedDate.Value;
        }
    }        
}
