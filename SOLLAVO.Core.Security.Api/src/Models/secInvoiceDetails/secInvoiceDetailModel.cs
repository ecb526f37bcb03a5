using System;
using SOLLAVO.Core.Api;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Models.secInvoiceDetails
{
	///<summary>
	///	Model representing the secInvoiceDetail class.
	///</summary>
	public class secInvoiceDetailModel : ModelBase
	{
		#region Fields

		/// <summary>
		/// Text overrides for the formatted properties below. While one is null or empty, its
		/// getter formats the matching typed value instead. Setting one never changes the typed
		/// value.
		/// </summary>
		public string _UnitPriceText = null;
		public string _DiscountText = null;
		public string _QtyText = null;
		public string _TotalText = null;
		public string _BytesText = null;
		public string _DiscountPercentText = null;

		#endregion

		#region Constructors
        /// <summary>
		/// Instantiate a new model from the secInvoiceDetail class.
		/// This will Bind the model passed in.
		/// </summary>
		/// <param name="resultObj">Instance of secInvoiceDetail to bind to model.</param>
		public secInvoiceDetailModel(secInvoiceDetail resultObj)
		{
			// Copies values from the business object and keeps a reference to it in
			// BusinessObjectObject.
			Bind(resultObj);
		}

		/// <summary>
		/// Instantiate a new model from the secInvoiceDetail class.
		/// </summary>
		public secInvoiceDetailModel(): base()
		{}
        #endregion

		#region Properties
		/// <summary>
		/// With no GuidInvoiceDetail the getter returns an empty string. Null or empty text clears
		/// GuidInvoiceDetail; Guid.Parse throws on malformed text.
		/// </summary>
		public override string Id
		{ 
			get { return GuidInvoiceDetail.ToString(); }
			set { GuidInvoiceDetail = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);}
		}
		public override string ToString()
		{
			// The display text is the Bytes count, or an empty string when Bytes is unset.
			if (Bytes != null)
				return Bytes.ToString();
			else
				return "";
		}

		/// <summary>
		/// Gets or Sets GuidInvoiceDetail
		/// </summary>
		[SystemProperty]
		public Guid? GuidInvoiceDetail { get; set; }

		/// <summary>
		/// Gets or Sets GuidInvoice
		/// </summary>
		public Guid? GuidInvoice { get; set; }

		/// <summary>
		/// Gets or Sets GuidFeatureConcept
		/// </summary>
		public Guid? GuidFeatureConcept { get; set; }

		/// <summary>
		/// Gets or Sets UnitPrice
		/// </summary>
		public decimal? UnitPrice { get; set; }
		
		/// <summary>
        /// Gets or Sets UnitPrice as Text.
        /// </summary>
		public string UnitPriceText
		{
			get
			{
				// An empty override counts as unset, so assigning "" brings back the formatted
				// UnitPrice.
				if (string.IsNullOrEmpty(_UnitPriceText))
				{
					// "{0:C}" formats as currency in the current culture, so 12.5 shows as
					// "$12.50" under en-US. Other cultures change the symbol and separators.
					if (UnitPrice.HasValue)
						return string.Format("{0:C}", UnitPrice);
					else
						return string.Empty;
				}
				else
				{
					return _UnitPriceText;
				}
			}
			set { _UnitPriceText = value; }
		}
		/// <summary>
		/// Gets or Sets Discount
		/// </summary>
		public decimal? Discount { get; set; }
		

		
		/// <summary>
        /// Gets or Sets Discount as Text.
        /// </summary>
		public string DiscountText
		{
			get
			{
				if (string.IsNullOrEmpty(_DiscountText))
				{
					// This uses plain ToString with no currency symbol, unlike UnitPriceText and
					// TotalText. A value of 0.15 shows as "0.15".
					if (Discount.HasValue)
						return Discount.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _DiscountText;
				}
			}
			set { _DiscountText = value; }
		}
		/// <summary>
		/// Gets or Sets Qty
		/// </summary>
		public decimal? Qty { get; set; }
		

		
		/// <summary>
        /// Gets or Sets Qty as Text.
        /// </summary>
		public string QtyText
		{
			get
			{
				if (string.IsNullOrEmpty(_QtyText))
				{
					if (Qty.HasValue)
						return Qty.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _QtyText;
				}
			}
			set { _QtyText = value; }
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
				// The short date follows the current culture's pattern, so the same date reads
				// differently on servers with different cultures.
				if (CreatedDate != null)
					return CreatedDate.Value.ToShortDateString();
				else
					return string.Empty;
			}
			set
			{
				// Null or empty text leaves CreatedDate unchanged, so text input cannot clear it.
				// Convert.ToDateTime parses with the current culture and throws FormatException on
				// unreadable text.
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
		/// Gets or Sets DiscountPercent
		/// </summary>
		public decimal? DiscountPercent { get; set; }
		

		
		/// <summary>
        /// Gets or Sets DiscountPercent as Text.
        /// </summary>
		public string DiscountPercentText
		{
			get
			{
				if (string.IsNullOrEmpty(_DiscountPercentText))
				{
					if (DiscountPercent.HasValue)
						return DiscountPercent.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _DiscountPercentText;
				}
			}
			set { _DiscountPercentText = value; }
		}
		/// <summary>
		/// Gets or Sets FksecFeatureConcept
		/// </summary>
		public Guid? FksecFeatureConcept { get; set; }
		
		/// <summary>
		/// Gets or Sets FksecFeatureConceptText
		/// </summary>
		public string FksecFeatureConceptText { get; set; }
		
		/// <summary>
		/// Gets or Sets FksecInvoice
		/// </summary>
		public Guid? FksecInvoice { get; set; }
		
		/// <summary>
		/// Gets or Sets FksecInvoiceText
		/// </summary>
		public string FksecInvoiceText { get; set; }
		#endregion Properties

		#region Business Object Conversion

		/// <summary>
		/// Bind a secInvoiceDetail object to this model.
		/// </summary>
		/// <param name="model">Instance of secInvoiceDetail to bind.</param>
		public void Bind(secInvoiceDetailModel model)
		{
			// Copies only the typed values. Text overrides and the Fk fields and their texts keep
			// their current values.
			GuidInvoiceDetail = model.GuidInvoiceDetail;
			GuidInvoice = model.GuidInvoice;
			GuidFeatureConcept = model.GuidFeatureConcept;
			UnitPrice = model.UnitPrice;
			Discount = model.Discount;
			Qty = model.Qty;
			Total = model.Total;
			Bytes = model.Bytes;
			CreatedDate = model.CreatedDate;
			UpdatedDate = model.UpdatedDate;
			DiscountPercent = model.DiscountPercent;
		}

		/// <summary>
		/// Get a instance of the secInvoiceDetail class from this model.
		/// </summary>
		/// <returns></returns>
		public secInvoiceDetail GetBusinessObject()
		{
			var result = new secInvoiceDetail();
			
			// Each value is copied only when set. Unset values leave the new business object's
			// defaults in place.
			if (GuidInvoiceDetail != null)
				result.GuidInvoiceDetail = GuidInvoiceDetail.Value;
            
			if (GuidInvoice != null)
				result.GuidInvoice = GuidInvoice.Value;
            
			if (GuidFeatureConcept != null)
				result.GuidFeatureConcept = GuidFeatureConcept.Value;
            
			if (UnitPrice != null)
				result.UnitPrice = UnitPrice.Value;
            
			if (Discount != null)
				result.Discount = Discount.Value;
            
			if (Qty != null)
				result.Qty = Qty.Value;
            
			if (Total != null)
				result.Total = Total.Value;
            
			if (Bytes != null)
				result.Bytes = Bytes.Value;
            
			if (CreatedDate != null)
				if (CreatedDate != null)
					result.CreatedDate = CreatedDate.Value;
            
			if (UpdatedDate != null)
				if (UpdatedDate != null)
					result.UpdatedDate = UpdatedDate.Value;
            
			if (DiscountPercent != null)
				result.DiscountPercent = DiscountPercent.Value;
            
			// The Fk value wins when both keys are set. When only the Guid key is set, it is
			// copied into the Fk property of this model, so this method changes the model. The
			// related object is a stub that carries only its key.
			if (FksecFeatureConcept != null || GuidFeatureConcept != null)
			{
				if (GuidFeatureConcept != null && FksecFeatureConcept == null)
					FksecFeatureConcept = GuidFeatureConcept;
				
				result.secFeatureConcept = new secFeatureConcept()
				{
					GuidFeatureConcept = FksecFeatureConcept.Value
				};
			}
			if (FksecInvoice != null || GuidInvoice != null)
			{
				if (GuidInvoice != null && FksecInvoice == null)
					FksecInvoice = GuidInvoice;
				
				result.secInvoice = new secInvoice()
				{
					GuidInvoice = FksecInvoice.Value
				};
			}
						return result;
		}	
	
		/// <summary>
		/// Bind a instance of the secInvoiceDetail to the model.
		/// </summary>
		/// <param name="businessObject">Business Object to Bind from.</param>
		public void Bind(secInvoiceDetail businessObject)
		{
			// Keeps the source object so the base model can reach it later.
			this.BusinessObjectObject = businessObject;
			
			// This key is assigned every time. The other fields are assigned only when the source
			// value is set, so null source values never clear what the model already holds.
			GuidInvoiceDetail = businessObject.GuidInvoiceDetail;
			if (businessObject.GuidInvoice != null)
				GuidInvoice = businessObject.GuidInvoice.Value;
			if (businessObject.GuidFeatureConcept != null)
				GuidFeatureConcept = businessObject.GuidFeatureConcept.Value;
			if (businessObject.UnitPrice != null)
				UnitPrice = businessObject.UnitPrice.Value;
			if (businessObject.Discount != null)
				Discount = businessObject.Discount.Value;
			if (businessObject.Qty != null)
				Qty = businessObject.Qty.Value;
			if (businessObject.Total != null)
				Total = businessObject.Total.Value;
			if (businessObject.Bytes != null)
				Bytes = businessObject.Bytes.Value;
			if (businessObject.CreatedDate != null)
				CreatedDate = businessObject.CreatedDate.Value;
			if (businessObject.UpdatedDate != null)
				UpdatedDate = businessObject.UpdatedDate.Value;
			if (businessObject.DiscountPercent != null)
				DiscountPercent = businessObject.DiscountPercent.Value;
			
			#region Foreign objects
			// The Fk key and its text are refreshed only when the related object is loaded.
			// Otherwise they keep their earlier values.
			if (businessObject.secFeatureConcept != null)
			{
				FksecFeatureConceptText = businessObject.secFeatureConcept.Name != null ? businessObject.secFeatureConcept.Name.ToString() : "";
				FksecFeatureConcept = businessObject.secFeatureConcept.GuidFeatureConcept;
					
			}
			if (businessObject.secInvoice != null)
			{
				// The display text for the invoice link is its currency code, or an empty string
				// when there is none.
				FksecInvoiceText = businessObject.secInvoice.CurrencyCode != null ? businessObject.secInvoice.CurrencyCode.ToString() : "";
				FksecInvoice = businessObject.secInvoice.GuidInvoice;
					
			}
			#endregion	
		}
        #endregion
        
	}
}
