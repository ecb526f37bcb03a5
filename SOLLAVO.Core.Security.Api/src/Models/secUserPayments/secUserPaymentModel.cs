/*
 * Holds two API models. secUserPaymentModel maps a user payment between its business object and
 * form text, and BuyCreditModel maps a credit purchase made of an integer id and an amount. Each
 * model is built from its business object through Bind, copies scalar values between models
 * through Bind(model) and produces a fresh business object through GetBusinessObject. The payment
 * model also links to a payment method, a user and a company. Its Bind reads their keys and names
 * when they are loaded, and its GetBusinessObject attaches key-only objects picked from the
 * foreign-key fields or, if those are empty, from the matching Guid values.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace SOLLAVO.Core.Security.Api.Models.secUserPayments
{
	public class secUserPaymentModel : ModelBase
	{
         /// <summary>
         /// Raw texts for AmountText and BytesText. When non-empty, each is returned instead of the
         /// formatted number.
         /// </summary>
         public string _AmountText = null;
 public string _BytesText = null;

		/// <summary>
		/// Delegates to Bind(secUserPayment), which also records the object as
		/// BusinessObjectObject.
		/// </summary>
		public secUserPaymentModel(secUserPayment resultObj)
        {
            Bind(resultObj);   
        }

		public secUserPaymentModel() : base(){}

		public override string Id
		{
			get
			{
				// Gives "" when GuidUserPayment is null, since a null Guid? formats as empty text.
				return GuidUserPayment.ToString();
			}
			set
			{
				// Null or empty text clears GuidUserPayment; Guid.Parse throws on malformed text.
				GuidUserPayment = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
			}
		}

		/// <summary>
		/// The payment is shown by its Comments, or "" when there are none.
		/// </summary>
		public override string ToString()
		{
			if (Comments != null) return Comments.ToString();
			return "";
		}


		/// <summary>
		/// GuidUserPayment - System.Guid
		/// </summary>
		[SystemProperty]
		public Guid? GuidUserPayment { get; set; }
		
		/// <summary>
		/// Amount - System.Decimal
		/// </summary>
		public decimal? Amount { get; set; }

        public string AmountText
        {
            get
            {
                // With no stored text, Amount 25m gives "25", and a null Amount gives ""; set text
                // is returned as given and does not change Amount.
                if (string.IsNullOrEmpty(_AmountText))
                {
                    if (Amount.HasValue) return Amount.ToString();
                    else return string.Empty;
                }
                else
                {
                    return _AmountText;
                }
            }
            set
            {
                _AmountText = value;
            }
        }
		
		/// <summary>
		/// UpdatedDate - System.DateTime
		/// </summary>
		public DateTime? UpdatedDate { get; set; }

        public string UpdatedDateText
        {
            get
            {
                // Uses the culture-independent "s" pattern, yyyy-MM-ddTHH:mm:ss.
                if (UpdatedDate.HasValue) return UpdatedDate.Value.ToString("s");
                else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value);
            }
        }
		
		/// <summary>
		/// CreatedDate - System.DateTime
		/// </summary>
		public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// The getter uses the culture's short date, or "" when unset. The setter throws
        /// FormatException on unreadable text and ignores null or empty input.
        /// </summary>
        public string CreatedDateText
        {
            get
            {
                if (CreatedDate.HasValue) return CreatedDate.Value.ToShortDateString();
                else return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value);
            }
        }
		
		/// <summary>
		/// Comments - System.String
		/// </summary>
		public string Comments { get; set; }
		
		/// <summary>
		/// GuidCompany - System.Guid
		/// </summary>
		public Guid? GuidCompany { get; set; }
		
		/// <summary>
		/// GuidPaymentMethod - System.Guid
		/// </summary>
		public Guid? GuidPaymentMethod { get; set; }
		
		/// <summary>
		/// GuidUser - System.Guid
		/// </summary>
		public Guid? GuidUser { get; set; }
		
		/// <summary>
		/// CreatedBy - System.Guid
		/// </summary>
		public Guid? CreatedBy { get; set; }
		
		/// <summary>
		/// UpdatedBy - System.Guid
		/// </summary>
		public Guid? UpdatedBy { get; set; }
		
		/// <summary>
		/// Bytes - System.Int32
		/// </summary>
		public int? Bytes { get; set; }

        public string BytesText
        {
            get
            {
                // Returns stored text first, then the Bytes number, then "".
                if (string.IsNullOrEmpty(_BytesText))
                {
                    if (Bytes.HasValue) return Bytes.ToString();
                    else return string.Empty;
                }
                else
                {
                    return _BytesText;
                }
            }
            set
            {
                _BytesText = value;
            }
        }
		
		/// <summary>
		/// Foreign key to secPaymentMethod
		/// </summary>
		public Guid? FksecPaymentMethod { get; set; }
		/// <summary>
		/// Display texts that Bind fills from the loaded payment method's Name, user's UserName and
		/// company's Name.
		/// </summary>
		public string FksecPaymentMethodText { get; set; }
		
		/// <summary>
		/// Foreign key to secUser
		/// </summary>
		public Guid? FksecUser { get; set; }
		public string FksecUserText { get; set; }
		
		/// <summary>
		/// Foreign key to secCompany
		/// </summary>
		public Guid? FksecCompany { get; set; }
		public string FksecCompanyText { get; set; }
		

		/// <summary>
		/// Bind view model to model
		/// </summary>
		/// <param name="model">secUserPaymentModel</param>
		public void Bind(secUserPaymentModel model)
		{
			// Copies eleven scalar values. Foreign keys, display texts, raw texts and
			// BusinessObjectObject are not copied.
			GuidUserPayment  = model.GuidUserPayment;
			Amount  = model.Amount;
			UpdatedDate  = model.UpdatedDate;
			CreatedDate  = model.CreatedDate;
			Comments  = model.Comments;
			GuidCompany  = model.GuidCompany;
			GuidPaymentMethod  = model.GuidPaymentMethod;
			GuidUser  = model.GuidUser;
			CreatedBy  = model.CreatedBy;
			UpdatedBy  = model.UpdatedBy;
			Bytes  = model.Bytes;
		}
		
		/// <summary>
		/// Get business object from view model
		/// </summary>
		/// <returns>secUserPayment</returns>
		public secUserPayment GetBusinessObject()
		{
			// Each value is copied only when it has one, so absent values leave the new object's
			// defaults.
			secUserPayment businessObject = new secUserPayment();

			if (GuidUserPayment.HasValue) businessObject.GuidUserPayment = GuidUserPayment.Value;
			if (Amount.HasValue) businessObject.Amount = Amount.Value;
			if (UpdatedDate != null && UpdatedDate.HasValue) businessObject.UpdatedDate = UpdatedDate.Value;
			if (CreatedDate != null && CreatedDate.HasValue) businessObject.CreatedDate = CreatedDate.Value;
			// Trims both ends and removes every tab, so " a\tb " becomes "ab". The model's own
			// Comments stays as typed.
			if (Comments != null) businessObject.Comments = Comments.Trim().Replace("\t",string.Empty);
			if (GuidCompany.HasValue) businessObject.GuidCompany = GuidCompany.Value;
			if (GuidPaymentMethod.HasValue) businessObject.GuidPaymentMethod = GuidPaymentMethod.Value;
			if (GuidUser.HasValue) businessObject.GuidUser = GuidUser.Value;
			if (CreatedBy.HasValue) businessObject.CreatedBy = CreatedBy.Value;
			if (UpdatedBy.HasValue) businessObject.UpdatedBy = UpdatedBy.Value;
			if (Bytes.HasValue) businessObject.Bytes = Bytes.Value;
			
			// secPaymentMethod
			if (FksecPaymentMethod.HasValue || GuidPaymentMethod.HasValue)
			{
				// FksecPaymentMethod wins when set. Otherwise GuidPaymentMethod is written into
				// it, and a key-only method is attached. Nothing is attached when both are null.
				if (GuidPaymentMethod.HasValue && !FksecPaymentMethod.HasValue) FksecPaymentMethod = GuidPaymentMethod;
				businessObject.secPaymentMethod = new secPaymentMethod { GuidPaymentMethod = FksecPaymentMethod.Value };
			}
			
			// secUser
			if (FksecUser.HasValue || GuidUser.HasValue)
			{
				// Applies the same precedence for the user: FksecUser first, then GuidUser, which
				// is also stored back into FksecUser.
				if (GuidUser.HasValue && !FksecUser.HasValue) FksecUser = GuidUser;
				businessObject.secUser = new secUser { GuidUser = FksecUser.Value };
			}
			
			// secCompany
			if (FksecCompany.HasValue || GuidCompany.HasValue)
			{
				// Applies the same precedence for the company: FksecCompany first, then
				// GuidCompany.
				if (GuidCompany.HasValue && !FksecCompany.HasValue) FksecCompany = GuidCompany;
				businessObject.secCompany = new secCompany { GuidCompany = FksecCompany.Value };
			}
			return businessObject;
		}
		
		/// <summary>
		/// Bind business object
		/// </summary>
		/// <param name="businessObject">secUserPayment</param>
		public void Bind(secUserPayment businessObject)
		{
			BusinessObjectObject = businessObject;
			
			// The key is assigned directly. The others, Comments included, overwrite only when the
			// object holds a value.
			GuidUserPayment  = businessObject.GuidUserPayment;
			if (businessObject.Amount.HasValue) Amount = businessObject.Amount.Value;
			if (businessObject.UpdatedDate.HasValue) UpdatedDate = businessObject.UpdatedDate.Value;
			if (businessObject.CreatedDate.HasValue) CreatedDate = businessObject.CreatedDate.Value;
			if (businessObject.Comments != null) Comments = businessObject.Comments;
			if (businessObject.GuidCompany.HasValue) GuidCompany = businessObject.GuidCompany.Value;
			if (businessObject.GuidPaymentMethod.HasValue) GuidPaymentMethod = businessObject.GuidPaymentMethod.Value;
			if (businessObject.GuidUser.HasValue) GuidUser = businessObject.GuidUser.Value;
			if (businessObject.CreatedBy.HasValue) CreatedBy = businessObject.CreatedBy.Value;
			if (businessObject.UpdatedBy.HasValue) UpdatedBy = businessObject.UpdatedBy.Value;
			if (businessObject.Bytes.HasValue) Bytes = businessObject.Bytes.Value;
			
			// A loaded payment method supplies its Name as text, or "" when null, and its key
			// replaces FksecPaymentMethod.
			if (businessObject.secPaymentMethod != null)
			{
				// Text
				FksecPaymentMethodText = businessObject.secPaymentMethod.Name != null ? businessObject.secPaymentMethod.Name.ToString() : "";
				// Other
				FksecPaymentMethod = businessObject.secPaymentMethod.GuidPaymentMethod;
			}
			// The user's display text is its UserName rather than a name field.
			if (businessObject.secUser != null)
			{
				// Text
				FksecUserText = businessObject.secUser.UserName != null ? businessObject.secUser.UserName.ToString() : "";
				// Other
				FksecUser = businessObject.secUser.GuidUser;
			}
			// A loaded company supplies its Name and its GuidCompany; an absent one leaves
			// FksecCompany and its text untouched.
			if (businessObject.secCompany != null)
			{
				// Text
				FksecCompanyText = businessObject.secCompany.Name != null ? businessObject.secCompany.Name.ToString() : "";
				// Other
				FksecCompany = businessObject.secCompany.GuidCompany;
			}
			
		}

    }
    
    /// <summary>
    /// Maps a credit purchase with an integer key and a required amount, and has no related
    /// objects.
    /// </summary>
    public class BuyCreditModel : ModelBase
	{
         /// <summary>
         /// Raw text for AmountText; when non-empty, it takes precedence over the formatted Amount.
         /// </summary>
         public string _AmountText = null;

		public BuyCreditModel(BuyCredit resultObj)
        {
            Bind(resultObj);   
        }

		public BuyCreditModel() : base(){}

		public override string Id
		{
			get
			{
				// Gives "" when IdBuyCredit is null.
				return IdBuyCredit.ToString();
			}
			set
			{
				// Empty text leaves IdBuyCredit null; Int32.Parse throws on non-numeric text, for
				// example on a Guid string.
				IdBuyCredit = string.IsNullOrEmpty(value) ? null : Int32.Parse(value);
			}
		}

		public override string ToString()
		{
			// Shows the id itself, or "" when it is null.
			return IdBuyCredit.ToString();
		}


		/// <summary>
		/// IdBuyCredit - System.Int32
		/// </summary>
		[SystemProperty]
		public int? IdBuyCredit { get; set; }
		
		/// <summary>
		/// Amount - System.Decimal
		/// </summary>
		[Required]
		public decimal Amount { get; set; }

        public string AmountText
        {
            get
            {
                // Amount is non-nullable, so without stored text the getter always formats a
                // number, "0" for a fresh model.
                if (string.IsNullOrEmpty(_AmountText))
                {
                    return Amount.ToString();
                }
                else
                {
                    return _AmountText;
                }
            }
            set
            {
                _AmountText = value;
            }
        }
		

		/// <summary>
		/// Bind view model to model
		/// </summary>
		/// <param name="model">BuyCreditModel</param>
		public void Bind(BuyCreditModel model)
		{
			// Copies both values and leaves the raw amount text and BusinessObjectObject as they
			// were.
			IdBuyCredit  = model.IdBuyCredit;
			Amount  = model.Amount;
		}
		
		/// <summary>
		/// Get business object from view model
		/// </summary>
		/// <returns>BuyCredit</returns>
		public BuyCredit GetBusinessObject()
		{
			BuyCredit businessObject = new BuyCredit();

			if (IdBuyCredit.HasValue) businessObject.IdBuyCredit = IdBuyCredit.Value;
			// Amount is copied unconditionally, so an unset model sends 0.
			businessObject.Amount = Amount;
			return businessObject;
		}
		
		/// <summary>
		/// Bind business object
		/// </summary>
		/// <param name="businessObject">BuyCredit</param>
		public void Bind(BuyCredit businessObject)
		{
			BusinessObjectObject = businessObject;
			
			// Both values are assigned directly, with no presence checks.
			IdBuyCredit  = businessObject.IdBuyCredit;
			Amount  = businessObject.Amount;
			
		}
		
	}
}
