/*
 * Maps a money movement between a secMoneyMovement business object and an API model with text
 * forms, following the same pattern as the coupon model. Bind(secMoneyMovement) loads the model
 * from a fetched object and keeps a reference to it. Bind(secMoneyMovementModel) copies typed
 * values from another model, and GetBusinessObject builds a new business object. Amount and
 * DateMovement are non-nullable, while the other values are copied only when they hold one. Six
 * references (movement type, user payment, two users and two companies) each pair a raw Guid with
 * an Fk key and display text, and GetBusinessObject turns each into an object that carries only
 * its key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common;

namespace SOLLAVO.Core.Security.Api.Models.secMoneyMovements
{
    /// <summary>
    /// Amount, Comments and DateMovement carry [Required], and GuidMovement is marked
    /// [SystemProperty].
    /// </summary>
    public class secMoneyMovementModel : ModelBase
    {
        /// <summary>
        /// Override texts for AmountText and BytesText. When one is null or empty, the getter
        /// formats the typed value instead; setting one never changes the number it shadows.
        /// </summary>
        public string _AmountText = null;
        public string _BytesText = null;

        /// <summary>
        /// Fills a new model from a fetched business object through Bind.
        /// </summary>
        public secMoneyMovementModel(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement resultObj)
        {
            this.Bind(resultObj);
        }

        public secMoneyMovementModel()
            : base()
        {

        }

        /// <summary>
        /// The string key is GuidMovement. A null GuidMovement reads back as "", because
        /// Nullable&lt;Guid&gt;.ToString returns an empty string.
        /// </summary>
        public override string Id
        {
            get
            {
                return GuidMovement.ToString();
            }
            set
            {
                // Null or empty text clears GuidMovement; Guid.Parse throws on malformed text.
                this.GuidMovement = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }

        /// <summary>
        /// Shows the movement by its Comments, or "" when Comments is null.
        /// </summary>
        public override string ToString()
        {
            if (this.Comments != null)
                return this.Comments.ToString();
            return "";
        }

///Param = @string j string ChargeOrPayment
        public System.String ChargeOrPayment { get; set; }

///Param = @decimal j decimal Amount
        [Required]
        public System.Decimal Amount { get; set; }

        /// <summary>
        /// Amount is non-nullable, so with no override this text is never empty: an unset Amount
        /// reads "0", and 12.50m reads "12.50" where the culture uses a dot.
        /// </summary>
        public System.String AmountText
        {
            get
            {
                //plain Value
                if (string.IsNullOrEmpty(this._AmountText))
                {
                    return this.Amount.ToString();
                }
                else
                {
                    return this._AmountText;
                }

            }
            set { this._AmountText = value; }
        }

///Param = @string j string Comments
        [Required]
        public System.String Comments { get; set; }

///Param = @Guid? p Guid? GuidMovement
        [SystemProperty]
        public System.Guid? GuidMovement { get; set; }

///Param = @DateTime j DateTime DateMovement
        [Required]
        public System.DateTime DateMovement { get; set; }

        /// <summary>
        /// DateMovement is a non-nullable DateTime, so this getter always produces a short date,
        /// even for an unset value, where it shows the date of default(DateTime).
        /// </summary>
        public System.String DateMovementText
        {
            get
            {
                if (this.DateMovement != null)
                {//conver to DateMovementText
                    return this.DateMovement.ToShortDateString();
                }
                else return string.Empty;
            }
            // Empty or null text keeps the current date. Other text that Convert.ToDateTime cannot
            // read throws a FormatException.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this.DateMovement = Convert.ToDateTime(value);
                }
            }
        }

///Param = @Nullable`1 p Nullable`1 UpdatedDate
        public System.DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Uses the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), so the time survives a round trip
        /// through this text.
        /// </summary>
        public System.String UpdatedDateText
        {
            get
            {
                if (this.UpdatedDate.HasValue)
                {//conver to UpdatedDateText
                    return this.UpdatedDate.Value.ToString("s");
                }
                else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this.UpdatedDate = Convert.ToDateTime(value);
                }
            }
        }

///Param = @Nullable`1 p Nullable`1 UpdatedBy
        public System.Guid? UpdatedBy { get; set; }

///Param = @Nullable`1 p Nullable`1 CreatedBy
        public System.Guid? CreatedBy { get; set; }

///Param = @Nullable`1 p Nullable`1 CreatedDate
        public System.DateTime? CreatedDate { get; set; }

        /// <summary>
        /// The setter parses any non-empty text. Posting back the displayed short date therefore
        /// sets CreatedDate's time of day to midnight.
        /// </summary>
        public System.String CreatedDateText
        {
            get
            {
                if (this.CreatedDate != null)
                {//conver to CreatedDateText
                    return this.CreatedDate.Value.ToShortDateString();
                }
                else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this.CreatedDate = Convert.ToDateTime(value);
                }
            }
        }

///Param = @Nullable`1 p Nullable`1 GuidUserPayment
        public System.Guid? GuidUserPayment { get; set; }

///Param = @Nullable`1 p Nullable`1 GuidCompanyAdd
        public System.Guid? GuidCompanyAdd { get; set; }

///Param = @Nullable`1 p Nullable`1 GuidCompanyCharge
        public System.Guid? GuidCompanyCharge { get; set; }

///Param = @Nullable`1 p Nullable`1 GuidUserCharge
        public System.Guid? GuidUserCharge { get; set; }

///Param = @Nullable`1 p Nullable`1 GuidUserAdd
        public System.Guid? GuidUserAdd { get; set; }

///Param = @Nullable`1 p Nullable`1 GuidMoneyMovementType
        public System.Guid? GuidMoneyMovementType { get; set; }

///Param = @Nullable`1 p Nullable`1 Bytes
        public System.Int32? Bytes { get; set; }

        /// <summary>
        /// Returns the override text if set, otherwise Bytes in integer form, or "" when Bytes is
        /// null.
        /// </summary>
        public System.String BytesText
        {
            get
            {
                //plain Value
                if (string.IsNullOrEmpty(this._BytesText))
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
            set { this._BytesText = value; }
        }

///Param = @Guid f BOReference FksecMoneyMovementType
        public Guid? FksecMoneyMovementType { get; set; }

        /// <summary>
        /// Display text for the movement type reference, filled by Bind(secMoneyMovement) from the
        /// type's NameKey.
        /// </summary>
        public string FksecMoneyMovementTypeText { get; set; }
///Param = @Guid f BOReference FksecUserPayment
        public Guid? FksecUserPayment { get; set; }

        /// <summary>
        /// Display text for the user payment reference, filled from that payment's Comments.
        /// </summary>
        public string FksecUserPaymentText { get; set; }
///Param = @Guid f BOReference FksecUser
        public Guid? FksecUser { get; set; }

        /// <summary>
        /// FksecUser pairs with GuidUserCharge, and its text comes from the user's UserName.
        /// </summary>
        public string FksecUserText { get; set; }
///Param = @Guid f BOReference FksecUser1
        public Guid? FksecUser1 { get; set; }

        /// <summary>
        /// FksecUser1 pairs with GuidUserAdd, and its text also comes from UserName.
        /// </summary>
        public string FksecUser1Text { get; set; }
///Param = @Guid f BOReference FksecCompany
        public Guid? FksecCompany { get; set; }

        /// <summary>
        /// FksecCompany pairs with GuidCompanyAdd, not GuidCompanyCharge, and its text comes from
        /// the company's Name.
        /// </summary>
        public string FksecCompanyText { get; set; }
///Param = @Guid f BOReference FksecCompany1
        public Guid? FksecCompany1 { get; set; }

        /// <summary>
        /// FksecCompany1 pairs with GuidCompanyCharge, and its text comes from the company's Name.
        /// </summary>
        public string FksecCompany1Text { get; set; }

        /// <summary>
        /// Copies only the typed properties from another model. The Fk keys, Fk texts, override
        /// texts and business object reference stay as they were.
        /// </summary>
        public void Bind(Models.secMoneyMovements.secMoneyMovementModel model)
        {
            this.ChargeOrPayment = model.ChargeOrPayment;
            this.Amount = model.Amount;
            this.Comments = model.Comments;
            this.GuidMovement = model.GuidMovement;
            this.DateMovement = model.DateMovement;
            this.UpdatedDate = model.UpdatedDate;
            this.UpdatedBy = model.UpdatedBy;
            this.CreatedBy = model.CreatedBy;
            this.CreatedDate = model.CreatedDate;
            this.GuidUserPayment = model.GuidUserPayment;
            this.GuidCompanyAdd = model.GuidCompanyAdd;
            this.GuidCompanyCharge = model.GuidCompanyCharge;
            this.GuidUserCharge = model.GuidUserCharge;
            this.GuidUserAdd = model.GuidUserAdd;
            this.GuidMoneyMovementType = model.GuidMoneyMovementType;
            this.Bytes = model.Bytes;
        }

        /// <summary>
        /// Builds a new secMoneyMovement. Null nullable values are skipped, so those members keep
        /// whatever the new object starts with.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement item = new SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement();
            
            // Text members are trimmed and every tab removed, so "\tCharge " becomes "Charge". A
            // null value is left unset.
            if (this.ChargeOrPayment != null)
                item.ChargeOrPayment = this.ChargeOrPayment.Trim().Replace("\t", string.Empty);
			
            if (this.Amount != null)
            item.Amount = this.Amount;
			
            if (this.Comments != null)
                item.Comments = this.Comments.Trim().Replace("\t", string.Empty);
			
            if (this.GuidMovement.HasValue)
                item.GuidMovement = this.GuidMovement.Value;
            
            // DateMovement is copied as it is, which is default(DateTime) if it was never set.
            item.DateMovement = this.DateMovement;
            if (this.UpdatedDate.HasValue)
            if (this.UpdatedDate.HasValue)
            item.UpdatedDate = this.UpdatedDate.Value;
			
            if (this.UpdatedBy.HasValue)
                item.UpdatedBy = this.UpdatedBy.Value;
			
            if (this.CreatedBy.HasValue)
                item.CreatedBy = this.CreatedBy.Value;
			
            if (this.CreatedDate.HasValue)
            if (this.CreatedDate.HasValue)
            item.CreatedDate = this.CreatedDate.Value;
			
            if (this.GuidUserPayment.HasValue)
                item.GuidUserPayment = this.GuidUserPayment.Value;
			
            if (this.GuidCompanyAdd.HasValue)
                item.GuidCompanyAdd = this.GuidCompanyAdd.Value;
			
            if (this.GuidCompanyCharge.HasValue)
                item.GuidCompanyCharge = this.GuidCompanyCharge.Value;
			
            if (this.GuidUserCharge.HasValue)
                item.GuidUserCharge = this.GuidUserCharge.Value;
			
            if (this.GuidUserAdd.HasValue)
                item.GuidUserAdd = this.GuidUserAdd.Value;
			
            if (this.GuidMoneyMovementType.HasValue)
                item.GuidMoneyMovementType = this.GuidMoneyMovementType.Value;
			
            if (this.Bytes.HasValue)
                item.Bytes = this.Bytes.Value;
			// Each reference key comes from its Fk field first and falls back to the raw Guid,
			// which is written back into the Fk field. Example: with FksecMoneyMovementType null
			// and GuidMoneyMovementType T, the stub gets T and the model's Fk field becomes T.
			if (this.FksecMoneyMovementType.HasValue || this.GuidMoneyMovementType.HasValue)
            {
                if (this.GuidMoneyMovementType.HasValue && this.FksecMoneyMovementType == null)
                    this.FksecMoneyMovementType = this.GuidMoneyMovementType;
                item.secMoneyMovementType = new SOLLAVO.Core.Security.BusinessObjects.secMoneyMovementType()
                    { GuidMoneyMovementType = this.FksecMoneyMovementType.Value };
            }
			if (this.FksecUserPayment.HasValue || this.GuidUserPayment.HasValue)
            {
                if (this.GuidUserPayment.HasValue && this.FksecUserPayment == null)
                    this.FksecUserPayment = this.GuidUserPayment;
                item.secUserPayment = new SOLLAVO.Core.Security.BusinessObjects.secUserPayment()
                    { GuidUserPayment = this.FksecUserPayment.Value };
            }
			// The users cross over by name: secUser takes FksecUser or GuidUserCharge, while
			// secUser1 takes FksecUser1 or GuidUserAdd.
			if (this.FksecUser.HasValue || this.GuidUserCharge.HasValue)
            {
                if (this.GuidUserCharge.HasValue && this.FksecUser == null)
                    this.FksecUser = this.GuidUserCharge;
                item.secUser = new SOLLAVO.Core.Security.BusinessObjects.secUser()
                    { GuidUser = this.FksecUser.Value };
            }
			if (this.FksecUser1.HasValue || this.GuidUserAdd.HasValue)
            {
                if (this.GuidUserAdd.HasValue && this.FksecUser1 == null)
                    this.FksecUser1 = this.GuidUserAdd;
                item.secUser1 = new SOLLAVO.Core.Security.BusinessObjects.secUser()
                    { GuidUser = this.FksecUser1.Value };
            }
			// secCompany takes FksecCompany or GuidCompanyAdd, while secCompany1 takes
			// FksecCompany1 or GuidCompanyCharge. Swapping the suffixes would swap the charged and
			// added company.
			if (this.FksecCompany.HasValue || this.GuidCompanyAdd.HasValue)
            {
                if (this.GuidCompanyAdd.HasValue && this.FksecCompany == null)
                    this.FksecCompany = this.GuidCompanyAdd;
                item.secCompany = new SOLLAVO.Core.Security.BusinessObjects.secCompany()
                    { GuidCompany = this.FksecCompany.Value };
            }
			if (this.FksecCompany1.HasValue || this.GuidCompanyCharge.HasValue)
            {
                if (this.GuidCompanyCharge.HasValue && this.FksecCompany1 == null)
                    this.FksecCompany1 = this.GuidCompanyCharge;
                item.secCompany1 = new SOLLAVO.Core.Security.BusinessObjects.secCompany()
                    { GuidCompany = this.FksecCompany1.Value };
            }

            return item;
        }

        /// <summary>
        /// Fills the model from a fetched object and keeps that object in BusinessObjectObject.
        /// Nullable members that are null on the object are skipped, so any earlier values on this
        /// model remain.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secMoneyMovement businessObject)
        {
            this.BusinessObjectObject = businessObject;
            // ChargeOrPayment is taken as stored, without the trim and tab removal that
            // GetBusinessObject applies, and is kept unchanged when null on the object.
            if (businessObject.ChargeOrPayment != null)
                this.ChargeOrPayment = businessObject.ChargeOrPayment;
			
            this.Amount = businessObject.Amount;
			
            // Comments is cleaned like in GetBusinessObject, and a null value becomes "" so that
            // ToString still returns a string.
            this.Comments = (businessObject.Comments != null) ? businessObject.Comments.Trim().Replace("\t", string.Empty) : ""; ;
			
            // GuidMovement, Amount and DateMovement are copied without a HasValue check.
            this.GuidMovement = businessObject.GuidMovement;

            this.DateMovement = businessObject.DateMovement;
            if (businessObject.UpdatedDate.HasValue)
                this.UpdatedDate = businessObject.UpdatedDate.Value;
			
            if (businessObject.UpdatedBy.HasValue)
                this.UpdatedBy = businessObject.UpdatedBy.Value;
			
            if (businessObject.CreatedBy.HasValue)
                this.CreatedBy = businessObject.CreatedBy.Value;
			
            if (businessObject.CreatedDate.HasValue)
                this.CreatedDate = businessObject.CreatedDate.Value;
			
            if (businessObject.GuidUserPayment.HasValue)
                this.GuidUserPayment = businessObject.GuidUserPayment.Value;
			
            if (businessObject.GuidCompanyAdd.HasValue)
                this.GuidCompanyAdd = businessObject.GuidCompanyAdd.Value;
			
            if (businessObject.GuidCompanyCharge.HasValue)
                this.GuidCompanyCharge = businessObject.GuidCompanyCharge.Value;
			
            if (businessObject.GuidUserCharge.HasValue)
                this.GuidUserCharge = businessObject.GuidUserCharge.Value;
			
            if (businessObject.GuidUserAdd.HasValue)
                this.GuidUserAdd = businessObject.GuidUserAdd.Value;
			
            if (businessObject.GuidMoneyMovementType.HasValue)
                this.GuidMoneyMovementType = businessObject.GuidMoneyMovementType.Value;
			
            if (businessObject.Bytes.HasValue)
                this.Bytes = businessObject.Bytes.Value;
			// Each loaded reference object fills its Fk key and a display text, which is "" when
			// the source member is null. A reference that is not loaded leaves its Fk pair
			// unchanged.
			if (businessObject.secMoneyMovementType != null)
            {
                this.FksecMoneyMovementTypeText = (businessObject.secMoneyMovementType.NameKey != null) ? businessObject.secMoneyMovementType.NameKey.ToString() : "";
				this.FksecMoneyMovementType = businessObject.secMoneyMovementType.GuidMoneyMovementType;
            }
			if (businessObject.secUserPayment != null)
            {
                this.FksecUserPaymentText = (businessObject.secUserPayment.Comments != null) ? businessObject.secUserPayment.Comments.ToString() : "";
				this.FksecUserPayment = businessObject.secUserPayment.GuidUserPayment;
            }
			// secUser and secUser1 both use UserName, so the charged and added users are told
			// apart only by which Fk pair they fill.
			if (businessObject.secUser != null)
            {
                this.FksecUserText = (businessObject.secUser.UserName != null) ? businessObject.secUser.UserName.ToString() : "";
				this.FksecUser = businessObject.secUser.GuidUser;
            }
			if (businessObject.secUser1 != null)
            {
                this.FksecUser1Text = (businessObject.secUser1.UserName != null) ? businessObject.secUser1.UserName.ToString() : "";
				this.FksecUser1 = businessObject.secUser1.GuidUser;
            }
			// The companies use Name; secCompany fills the pair that GetBusinessObject links to
			// GuidCompanyAdd.
			if (businessObject.secCompany != null)
            {
                this.FksecCompanyText = (businessObject.secCompany.Name != null) ? businessObject.secCompany.Name.ToString() : "";
				this.FksecCompany = businessObject.secCompany.GuidCompany;
            }
			if (businessObject.secCompany1 != null)
            {
                this.FksecCompany1Text = (businessObject.secCompany1.Name != null) ? businessObject.secCompany1.Name.ToString() : "";
				this.FksecCompany1 = businessObject.secCompany1.GuidCompany;
            }
			
        }
    }
}
