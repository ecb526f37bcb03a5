/*
 * Converts a money movement type between its API model and its business object. The constructor or
 * Bind(businessObject) fills the model and keeps the source on the inherited BusinessObjectObject.
 * GetBusinessObject builds a new business object, trimming text and stripping tabs, and
 * Bind(model) copies plain values from another model. The Text properties give string views of the
 * number and dates for forms, and the date texts parse input back into the dates.
 */
using System;
using SOLLAVO.Core.Common.Entities;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secMoneyMovementTypes
{
    public class secMoneyMovementTypeModel : SOLLAVO.Core.Api.Models.ModelBase
    {
        /// <summary>
        /// Bind reads the argument at once, so a null argument throws NullReferenceException.
        /// </summary>
        public secMoneyMovementTypeModel(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovementType resultObj) 
        {
            this.Bind(resultObj);
        }

        public secMoneyMovementTypeModel()
        {
        }

        /// <summary>
        /// Id is GuidMoneyMovementType as a string, or "" when it is null. Null or empty text clears
        /// GuidMoneyMovementType; Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id 
        { 
            get 
            {
                return this.GuidMoneyMovementType.ToString();
            }
            set 
            {
                this.GuidMoneyMovementType = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); 
            }
        }

        /// <summary>
        /// Shows NameKey, or "" when it is null, even though Name is the required field.
        /// </summary>
        public override string ToString()
        {
            if (this.NameKey != null)
                return this.NameKey.ToString();
            else
                return "";
        }


        public String NameKey { get; set; }

        /// <summary>
        /// DataAnnotations validation by default rejects a Required string that is null, empty or
        /// only whitespace.
        /// </summary>
        [Required]
        public String Name { get; set; }

        [SystemProperty]
        public Guid? GuidMoneyMovementType { get; set; }

        public int? Bytes { get; set; }

        /// <summary>
        /// Backs BytesText; neither Bind method nor GetBusinessObject copies it.
        /// </summary>
        public String _BytesText = null;

        /// <summary>
        /// Returns the stored text when it is non-empty, else Bytes in digits, else "". The setter
        /// never parses into Bytes: with Bytes 42, setting "x" reads back "x" while Bytes stays 42,
        /// and setting "" reads back "42".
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
        /// Shows only the current culture's short date, so writing that text back sets CreatedDate
        /// to midnight of the same day. The setter uses Convert.ToDateTime, throws FormatException
        /// on bad text and ignores null or empty text, so it cannot clear the date.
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
        /// The "s" pattern keeps the time to the whole second, so it survives a round trip better
        /// than the short date; the setter behaves like CreatedDateText's.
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
        public void Bind(secMoneyMovementTypeModel model)
        {
            // Copies every value, nulls included, so the target matches model; _BytesText and
            // BusinessObjectObject are not copied.
            this.NameKey = model.NameKey;
            this.Name = model.Name;
            this.GuidMoneyMovementType = model.GuidMoneyMovementType;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
        }
    
        // <summary>
        // GetBusinessObject
        // </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovementType GetBusinessObject()
        {
            // Values that are null here are not assigned, so the new object keeps its own defaults
            // for them.
            SOLLAVO.Core.Security.BusinessObjects.secMoneyMovementType result = new SOLLAVO.Core.Security.BusinessObjects.secMoneyMovementType();

            // Trim runs before tab removal: "  Cash\tIn \t" becomes "CashIn".
            if (this.NameKey != null)
                result.NameKey = this.NameKey.Trim().Replace("\t", string.Empty);

            if (this.Name != null)
                result.Name = this.Name.Trim().Replace("\t", string.Empty);

            if ((this.GuidMoneyMovementType != null) && this.GuidMoneyMovementType.HasValue)
                result.GuidMoneyMovementType = this.GuidMoneyMovementType.Value;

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
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovementType businessObject)
        {
            // The source is stored before any of its fields is read.
            this.BusinessObjectObject = businessObject;

            // A null NameKey on the source leaves the model's current NameKey in place.
            if (businessObject.NameKey != null)
                this.NameKey = businessObject.NameKey;

            // Name is always overwritten: null becomes "" and other text gets the same cleanup
            // GetBusinessObject applies.
            this.Name = businessObject.Name != null ? businessObject.Name.Trim().Replace("\t", string.Empty) : "";

                this.GuidMoneyMovementType = businessObject.GuidMoneyMovementType;

            // Bytes and the dates are copied only when present, so a model bound a second time
            // keeps older values that the new source lacks.
            if (businessObject.Bytes != null && businessObject.Bytes.HasValue)
                this.Bytes = businessObject.Bytes.Value;

            if (businessObject.CreatedDate != null && businessObject.CreatedDate.HasValue)
                this.CreatedDate = businessObject.CreatedDate.Value;

            if (businessObject.UpdatedDate != null && businessObject.UpdatedDate.HasValue)
                this.UpdatedDate = businessObject.UpdatedDate.Value;
        }
    }        
}
