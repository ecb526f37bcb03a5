/*
 * Carries one invoice-payment file record between the API and the secInvPaymentFile business
 * object, which holds keys of both a file and an invoice payment. Bind(secInvPaymentFile) copies
 * values in and fills the Fk key and text pairs for the file and the payment. GetBusinessObject
 * copies the values back, trims Description and attaches related objects that carry only their
 * keys. IsDeletedText and BytesText return raw text from their _Text fields when it is set, and
 * the typed value otherwise.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.BusinessObjects;
 namespace SOLLAVO.Core.Security.Api.Models.secInvPaymentFiles {
	public class secInvPaymentFileModel : ModelBase {
/// <summary>
/// Raw text kept by the IsDeletedText setter. Non-empty text is returned in place of IsDeleted and
/// is not parsed back into it.
/// </summary>
public string _IsDeletedText = null ;
public string _BytesText = null ;
  public secInvPaymentFileModel(secInvPaymentFile resultObj)
	{			Bind(resultObj);	}
	
	public secInvPaymentFileModel()
	{		}

	
		/// <summary>
		/// Id is the text form of GuidInvPaymentFile. When the key is null it reads as an empty
		/// string. Null or empty text clears GuidInvPaymentFile; Guid.Parse throws on malformed text.
		/// </summary>
		public override String Id {
			get {					
				return GuidInvPaymentFile.ToString();
			}			
			set {
				GuidInvPaymentFile = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
			}
		}
		
		/// <summary>
		/// Display text is Description, or "" when it is null.
		/// </summary>
		public override String ToString()
		{
			if (Description != null) 
			return Description.ToString();
			else 
			return "";
		}
		
			[SystemProperty]
			public Guid? GuidInvPaymentFile {
 get;
 set; 
 }			
			public Guid? GuidInvoicePayment {
 get;
 set; 
 }			
			public Guid? GuidFile {
 get;
 set; 
 }			
			public String Description {
 get;
 set; 
 }			
			public DateTime? CreatedDate {
 get;
 set; 
 }			
			/// <summary>
			/// Short-date form in the current culture. The setter keeps the old date on empty text
			/// and throws FormatException on text that Convert.ToDateTime cannot read.
			/// </summary>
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
			public Guid? CreatedBy {
 get;
 set; 
 }			
			public DateTime? UpdatedDate {
 get;
 set; 
 }			
			/// <summary>
			/// Uses the sortable "s" pattern, which does not depend on culture, unlike
			/// CreatedDateText.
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
			public Boolean? IsDeleted {
 get;
 set; 
 }			
			/// <summary>
			/// With IsDeleted = true and no raw text this reads "True", the Boolean's ToString
			/// form.
			/// </summary>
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
			/// <summary>
			/// Key of the related file. When it is null, GetBusinessObject copies GuidFile into it.
			/// </summary>
			public Guid? FksecFile { get; set; }
			public String FksecFileText { get; set; }
			public Guid? FksecInvoicePayment { get; set; }
			public String FksecInvoicePaymentText { get; set; }
		
		/// <summary>
		/// Copies the scalar values from another model unconditionally, so nulls overwrite values
		/// here. The Fk pairs, the raw text fields and BusinessObjectObject stay as they are.
		/// </summary>
		public void Bind(secInvPaymentFileModel model)
		{ 
		 			GuidInvPaymentFile = model.GuidInvPaymentFile;
			GuidInvoicePayment = model.GuidInvoicePayment;
			GuidFile = model.GuidFile;
			Description = model.Description;
			CreatedDate = model.CreatedDate;
			CreatedBy = model.CreatedBy;
			UpdatedDate = model.UpdatedDate;
			UpdatedBy = model.UpdatedBy;
			IsDeleted = model.IsDeleted;
			Bytes = model.Bytes;





		}
		
		/// <summary>
		/// Description is trimmed and stripped of tabs. Other values are copied only when non-null.
		/// </summary>
		public secInvPaymentFile GetBusinessObject()
		{			secInvPaymentFile businessObject = new secInvPaymentFile();
			if (GuidInvPaymentFile != null) businessObject.GuidInvPaymentFile = (Guid)GuidInvPaymentFile;
			if (GuidInvoicePayment != null) businessObject.GuidInvoicePayment = (Guid)GuidInvoicePayment;
			if (GuidFile != null) businessObject.GuidFile = (Guid)GuidFile;
			if (Description != null) businessObject.Description = Description.Trim().Replace("\t", string.Empty);
			if (CreatedDate != null) businessObject.CreatedDate = (DateTime)CreatedDate;
			if (CreatedBy != null) businessObject.CreatedBy = (Guid)CreatedBy;
			if (UpdatedDate != null) businessObject.UpdatedDate = (DateTime)UpdatedDate;
			if (UpdatedBy != null) businessObject.UpdatedBy = (Guid)UpdatedBy;
			if (IsDeleted != null) businessObject.IsDeleted = (Boolean)IsDeleted;
			if (Bytes != null) businessObject.Bytes = (Int32)Bytes;

			// If only GuidFile is set, it is copied into FksecFile first, which changes the model
			// itself, so the cast always sees a non-null key. When both are set and differ, the
			// related secFile gets FksecFile while GuidFile fills the scalar field.
			if(FksecFile != null || GuidFile != null){
				if(GuidFile != null && FksecFile == null) FksecFile = GuidFile;
				businessObject.secFile = new secFile{ GuidFile = (Guid)FksecFile };
			}
			if(FksecInvoicePayment != null || GuidInvoicePayment != null){
				if(GuidInvoicePayment != null && FksecInvoicePayment == null) FksecInvoicePayment = GuidInvoicePayment;
				businessObject.secInvoicePayment = new secInvoicePayment{ GuidInvoicePayment = (Guid)FksecInvoicePayment };
			}
			return businessObject; 
		}
		
		/// <summary>
		/// Keeps the business object in BusinessObjectObject. The key is copied unconditionally and
		/// other values only when non-null, so existing model values survive nulls.
		/// </summary>
		public void Bind (secInvPaymentFile businessObject)
		{
			this.BusinessObjectObject = businessObject;
			GuidInvPaymentFile = businessObject.GuidInvPaymentFile;
			if (businessObject.GuidInvoicePayment != null) GuidInvoicePayment = (Guid)businessObject.GuidInvoicePayment;
			if (businessObject.GuidFile != null) GuidFile = (Guid)businessObject.GuidFile;
			if (businessObject.Description != null) Description = businessObject.Description;
			if (businessObject.CreatedDate != null) CreatedDate = (DateTime)businessObject.CreatedDate;
			if (businessObject.CreatedBy != null) CreatedBy = (Guid)businessObject.CreatedBy;
			if (businessObject.UpdatedDate != null) UpdatedDate = (DateTime)businessObject.UpdatedDate;
			if (businessObject.UpdatedBy != null) UpdatedBy = (Guid)businessObject.UpdatedBy;
			if (businessObject.IsDeleted != null) IsDeleted = (Boolean)businessObject.IsDeleted;
			if (businessObject.Bytes != null) Bytes = (Int32)businessObject.Bytes;

			if(businessObject.secFile != null){
				// The file's display text is its FileName, or "" when that is null.
				FksecFileText = businessObject.secFile.FileName != null ? businessObject.secFile.FileName.ToString() : "";
				FksecFile = businessObject.secFile.GuidFile;
			}
			if(businessObject.secInvoicePayment != null){
				// The payment's display text is its Bytes value as text, or "" when that is null.
				FksecInvoicePaymentText = businessObject.secInvoicePayment.Bytes != null ? businessObject.secInvoicePayment.Bytes.ToString() : "";
				FksecInvoicePayment = businessObject.secInvoicePayment.GuidInvoicePayment;
			}

		}
		

	}
}
