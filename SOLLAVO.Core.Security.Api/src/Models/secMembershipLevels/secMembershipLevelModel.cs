/*
 * Carries one membership level between the API layer and the secMembershipLevel business object.
 * It holds names and short descriptions with _ES and _EN variants, a numeric level, three decimal
 * prices, Bytes, audit dates and user ids. Each nullable number has a Text twin whose public
 * override field, when set non-empty, takes over the displayed text without touching the number.
 * Constructing from a secMembershipLevel runs Bind on it, and GetBusinessObject builds a new
 * secMembershipLevel from the non-null values with strings trimmed and stripped of tabs.
 */
using System;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secMembershipLevels
{
    public class secMembershipLevelModel : ModelBase
    {
        public secMembershipLevelModel(secMembershipLevel resultObj){
            Bind(resultObj);
        }
        public secMembershipLevelModel(){
        }

        /// <summary>
        /// One override per numeric Text property. Null or empty means the property formats its
        /// typed value, and writing a Text property stores only here, never parsing into the
        /// number.
        /// </summary>
        public string _MembershipLevelText = null;
        public string _PriceText = null;
        public string _Price_USDText = null;
        public string _Price_MXNText = null;
        public string _BytesText = null;

        /// <summary>
        /// An unset GuidMembershipLevel reads as an empty string, because a null Guid? formats to
        /// "". Null or empty text clears GuidMembershipLevel; Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id{
            get => GuidMembershipLevel.ToString();
            set => this.GuidMembershipLevel = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
        }

        /// <summary>
        /// Name is the display text; a null Name shows as "".
        /// </summary>
        public override string ToString(){
            return Name != null ? Name.ToString() : "";
        }

        [SystemProperty]
        public Guid? GuidMembershipLevel { get; set; }
        public string Name { get; set; }
        public string NameKey { get; set; }
        public int? MembershipLevel { get; set; }
        /// <summary>
        /// With no override, a MembershipLevel of 3 reads "3" and null reads "".
        /// </summary>
        public string MembershipLevelText {
            get
            {
                if (string.IsNullOrEmpty(_MembershipLevelText)) {
                    if (MembershipLevel.HasValue)
                        return MembershipLevel.ToString();
                    else
                        return string.Empty;
                } else { 
                    return _MembershipLevelText;
                }
            }
            set { _MembershipLevelText = value; }
        }
        public string Name_ES { get; set; }
        public string Name_EN { get; set; }
        public DateTime? UpdatedDate { get; set; }
        /// <summary>
        /// The "s" format gives yyyy-MM-ddTHH:mm:ss in any culture, while CreatedDateText below
        /// gives the culture's short date with no time. Both read "" when null.
        /// </summary>
        public string UpdatedDateText {
            get
            {
                if (UpdatedDate.HasValue)
                    return UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }
            set
            {
                // Null or empty text keeps the previous UpdatedDate. Other text is parsed with the
                // current culture, and Convert.ToDateTime throws FormatException when it cannot
                // read it.
                if (!string.IsNullOrEmpty(value))
                    UpdatedDate = System.Convert.ToDateTime(value);
            }
        }
        public DateTime? CreatedDate { get; set; }
        public string CreatedDateText {
            get
            {
                if (CreatedDate.HasValue)
                    return CreatedDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    CreatedDate = System.Convert.ToDateTime(value);
            }
        }
        public Guid? UpdatedBy { get; set; }
        public Guid? CreatedBy { get; set; }
        public string DescriptionShort { get; set; }
        public string DescriptionShort_ES { get; set; }
        public string DescriptionShort_EN { get; set; }
        public decimal? Price { get; set; }
        /// <summary>
        /// Price.ToString uses the current culture and keeps the decimal's scale, so 12.50m reads
        /// "12.50", or "12,50" where the comma is the decimal separator. A non-empty _PriceText is
        /// returned instead.
        /// </summary>
        public string PriceText {
            get
            {
                if (string.IsNullOrEmpty(_PriceText)) {
                    if (Price.HasValue)
                        return Price.ToString();
                    else
                        return string.Empty;
                } else { 
                    return _PriceText;
                }
            }
            set { _PriceText = value; }
        }
        public decimal? Price_USD { get; set; }
        /// <summary>
        /// Follows the same rule as PriceText. This and Price_MXNText do not derive from Price;
        /// each formats only its own value.
        /// </summary>
        public string Price_USDText {
            get
            {
                if (string.IsNullOrEmpty(_Price_USDText)) {
                    if (Price_USD.HasValue)
                        return Price_USD.ToString();
                    else
                        return string.Empty;
                } else { 
                    return _Price_USDText;
                }
            }
            set { _Price_USDText = value; }
        }
        public decimal? Price_MXN { get; set; }
        public string Price_MXNText {
            get
            {
                if (string.IsNullOrEmpty(_Price_MXNText)) {
                    if (Price_MXN.HasValue)
                        return Price_MXN.ToString();
                    else
                        return string.Empty;
                } else { 
                    return _Price_MXNText;
                }
            }
            set { _Price_MXNText = value; }
        }
        public int? Bytes { get; set; }
        public string BytesText {
            get
            {
                if (string.IsNullOrEmpty(_BytesText)) {
                    if (Bytes.HasValue)
                        return Bytes.ToString();
                    else
                        return string.Empty;
                } else { 
                    return _BytesText;
                }
            }
            set { _BytesText = value; }
        }

        /// <summary>
        /// Copies every typed value, so a null source value clears the one here. The Text overrides
        /// and BusinessObjectObject stay as they were.
        /// </summary>
        public void Bind(secMembershipLevelModel model)
        {

            GuidMembershipLevel = model.GuidMembershipLevel;
            Name = model.Name;
            NameKey = model.NameKey;
            MembershipLevel = model.MembershipLevel;
            Name_ES = model.Name_ES;
            Name_EN = model.Name_EN;
            UpdatedDate = model.UpdatedDate;
            CreatedDate = model.CreatedDate;
            UpdatedBy = model.UpdatedBy;
            CreatedBy = model.CreatedBy;
            DescriptionShort = model.DescriptionShort;
            DescriptionShort_ES = model.DescriptionShort_ES;
            DescriptionShort_EN = model.DescriptionShort_EN;
            Price = model.Price;
            Price_USD = model.Price_USD;
            Price_MXN = model.Price_MXN;
            Bytes = model.Bytes;
            }

        /// <summary>
        /// Each null value is skipped, so the new business object keeps its starting value for it.
        /// The seven string fields are trimmed and then lose every inner tab, so " Gold\tPlus "
        /// becomes "GoldPlus"; prices and the level pass through as numbers.
        /// </summary>
        public secMembershipLevel GetBusinessObject()
        {
            var businessObject = new secMembershipLevel();
            if (GuidMembershipLevel != null) businessObject.GuidMembershipLevel = GuidMembershipLevel.Value;
            if (Name != null) businessObject.Name = Name.Trim().Replace("\t", string.Empty);
            if (NameKey != null) businessObject.NameKey = NameKey.Trim().Replace("\t", string.Empty);
            if (MembershipLevel != null) businessObject.MembershipLevel = MembershipLevel.Value;
            if (Name_ES != null) businessObject.Name_ES = Name_ES.Trim().Replace("\t", string.Empty);
            if (Name_EN != null) businessObject.Name_EN = Name_EN.Trim().Replace("\t", string.Empty);
            if (UpdatedDate != null) businessObject.UpdatedDate = UpdatedDate;
            if (CreatedDate != null) businessObject.CreatedDate = CreatedDate;
            if (UpdatedBy != null) businessObject.UpdatedBy = UpdatedBy;
            if (CreatedBy != null) businessObject.CreatedBy = CreatedBy;
            if (DescriptionShort != null) businessObject.DescriptionShort = DescriptionShort.Trim().Replace("\t", string.Empty);
            if (DescriptionShort_ES != null) businessObject.DescriptionShort_ES = DescriptionShort_ES.Trim().Replace("\t", string.Empty);
            if (DescriptionShort_EN != null) businessObject.DescriptionShort_EN = DescriptionShort_EN.Trim().Replace("\t", string.Empty);
            if (Price != null) businessObject.Price = Price.Value;
            if (Price_USD != null) businessObject.Price_USD = Price_USD.Value;
            if (Price_MXN != null) businessObject.Price_MXN = Price_MXN.Value;
            if (Bytes != null) businessObject.Bytes = Bytes.Value;
            return businessObject;
        }
        
        /// <summary>
        /// The business object is stored first, so the model keeps a link to it.
        /// GuidMembershipLevel is always copied and every other value only when non-null, so
        /// calling Bind on a model that is already filled keeps earlier values wherever the
        /// business object holds null.
        /// </summary>
        public void Bind(secMembershipLevel businessObject)
        {
            this.BusinessObjectObject = businessObject;
            GuidMembershipLevel = businessObject.GuidMembershipLevel;
            if (businessObject.Name != null) Name = businessObject.Name;
            if (businessObject.NameKey != null) NameKey = businessObject.NameKey;
            if (businessObject.MembershipLevel != null) MembershipLevel = businessObject.MembershipLevel;
            if (businessObject.Name_ES != null) Name_ES = businessObject.Name_ES;
            if (businessObject.Name_EN != null) Name_EN = businessObject.Name_EN;
            if (businessObject.UpdatedDate != null) UpdatedDate = businessObject.UpdatedDate;
            if (businessObject.CreatedDate != null) CreatedDate = businessObject.CreatedDate;
            if (businessObject.UpdatedBy != null) UpdatedBy = businessObject.UpdatedBy;
            if (businessObject.CreatedBy != null) CreatedBy = businessObject.CreatedBy;
            if (businessObject.DescriptionShort != null) DescriptionShort = businessObject.DescriptionShort;
            if (businessObject.DescriptionShort_ES != null) DescriptionShort_ES = businessObject.DescriptionShort_ES;
            if (businessObject.DescriptionShort_EN != null) DescriptionShort_EN = businessObject.DescriptionShort_EN;
            if (businessObject.Price != null) Price = businessObject.Price;
            if (businessObject.Price_USD != null) Price_USD = businessObject.Price_USD;
            if (businessObject.Price_MXN != null) Price_MXN = businessObject.Price_MXN;
            if (businessObject.Bytes != null) Bytes = businessObject.Bytes;
        }
    }
}
