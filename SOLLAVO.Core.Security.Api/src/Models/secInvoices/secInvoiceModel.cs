using System;
using SOLLAVO.Core.Api;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Models.secInvoices
{
	///<summary>
	///	Model representing the secInvoice class.
	///</summary>
	public class secInvoiceModel : ModelBase
	{
		#region Fields

		/// <summary>
		/// Text overrides for the formatted properties below. While one is null or empty, its
		/// getter formats the matching typed value instead. Setting one never changes the typed
		/// value.
		/// </summary>
		public string _InvoiceNumText = null;
		public string _PreTotalText = null;
		public string _TaxesText = null;
		public string _TotalText = null;
		public string _CalculatedText = null;
		public string _BytesText = null;
		public string _TotalDiscountText = null;

		#endregion

		#region Constructors
        /// <summary>
		/// Instantiate a new model from the secInvoice class.
		/// This will Bind the model passed in.
		/// </summary>
		/// <param name="resultObj">Instance of secInvoice to bind to model.</param>
		public secInvoiceModel(secInvoice resultObj)
		{
			// Copies values from the business object and keeps a reference to it in
			// BusinessObjectObject.
			Bind(resultObj);
		}

		/// <summary>
		/// Instantiate a new model from the secInvoice class.
		/// </summary>
		public secInvoiceModel(): base()
		{}
        #endregion

		#region Properties
		public override string Id
		{ 
			// With no GuidInvoice the getter returns an empty string. Null or empty text clears
			// GuidInvoice; Guid.Parse throws on malformed text.
			get { return GuidInvoice.ToString(); }
			set { GuidInvoice = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);}
		}
		public override string ToString()
		{
			// The display text is the currency code, or an empty string when none is set.
			if (CurrencyCode != null)
				return CurrencyCode.ToString();
			else
				return "";
		}

		/// <summary>
		/// Gets or Sets GuidInvoice
		/// </summary>
		[SystemProperty]
		public Guid? GuidInvoice { get; set; }

		/// <summary>
		/// Gets or Sets GuidCompany
		/// </summary>
		public Guid? GuidCompany { get; set; }

		/// <summary>
		/// Gets or Sets InvoiceNum
		/// </summary>
		public int? InvoiceNum { get; set; }
		
		/// <summary>
        /// Gets or Sets InvoiceNum as Text.
        /// </summary>
		public string InvoiceNumText
		{
			get
			{
				// An empty override counts as unset, so assigning "" brings back the number
				// formatted from InvoiceNum.
				if (string.IsNullOrEmpty(_InvoiceNumText))
				{
					if (InvoiceNum.HasValue)
						return InvoiceNum.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _InvoiceNumText;
				}
			}
			set { _InvoiceNumText = value; }
		}
		/// <summary>
		/// Gets or Sets InvoiceDate
		/// </summary>
		public DateTime? InvoiceDate { get; set; }
		

		
		/// <summary>
        /// Gets or Sets InvoiceDate as Text.
        /// </summary>
		public string InvoiceDateText
		{
			get
			{
				// The short date follows the current culture's pattern.
				if (InvoiceDate != null)
					return InvoiceDate.Value.ToShortDateString();
				else
					return string.Empty;
			}
			set
			{
				// Null or empty text leaves InvoiceDate unchanged, so text cannot clear it.
				// Convert.ToDateTime uses the current culture and throws FormatException on
				// unreadable text.
				if (!string.IsNullOrEmpty(value))
					InvoiceDate = Convert.ToDateTime(value);
			}
		}
		/// <summary>
		/// Gets or Sets ServicesFrom
		/// </summary>
		public DateTime? ServicesFrom { get; set; }
		

		
		/// <summary>
        /// Gets or Sets ServicesFrom as Text.
        /// </summary>
		public string ServicesFromText
		{
			get
			{
				if (ServicesFrom != null)
					return ServicesFrom.Value.ToShortDateString();
				else
					return string.Empty;
			}
			set
			{
				// Null or empty text is ignored. Text that cannot be parsed throws.
				if (!string.IsNullOrEmpty(value))
					ServicesFrom = Convert.ToDateTime(value);
			}
		}
		/// <summary>
		/// Gets or Sets ServicesTo
		/// </summary>
		public DateTime? ServicesTo { get; set; }
		

		
		/// <summary>
        /// Gets or Sets ServicesTo as Text.
        /// </summary>
		public string ServicesToText
		{
			get
			{
				if (ServicesTo != null)
					return ServicesTo.Value.ToShortDateString();
				else
					return string.Empty;
			}
			set
			{
				// Null or empty text is ignored. Text that cannot be parsed throws.
				if (!string.IsNullOrEmpty(value))
					ServicesTo = Convert.ToDateTime(value);
			}
		}
		/// <summary>
		/// Gets or Sets PreTotal
		/// </summary>
		public decimal? PreTotal { get; set; }
		

		
		/// <summary>
        /// Gets or Sets PreTotal as Text.
        /// </summary>
		public string PreTotalText
		{
			get
			{
				if (string.IsNullOrEmpty(_PreTotalText))
				{
					// PreTotal and Taxes use plain ToString with no currency symbol, while
					// TotalText uses "{0:C}". A value of 100.5 shows here as "100.5".
					if (PreTotal.HasValue)
						return PreTotal.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _PreTotalText;
				}
			}
			set { _PreTotalText = value; }
		}
		/// <summary>
		/// Gets or Sets Taxes
		/// </summary>
		public decimal? Taxes { get; set; }
		

		
		/// <summary>
        /// Gets or Sets Taxes as Text.
        /// </summary>
		public string TaxesText
		{
			get
			{
				if (string.IsNullOrEmpty(_TaxesText))
				{
					if (Taxes.HasValue)
						return Taxes.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _TaxesText;
				}
			}
			set { _TaxesText = value; }
		}
		/// <summary>
		/// Gets or Sets Total
		/// </summary>
		public decimal? Total { get; set; }
		

		
		/// <summary>
        /// Gets or Sets Total as Text.
        /// </summary>
		public string TotalText
		{
			get
			{
				if (string.IsNullOrEmpty(_TotalText))
				{
					// "{0:C}" formats as currency in the current culture, not in CurrencyCode. A
					// value of 110.55 shows as "$110.55" under en-US even when CurrencyCode names
					// a different currency.
					if (Total.HasValue)
						return string.Format("{0:C}", Total);
					else
						return string.Empty;
				}
				else
				{
					return _TotalText;
				}
			}
			set { _TotalText = value; }
		}
		/// <summary>
		/// Gets or Sets CurrencyCode
		/// </summary>
		public string CurrencyCode { get; set; }
		/// <summary>
		/// Gets or Sets GuidCompanyModule
		/// </summary>
		public Guid? GuidCompanyModule { get; set; }

		/// <summary>
		/// Gets or Sets Calculated
		/// </summary>
		public bool? Calculated { get; set; }
		

		
		/// <summary>
        /// Gets or Sets Calculated as Text.
        /// </summary>
		public string CalculatedText
		{
			get
			{
				if (string.IsNullOrEmpty(_CalculatedText))
				{
					// A bool formats as "True" or "False".
					if (Calculated.HasValue)
						return Calculated.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _CalculatedText;
				}
			}
			set { _CalculatedText = value; }
		}
		/// <summary>
		/// Gets or Sets GuidModule
		/// </summary>
		public Guid? GuidModule { get; set; }

		/// <summary>
		/// Gets or Sets Bytes
		/// </summary>
		public int? Bytes { get; set; }
		

		
		/// <summary>
        /// Gets or Sets Bytes as Text.
        /// </summary>
		public string BytesText
		{
			get
			{
				if (string.IsNullOrEmpty(_BytesText))
				{
					if (Bytes.HasValue)
						return Bytes.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _BytesText;
				}
			}
			set { _BytesText = value; }
		}
		/// <summary>
		/// Gets or Sets CreatedDate
		/// </summary>
		public DateTime? CreatedDate { get; set; }
		

		
		/// <summary>
        /// Gets or Sets CreatedDate as Text.
        /// </summary>
		public string CreatedDateText
		{
			get
			{
				if (CreatedDate != null)
					return CreatedDate.Value.ToShortDateString();
				else
					return string.Empty;
			}
			set
			{
				if (!string.IsNullOrEmpty(value))
					CreatedDate = Convert.ToDateTime(value);
			}
		}
		/// <summary>
		/// Gets or Sets UpdatedDate
		/// </summary>
		public DateTime? UpdatedDate { get; set; }
		

		
		/// <summary>
        /// Gets or Sets UpdatedDate as Text.
        /// </summary>
		public string UpdatedDateText
		{
			get
			{
				// "s" gives yyyy-MM-ddTHH:mm:ss whatever the culture, so this text is not shaped
				// like the short dates above.
				if (UpdatedDate != null)
					return UpdatedDate.Value.ToString("s");
				else
					return string.Empty;
			}
			set
			{
				// Null or empty text leaves UpdatedDate unchanged. Text that cannot be parsed
				// throws.
				if (!string.IsNullOrEmpty(value))
					UpdatedDate = Convert.ToDateTime(value);
			}
		}
		/// <summary>
		/// Gets or Sets TotalDiscount
		/// </summary>
		public decimal? TotalDiscount { get; set; }
		

		
		/// <summary>
        /// Gets or Sets TotalDiscount as Text.
        /// </summary>
		public string TotalDiscountText
		{
			get
			{
				if (string.IsNullOrEmpty(_TotalDiscountText))
				{
					if (TotalDiscount.HasValue)
						return TotalDiscount.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _TotalDiscountText;
				}
			}
			set { _TotalDiscountText = value; }
		}
		/// <summary>
		/// Gets or Sets FksecCompany
		/// </summary>
		public Guid? FksecCompany { get; set; }
		
		/// <summary>
		/// Gets or Sets FksecCompanyText
		/// </summary>
		public string FksecCompanyText { get; set; }
		
		/// <summary>
		/// Gets or Sets FksecModule
		/// </summary>
		public Guid? FksecModule { get; set; }
		
		/// <summary>
		/// Gets or Sets FksecModuleText
		/// </summary>
		public string FksecModuleText { get; set; }
		
		/// <summary>
		/// Gets or Sets FksecCompanyModule
		/// </summary>
		public Guid? FksecCompanyModule { get; set; }
		
		/// <summary>
		/// Gets or Sets FksecCompanyModuleText
		/// </summary>
		public string FksecCompanyModuleText { get; set; }
		
		/// <summary>
		/// Gets or Sets TitleDesc
		/// </summary>
		public string TitleDesc { get; set; }
		#endregion Properties

		#region Business Object Conversion

		/// <summary>
		/// Bind a secInvoice object to this model.
		/// </summary>
		/// <param name="model">Instance of secInvoice to bind.</param>
		public void Bind(secInvoiceModel model)
		{
			// Copies the typed values and TitleDesc. Text overrides and the Fk fields and their
			// texts keep their current values.
			GuidInvoice = model.GuidInvoice;
			GuidCompany = model.GuidCompany;
			InvoiceNum = model.InvoiceNum;
			InvoiceDate = model.InvoiceDate;
			ServicesFrom = model.ServicesFrom;
			ServicesTo = model.ServicesTo;
			PreTotal = model.PreTotal;
			Taxes = model.Taxes;
			Total = model.Total;
			CurrencyCode = model.CurrencyCode;
			GuidCompanyModule = model.GuidCompanyModule;
			Calculated = model.Calculated;
			GuidModule = model.GuidModule;
			Bytes = model.Bytes;
			CreatedDate = model.CreatedDate;
			UpdatedDate = model.UpdatedDate;
			TotalDiscount = model.TotalDiscount;
			TitleDesc = model.TitleDesc;
		}

		/// <summary>
		/// Get a instance of the secInvoice class from this model.
		/// </summary>
		/// <returns></returns>
		public secInvoice GetBusinessObject()
		{
			var result = new secInvoice();
			
			// Each value is copied only when set. Unset values leave the business object's
			// defaults in place.
			if (GuidInvoice != null)
				result.GuidInvoice = GuidInvoice.Value;
            
			if (GuidCompany != null)
				result.GuidCompany = GuidCompany.Value;
            
			if (InvoiceNum != null)
				result.InvoiceNum = InvoiceNum.Value;
            
			if (InvoiceDate != null)
				if (InvoiceDate != null)
					result.InvoiceDate = InvoiceDate.Value;
            
			if (ServicesFrom != null)
				if (ServicesFrom != null)
					result.ServicesFrom = ServicesFrom.Value;
            
			if (ServicesTo != null)
				if (ServicesTo != null)
					result.ServicesTo = ServicesTo.Value;
            
			if (PreTotal != null)
				result.PreTotal = PreTotal.Value;
            
			if (Taxes != null)
				result.Taxes = Taxes.Value;
            
			if (Total != null)
				result.Total = Total.Value;
            
			// Trim strips surrounding whitespace, and Replace also removes inner tabs, so "  US\tD
			// " becomes "USD". The model's own CurrencyCode stays unchanged.
			if (CurrencyCode != null)
                result.CurrencyCode = CurrencyCode.Trim().Replace("\t", string.Empty);
			
			if (GuidCompanyModule != null)
				result.GuidCompanyModule = GuidCompanyModule.Value;
            
			if (Calculated != null)
				result.Calculated = Calculated.Value;
            
			if (GuidModule != null)
				result.GuidModule = GuidModule.Value;
            
			if (Bytes != null)
				result.Bytes = Bytes.Value;
            
			if (CreatedDate != null)
				if (CreatedDate != null)
					result.CreatedDate = CreatedDate.Value;
            
			if (UpdatedDate != null)
				if (UpdatedDate != null)
					result.UpdatedDate = UpdatedDate.Value;
            
			if (TotalDiscount != null)
				result.TotalDiscount = TotalDiscount.Value;
            
			// For each link, the Fk value wins when both keys are set. When only the Guid key is
			// set, it is copied into the Fk property of this model. The related object is a stub
			// that carries only its key.
			if (FksecCompany != null || GuidCompany != null)
			{
				if (GuidCompany != null && FksecCompany == null)
					FksecCompany = GuidCompany;
				
				result.secCompany = new secCompany()
				{
					GuidCompany = FksecCompany.Value
				};
			}
			if (FksecModule != null || GuidModule != null)
			{
				if (GuidModule != null && FksecModule == null)
					FksecModule = GuidModule;
				
				result.secModule = new secModule()
				{
					GuidModule = FksecModule.Value
				};
			}
			if (FksecCompanyModule != null || GuidCompanyModule != null)
			{
				if (GuidCompanyModule != null && FksecCompanyModule == null)
					FksecCompanyModule = GuidCompanyModule;
				
				result.secCompanyModule = new secCompanyModule()
				{
					GuidCompanyModule = FksecCompanyModule.Value
				};
			}
			// TitleDesc is cleaned the same way as CurrencyCode: surrounding whitespace and all
			// tabs are removed.
			if (TitleDesc != null)
                result.TitleDesc = TitleDesc.Trim().Replace("\t", string.Empty);
            
			return result;
		}	
	
		/// <summary>
		/// Bind a instance of the secInvoice to the model.
		/// </summary>
		/// <param name="businessObject">Business Object to Bind from.</param>
		public void Bind(secInvoice businessObject)
		{
			// Keeps the source object so the base model can reach it later.
			this.BusinessObjectObject = businessObject;
			
			// This key is assigned every time. The other fields, including the strings, are
			// assigned only when the source value is set, so null source values never clear what
			// the model already holds.
			GuidInvoice = businessObject.GuidInvoice;
			if (businessObject.GuidCompany != null)
				GuidCompany = businessObject.GuidCompany.Value;
			if (businessObject.InvoiceNum != null)
				InvoiceNum = businessObject.InvoiceNum.Value;
			if (businessObject.InvoiceDate != null)
				InvoiceDate = businessObject.InvoiceDate.Value;
			if (businessObject.ServicesFrom != null)
				ServicesFrom = businessObject.ServicesFrom.Value;
			if (businessObject.ServicesTo != null)
				ServicesTo = businessObject.ServicesTo.Value;
			if (businessObject.PreTotal != null)
				PreTotal = businessObject.PreTotal.Value;
			if (businessObject.Taxes != null)
				Taxes = businessObject.Taxes.Value;
			if (businessObject.Total != null)
				Total = businessObject.Total.Value;
			if (businessObject.CurrencyCode != null)
				CurrencyCode = businessObject.CurrencyCode;
			if (businessObject.GuidCompanyModule != null)
				GuidCompanyModule = businessObject.GuidCompanyModule.Value;
			if (businessObject.Calculated != null)
				Calculated = businessObject.Calculated.Value;
			if (businessObject.GuidModule != null)
				GuidModule = businessObject.GuidModule.Value;
			if (businessObject.Bytes != null)
				Bytes = businessObject.Bytes.Value;
			if (businessObject.CreatedDate != null)
				CreatedDate = businessObject.CreatedDate.Value;
			if (businessObject.UpdatedDate != null)
				UpdatedDate = businessObject.UpdatedDate.Value;
			if (businessObject.TotalDiscount != null)
				TotalDiscount = businessObject.TotalDiscount.Value;
			if (businessObject.TitleDesc != null)
				TitleDesc = businessObject.TitleDesc;
			
			#region Foreign objects
			// Each Fk key and its text are refreshed only when the related object is loaded. A
			// null name gives an empty text rather than null.
			if (businessObject.secCompany != null)
			{
				FksecCompanyText = businessObject.secCompany.Name != null ? businessObject.secCompany.Name.ToString() : "";
				FksecCompany = businessObject.secCompany.GuidCompany;
					
			}
			if (businessObject.secModule != null)
			{
				FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString() : "";
				FksecModule = businessObject.secModule.GuidModule;
					
			}
			if (businessObject.secCompanyModule != null)
			{
				// The display text for the company module link is its custom domain, not a name.
				FksecCompanyModuleText = businessObject.secCompanyModule.CustomDomain != null ? businessObject.secCompanyModule.CustomDomain.ToString() : "";
				FksecCompanyModule = businessObject.secCompanyModule.GuidCompanyModule;
					
			}
			#endregion	
		}
        #endregion
        
	}
}
