/*
 * Carries a company's extra data, such as payment instructions, logo file and legal details,
 * between the API and its secCompanyExtraData business object. The constructor that takes an
 * entity fills the model through Bind, GetBusinessObject builds a new entity back from the model,
 * and the other Bind copies values from a second model. Strings are trimmed and stripped of tabs
 * on the way to the entity, and nullable values are copied only when present. The company
 * reference travels as the FksecCompany key with its display name. LogoFileSize and Bytes have
 * text companions that prefer stored text over the numbers, and the two dates have text forms that
 * parse on write.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Newtonsoft.Json;

using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;

using SOLLAVO.Core.Security.BusinessObjects;  

namespace SOLLAVO.Core.Security.Api.Models.secCompanyExtraDatas
{
    /// <summary>
    /// Model class for workflow entity Security.secCompanyExtraData.
    /// </summary>
    public class secCompanyExtraDataModel: ModelBase
    {
        /// <summary>
        /// Backing texts for LogoFileSizeText and BytesText. A non-empty value here hides the
        /// number in the getter, and GetBusinessObject reads neither field.
        /// </summary>
        public string _LogoFileSizeText = null;
        public string _BytesText = null;

        #region Constructor

        /// <summary>
        /// Runs the parameterless constructor, then Bind, which reads the entity's properties at
        /// once, so a null entity fails there.
        /// </summary>
        public secCompanyExtraDataModel(secCompanyExtraData resultObj)
            : this()
        {
            Bind(resultObj);
        }

        public secCompanyExtraDataModel()
            : base()
        {
		
        }

        #endregion

        #region Propertiess

        /// <summary>
        /// The identifier is the extra-data key as text; reading it with no key gives an empty
        /// string. Null or empty text clears GuidExtraData; Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id
        {
            get
            {
                return GuidExtraData.ToString();
            }
            set
            {
                GuidExtraData = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }
        
        /// <summary>
        /// Display text is the PayPal id or e-mail, or an empty string when that is null.
        /// </summary>
        public override string ToString()
        {
            if (PaypalIdOrEmail != null)
                return PaypalIdOrEmail.ToString();
            return "";
        }

        /// <summary>
        /// Entity 'secCompanyExtraData' primary key property 'GuidExtraData'.
        /// </summary>

		[SystemProperty]
        public Guid? GuidExtraData { get; set; }
        
        /// <summary>
        /// Add settings for paypal transactions PayPalI or Email of the seller 
        /// </summary>

        public string PaypalIdOrEmail { get; set; }
        /// <summary>
        /// Property 'UpdatedDate'.
        /// </summary>
        
        public DateTime? UpdatedDate { get; set; }
        
        public string UpdatedDateText
        {
            get
            {
                // "s" gives sortable date-and-time text. CreatedDateText instead uses the
                // culture's short date with no time.
                if (UpdatedDate.HasValue)
                    return UpdatedDate.Value.ToString("s");
                return String.Empty;
            }
            set
            {
                // Null or empty text leaves UpdatedDate untouched. Other text is parsed with the
                // current culture, and text that cannot be read throws FormatException.
                if (!String.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Property 'CreatedDate'.
        /// </summary>
        
        public DateTime? CreatedDate { get; set; }
        
        public string CreatedDateText
        {
            get
            {
                if (CreatedDate.HasValue)
                    return CreatedDate.Value.ToShortDateString();
                return String.Empty;
            }
            set
            {
                // As with UpdatedDateText, empty text cannot clear the date. A time given in the
                // text is kept, even though the getter shows only the date.
                if (!String.IsNullOrEmpty(value))
                    CreatedDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Add settings for phone transactions for the sellerss 
        /// </summary>

        public string PayInstructionsPhone { get; set; }
        /// <summary>
        /// Paypal options for the sellers 
        /// </summary>

        public string PayInstructionsPaypal { get; set; }
        /// <summary>
        /// Payment on delivery instructions pay cash 
        /// </summary>

        public string PayInstructionsCash { get; set; }
        /// <summary>
        /// Payment options for sellers has prepaid card 
        /// </summary>

        public string PayInstructionsPreCard { get; set; }
        /// <summary>
        /// Logo name of the company in LogoFileName field 
        /// </summary>

        public string LogoFileName { get; set; }
        /// <summary>
        /// Logo or photo, saved as a file in a blob 
        /// </summary>

        public byte[] LogoFileData { get; set; }
        /// <summary>
        /// File size Logo 
        /// </summary>

        public int? LogoFileSize { get; set; }
        public string LogoFileSizeText
        {
            get
            {
                // Stored text wins. With none stored, a LogoFileSize of 2048 reads as "2048" and a
                // null size reads as an empty string.
                if (String.IsNullOrEmpty(_LogoFileSizeText))
                {
                    if (LogoFileSize.HasValue)
                        return LogoFileSize.ToString();
                    return String.Empty;
				}
				else
				{
					return _LogoFileSizeText;
				}
            }
            set
			{		
				// Stores the text only; LogoFileSize is not parsed from it.
				_LogoFileSizeText = value;
			}
        }

        /// <summary>
        /// Logo FIILETYPE 
        /// </summary>

        public string LogoFileType { get; set; }
        /// <summary>
        /// Company fiscal entity managing robust 
        /// </summary>

        public string LegalName { get; set; }
        /// <summary>
        /// VAT key 
        /// </summary>

        public string VATKey { get; set; }
        /// <summary>
        /// Company Address 
        /// </summary>

        public string Address { get; set; }
        /// <summary>
        /// Identifier of who updated the extra data 
        /// </summary>

        public Guid? UpdatedBy { get; set; }
        /// <summary>
        /// Identifier of who created the extra data 
        /// </summary>

        public Guid? CreatedBy { get; set; }
        /// <summary>
        /// Property 'GuidCompany'.  Entity 'secCompany' primary key property 'GuidCompany'.
        /// </summary>
        
        public Guid? GuidCompany { get; set; }
        /// <summary>
        /// Property 'Bytes'.
        /// </summary>
        
        public int? Bytes { get; set; }
        public string BytesText
        {
            get
            {
                // Same fallback as LogoFileSizeText, applied to Bytes.
                if (String.IsNullOrEmpty(_BytesText))
                {
                    if (Bytes.HasValue)
                        return Bytes.ToString();
                    return String.Empty;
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
        /// Property 'secCompany'.
        /// </summary>
        
        public Guid? FksecCompany { get; set; }
        
        /// <summary>
        /// Company name filled by Bind from the loaded reference; GetBusinessObject does not send
        /// it back.
        /// </summary>
        public string FksecCompanyText { get; set; }
        
        #endregion

        #region Methods

        /// <summary>
        /// Method to map ALL properties from another model to this model.
        /// </summary>
        public void Bind(secCompanyExtraDataModel model)
        {
            // Copies every value property, with LogoFileData as the same array instance.
            // FksecCompany, its display text and the stored text backing fields are not copied.
            this.GuidExtraData = model.GuidExtraData;
            this.PaypalIdOrEmail = model.PaypalIdOrEmail;
            this.UpdatedDate = model.UpdatedDate;
            this.CreatedDate = model.CreatedDate;
            this.PayInstructionsPhone = model.PayInstructionsPhone;
            this.PayInstructionsPaypal = model.PayInstructionsPaypal;
            this.PayInstructionsCash = model.PayInstructionsCash;
            this.PayInstructionsPreCard = model.PayInstructionsPreCard;
            this.LogoFileName = model.LogoFileName;
            this.LogoFileData = model.LogoFileData;
            this.LogoFileSize = model.LogoFileSize;
            this.LogoFileType = model.LogoFileType;
            this.LegalName = model.LegalName;
            this.VATKey = model.VATKey;
            this.Address = model.Address;
            this.UpdatedBy = model.UpdatedBy;
            this.CreatedBy = model.CreatedBy;
            this.GuidCompany = model.GuidCompany;
            this.Bytes = model.Bytes;

        }

        /// <summary>
        /// Method to map ALL properties of model to entity object.
        /// </summary>
        public secCompanyExtraData GetBusinessObject()
        {
            // Builds a new entity. Each nullable or reference property is assigned only when set,
            // so unset ones keep the entity's defaults.
            var item = new secCompanyExtraData();

            if (GuidExtraData.HasValue)
                item.GuidExtraData = GuidExtraData.Value;
            // Trim runs first and tab removal second, so surrounding whitespace and every inner
            // tab are removed. For example, a space, "id", a tab, "1" and a space become "id1".
            // Each string below gets the same cleanup.
            if (PaypalIdOrEmail != null)
                item.PaypalIdOrEmail = PaypalIdOrEmail.Trim().Replace("\t", String.Empty);
            if (UpdatedDate.HasValue)
                if (UpdatedDate.HasValue)
                    item.UpdatedDate = UpdatedDate.Value;
            if (CreatedDate.HasValue)
                if (CreatedDate.HasValue)
                    item.CreatedDate = CreatedDate.Value;
            if (PayInstructionsPhone != null)
                item.PayInstructionsPhone = PayInstructionsPhone.Trim().Replace("\t", String.Empty);
            if (PayInstructionsPaypal != null)
                item.PayInstructionsPaypal = PayInstructionsPaypal.Trim().Replace("\t", String.Empty);
            if (PayInstructionsCash != null)
                item.PayInstructionsCash = PayInstructionsCash.Trim().Replace("\t", String.Empty);
            if (PayInstructionsPreCard != null)
                item.PayInstructionsPreCard = PayInstructionsPreCard.Trim().Replace("\t", String.Empty);
            if (LogoFileName != null)
                item.LogoFileName = LogoFileName.Trim().Replace("\t", String.Empty);
            // Array assignment shares the reference, so the entity and the model hold one and the
            // same byte array.
            if (LogoFileData != null)
                item.LogoFileData = LogoFileData;
            if (LogoFileSize.HasValue)
                item.LogoFileSize = LogoFileSize.Value;
            if (LogoFileType != null)
                item.LogoFileType = LogoFileType.Trim().Replace("\t", String.Empty);
            if (LegalName != null)
                item.LegalName = LegalName.Trim().Replace("\t", String.Empty);
            if (VATKey != null)
                item.VATKey = VATKey.Trim().Replace("\t", String.Empty);
            if (Address != null)
                item.Address = Address.Trim().Replace("\t", String.Empty);
            if (UpdatedBy.HasValue)
                item.UpdatedBy = UpdatedBy.Value;
            if (CreatedBy.HasValue)
                item.CreatedBy = CreatedBy.Value;
            // GuidCompany goes to the entity's own key property, while the reference object below
            // may use FksecCompany instead.
            if (GuidCompany.HasValue)
                item.GuidCompany = GuidCompany.Value;
            if (Bytes.HasValue)
                item.Bytes = Bytes.Value;
            // The block runs when either key is set. Inside it, FksecCompany is filled from
            // GuidCompany if it is missing, so FksecCompany.Value is set by the time the reference
            // is built. For example, with FksecCompany null and GuidCompany set to G, the model
            // gets FksecCompany = G and the reference is keyed by G. With both set and different,
            // the reference uses FksecCompany while item.GuidCompany keeps GuidCompany.
            if (FksecCompany.HasValue || GuidCompany.HasValue)
            {
				if (GuidCompany.HasValue && !FksecCompany.HasValue)
                    FksecCompany = GuidCompany;
                item.secCompany = new secCompany() { GuidCompany = FksecCompany.Value };
            }

            return item;
        }

        public void Bind(secCompanyExtraData businessObject)
        {
            // Keeps the source entity on the base model before copying its values.
            this.BusinessObjectObject = businessObject;
            // The key is copied even when it is null. Each later property is copied only when the
            // entity has a value, so a null there keeps what this model already held.
            this.GuidExtraData = businessObject.GuidExtraData;
                if (businessObject.PaypalIdOrEmail != null)
                    this.PaypalIdOrEmail = businessObject.PaypalIdOrEmail;
                if (businessObject.UpdatedDate.HasValue)
                    this.UpdatedDate = businessObject.UpdatedDate.Value;
                if (businessObject.CreatedDate.HasValue)
                    this.CreatedDate = businessObject.CreatedDate.Value;
                if (businessObject.PayInstructionsPhone != null)
                    this.PayInstructionsPhone = businessObject.PayInstructionsPhone;
                if (businessObject.PayInstructionsPaypal != null)
                    this.PayInstructionsPaypal = businessObject.PayInstructionsPaypal;
                if (businessObject.PayInstructionsCash != null)
                    this.PayInstructionsCash = businessObject.PayInstructionsCash;
                if (businessObject.PayInstructionsPreCard != null)
                    this.PayInstructionsPreCard = businessObject.PayInstructionsPreCard;
                if (businessObject.LogoFileName != null)
                    this.LogoFileName = businessObject.LogoFileName;
                if (businessObject.LogoFileData != null)
                    this.LogoFileData = businessObject.LogoFileData;
                if (businessObject.LogoFileSize.HasValue)
                    this.LogoFileSize = businessObject.LogoFileSize.Value;
                if (businessObject.LogoFileType != null)
                    this.LogoFileType = businessObject.LogoFileType;
                if (businessObject.LegalName != null)
                    this.LegalName = businessObject.LegalName;
                if (businessObject.VATKey != null)
                    this.VATKey = businessObject.VATKey;
                if (businessObject.Address != null)
                    this.Address = businessObject.Address;
                if (businessObject.UpdatedBy.HasValue)
                    this.UpdatedBy = businessObject.UpdatedBy.Value;
                if (businessObject.CreatedBy.HasValue)
                    this.CreatedBy = businessObject.CreatedBy.Value;
                // Unlike GuidExtraData, GuidCompany follows the copy-only-when-set rule, so a null
                // company key on the entity does not clear the model's.
                if (businessObject.GuidCompany.HasValue)
                    this.GuidCompany = businessObject.GuidCompany.Value;
                if (businessObject.Bytes.HasValue)
                    this.Bytes = businessObject.Bytes.Value;
            if (businessObject.secCompany != null)
            {
                // An unnamed company gives an empty display text. With no loaded reference,
                // FksecCompany and its text keep their earlier values, and FksecCompany is not
                // filled from GuidCompany here.
                FksecCompanyText = businessObject.secCompany.Name != null ? businessObject.secCompany.Name.ToString() : "";
                FksecCompany = businessObject.secCompany.GuidCompany;
            }

        }

        #endregion
    }

}
