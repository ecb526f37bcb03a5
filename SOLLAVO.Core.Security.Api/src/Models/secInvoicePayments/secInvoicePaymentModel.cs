/*
 * Carries one invoice payment between the API and the secInvoicePayment business object.
 * Bind(secInvoicePayment) copies values in and fills FksecInvoice and its text from the related
 * invoice. GetBusinessObject copies the values back and attaches an invoice that carries only its
 * key. PaymentDateText, CreatedDateText and UpdatedDateText parse and format the dates.
 * VerifiedText, AmountText, BytesText and IsDeletedText return raw text from their _Text fields
 * when it is set, and the typed value otherwise.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
 namespace SOLLAVO.Core.Security.Api.Models.secInvoicePayments {
	public class secInvoicePaymentModel : ModelBase {
/// <summary>
/// The raw text fields back only the matching Text properties. Setting AmountText to "12,5" does
/// not change Amount, and GetBusinessObject still reads Amount.
/// </summary>
public string _VerifiedText = null ;
public string _AmountText = null ;
public string _BytesText = null ;
public string _IsDeletedText = null ;
  /// <summary>
  /// Bind reads the argument's members, so a null business object throws NullReferenceException.
  /// </summary>
  public secInvoicePaymentModel(secInvoicePayment resultObj)
	{			Bind(resultObj);	}
	
	public secInvoicePaymentModel()
	{		}

	
		/// <summary>
		/// Id is the text form of GuidInvoicePayment. When the key is null it reads as an empty
		/// string. Null or empty text clears GuidInvoicePayment; Guid.Parse throws on malformed text.
		/// </summary>
		public override String Id {
			get {					
				return GuidInvoicePayment.ToString();
			}			
			set {
				GuidInvoicePayment = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
			}
		}
		
		/// <summary>
		/// Display text is Bytes as text, or "" when Bytes is null.
		/// </summary>
		public override String ToString()
		{
			if (Bytes != null) 
			return Bytes.ToString();
			else 
			return "";
		}
		
			[SystemProperty]
			public Guid? GuidInvoicePayment {
 get;
 set; 
 }			
			public DateTime? PaymentDate {
 get;
 set; 
 }			
			/// <summary>
			/// Short-date form in the current culture, so any time of day is dropped from the text.
			/// </summary>
			public String PaymentDateText {
				get {
					if (PaymentDate != null)
					return (PaymentDate.Value).ToShortDateString();
					else
					return string.Empty;
				}
				// Empty text leaves PaymentDate unchanged. Other text is read by
				// Convert.ToDateTime in the current culture and throws FormatException when
				// invalid.
				set {
					if(!string.IsNullOrEmpty(value))
					PaymentDate = Convert.ToDateTime(value);
				}
			}
			public Boolean? Verified {
 get;
 set; 
 }			
			public String VerifiedText
			{ 
				get { 
					if (string.IsNullOrEmpty(_VerifiedText))
					{ 
						if (Verified != null) return Verified.ToString(); 
						else return string.Empty; 
					}
					else
					{
						return _VerifiedText; 
					}
				} 
				set { 
					_VerifiedText = value; 
				}
			}
			public Guid? GuidInvoice {
 get;
 set; 
 }			
			public Decimal? Amount {
 get;
 set; 
 }			
			/// <summary>
			/// With Amount = 12.50m and no raw text this reads 12.50, written with the current
			/// culture's decimal separator, since Decimal keeps its scale when formatted.
			/// </summary>
			public String AmountText
			{ 
				get { 
					if (string.IsNullOrEmpty(_AmountText))
					{ 
						if (Amount != null) return Amount.ToString(); 
						else return string.Empty; 
					}
					else
					{
						return _AmountText; 
					}
				} 
				set { 
					_AmountText = value; 
				}
			}
			public Guid? CreatedBy {
 get;
 set; 
 }			
			public DateTime? CreatedDate {
 get;
 set; 
 }			
			public String CreatedDateText {
				get {
					if (CreatedDate != null)
					return (CreatedDate.Value).ToShortDateString();
					else
					return string.Empty;
				}
				set {
					if(!string.IsNullOrEmpty(value))
					CreatedDate = Convert.ToDateTime(value);
				}
			}
			public Guid? CompanyPayment {
 get;
 set; 
 }			
			public DateTime? UpdatedDate {
 get;
 set; 
 }			
			/// <summary>
			/// Uses the sortable "s" pattern, unlike the culture-dependent short dates above.
			/// </summary>
			public String UpdatedDateText {
				get {
					if (UpdatedDate != null)
					return ((DateTime)UpdatedDate).ToString("s");
					else
					return string.Empty;
				}
				set {
					if(!string.IsNullOrEmpty(value))
					UpdatedDate = Convert.ToDateTime(value);
				}
			}
			public Guid? UpdatedBy {
 get;
 set; 
 }			
			public Int32? Bytes {
 get;
 set; 
 }			
			public String BytesText
			{ 
				get { 
					if (string.IsNullOrEmpty(_BytesText))
					{ 
						if (Bytes != null) return Bytes.ToString(); 
						else return string.Empty; 
					}
					else
					{
						return _BytesText; 
					}
				} 
				set { 
					_BytesText = value; 
				}
			}
			public Boolean? IsDeleted {
 get;
 set; 
 }			
			public String IsDeletedText
			{ 
				get { 
					if (string.IsNullOrEmpty(_IsDeletedText))
					{ 
						if (IsDeleted != null) return IsDeleted.ToString(); 
						else return string.Empty; 
					}
					else
					{
						return _IsDeletedText; 
					}
				} 
				set { 
					_IsDeletedText = value; 
				}
			}
			/// <summary>
			/// Key of the related invoice. When it is null, GetBusinessObject copies GuidInvoice
			/// into it.
			/// </summary>
			public Guid? FksecInvoice { get; set; }
			public String FksecInvoiceText { get; set; }
		
		/// <summary>
		/// Copies all scalar values from another model, nulls included. FksecInvoice, its text, the
		/// raw text fields and BusinessObjectObject are left alone.
		/// </summary>
		public void Bind(secInvoicePaymentModel model)
		{ 
		 			GuidInvoicePayment = model.GuidInvoicePayment;
			PaymentDate = model.PaymentDate;
			Verified = model.Verified;
			GuidInvoice = model.GuidInvoice;
			Amount = model.Amount;
			CreatedBy = model.CreatedBy;
			CreatedDate = model.CreatedDate;
			CompanyPayment = model.CompanyPayment;
			UpdatedDate = model.UpdatedDate;
			UpdatedBy = model.UpdatedBy;
			Bytes = model.Bytes;
			IsDeleted = model.IsDeleted;


		}
		
		/// <summary>
		/// Nullable values are copied only when set, and the business object keeps its defaults
		/// otherwise. This model has no plain string fields, so nothing is trimmed.
		/// </summary>
		public secInvoicePayment GetBusinessObject()
		{			secInvoicePayment businessObject = new secInvoicePayment();
			if (GuidInvoicePayment != null) businessObject.GuidInvoicePayment = (Guid)GuidInvoicePayment;
			if (PaymentDate != null) businessObject.PaymentDate = (DateTime)PaymentDate;
			if (Verified != null) businessObject.Verified = (Boolean)Verified;
			if (GuidInvoice != null) businessObject.GuidInvoice = (Guid)GuidInvoice;
			if (Amount != null) businessObject.Amount = (Decimal)Amount;
			if (CreatedBy != null) businessObject.CreatedBy = (Guid)CreatedBy;
			if (CreatedDate != null) businessObject.CreatedDate = (DateTime)CreatedDate;
			if (CompanyPayment != null) businessObject.CompanyPayment = (Guid)CompanyPayment;
			if (UpdatedDate != null) businessObject.UpdatedDate = (DateTime)UpdatedDate;
			if (UpdatedBy != null) businessObject.UpdatedBy = (Guid)UpdatedBy;
			if (Bytes != null) businessObject.Bytes = (Int32)Bytes;
			if (IsDeleted != null) businessObject.IsDeleted = (Boolean)IsDeleted;

			// FksecInvoice takes precedence. If only GuidInvoice is set, it is copied into
			// FksecInvoice, changing this model, before the secInvoice is built with only its key.
			// With GuidInvoice = A and FksecInvoice = B, the business object gets GuidInvoice A
			// but secInvoice carries B.
			if(FksecInvoice != null || GuidInvoice != null){
				if(GuidInvoice != null && FksecInvoice == null) FksecInvoice = GuidInvoice;
				businessObject.secInvoice = new secInvoice{ GuidInvoice = (Guid)FksecInvoice };
			}
			return businessObject; 
		}
		
		/// <summary>
		/// Keeps the business object in BusinessObjectObject. The key is always copied and other
		/// values only when non-null, so model values survive nulls in the business object.
		/// </summary>
		public void Bind (secInvoicePayment businessObject)
		{
			this.BusinessObjectObject = businessObject;
			GuidInvoicePayment = businessObject.GuidInvoicePayment;
			if (businessObject.PaymentDate != null) PaymentDate = (DateTime)businessObject.PaymentDate;
			if (businessObject.Verified != null) Verified = (Boolean)businessObject.Verified;
			if (businessObject.GuidInvoice != null) GuidInvoice = (Guid)businessObject.GuidInvoice;
			if (businessObject.Amount != null) Amount = (Decimal)businessObject.Amount;
			if (businessObject.CreatedBy != null) CreatedBy = (Guid)businessObject.CreatedBy;
			if (businessObject.CreatedDate != null) CreatedDate = (DateTime)businessObject.CreatedDate;
			if (businessObject.CompanyPayment != null) CompanyPayment = (Guid)businessObject.CompanyPayment;
			if (businessObject.UpdatedDate != null) UpdatedDate = (DateTime)businessObject.UpdatedDate;
			if (businessObject.UpdatedBy != null) UpdatedBy = (Guid)businessObject.UpdatedBy;
			if (businessObject.Bytes != null) Bytes = (Int32)businessObject.Bytes;
			if (businessObject.IsDeleted != null) IsDeleted = (Boolean)businessObject.IsDeleted;

			if(businessObject.secInvoice != null){
				// The invoice's display text is its CurrencyCode, or "" when that is null.
				FksecInvoiceText = businessObject.secInvoice.CurrencyCode != null ? businessObject.secInvoice.CurrencyCode.ToString() : "";
				FksecInvoice = businessObject.secInvoice.GuidInvoice;
			}

		}
		

	}
}
