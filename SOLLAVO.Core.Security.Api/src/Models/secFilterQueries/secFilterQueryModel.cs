/*
 * Maps a saved filter query between this API form model and the secFilterQuery business record in
 * both directions. The typed values carry the data, and the text properties either show them
 * formatted or return a text override stored in a public field. GetBusinessObject builds a new
 * record from the set values and attaches a stub secBusinessObject that carries only its key.
 * Bind(secFilterQuery) fills the model, keeps the record in BusinessObjectObject, and refreshes
 * FksecBusinessObject and its text only when the linked object is loaded.
 * Bind(secFilterQueryModel) copies the typed fields from another model.
 */
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
namespace SOLLAVO.Core.Security.Api.Models.secFilterQueries
{
		/// <summary>
		/// Form model for a saved filter query, mapped to and from secFilterQuery.
		/// </summary>
		public class secFilterQueryModel : SOLLAVO.Core.Api.Models.ModelBase
		 { 
 
			/// <summary>
			/// Text overrides for IsSharedText and BytesText. Null or empty means the getter
			/// formats the typed value instead, and setting an override never changes IsShared or
			/// Bytes.
			/// </summary>
			public string _IsSharedText = null;
			public string _BytesText = null;
			/// <summary>
			/// Binding here also stores the record in BusinessObjectObject.
			/// </summary>
			public secFilterQueryModel(secFilterQuery resultObj)
			{
                Bind(resultObj);
            }
            public secFilterQueryModel()
            {
            }
            /// <summary>
            /// With the default Required settings, validation rejects a null, empty or
            /// whitespace-only Title.
            /// </summary>
            [Required]
            public string Title { get; set; }
            public string QueryLinq { get; set; }
            public string HtmlContent { get; set; }
            public bool? IsShared { get; set; }
            /// <summary>
            /// A stored text wins over IsShared, which otherwise shows as "True" or "False".
            /// </summary>
            public string IsSharedText { 
            get 
            {
                if (string.IsNullOrEmpty(_IsSharedText))
                {
                    if (IsShared.HasValue)
                        return IsShared.ToString();
                    else
                        return string.Empty;
                }
                else
                    return _IsSharedText;
            }  
            set 
            {
                _IsSharedText = value;
            } }
            public Guid? CreatedBy { get; set; }
            public Guid? UpdatedBy { get; set; }
            public DateTime? CreatedDate { get; set; }
            public string CreatedDateText { 
            // Short date only, so the time is lost when this text is written back.
            get 
            {
                if (CreatedDate.HasValue)
                    return CreatedDate.Value.ToShortDateString();
                else
                    return string.Empty;
            }  
            // The parse follows the current culture and throws on bad text; an empty value changes
            // nothing.
            set 
            {
                if (!string.IsNullOrEmpty(value))
                    CreatedDate = Convert.ToDateTime(value);
            } }
            public DateTime? UpdatedDate { get; set; }
            public string UpdatedDateText { 
            // Sortable "s" form, which keeps the time.
            get 
            {
                if (UpdatedDate.HasValue)
                    return UpdatedDate.Value.ToString("s");
                else
                    return string.Empty;
            }  
            set 
            {
                if (!string.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            } }
            public string UseMode { get; set; }
            public Guid? GuidBusinessObject { get; set; }
            [SystemProperty]
            public Guid? GuidFilterQuery { get; set; }
            public Guid? GuidCompany { get; set; }
            public int? Bytes { get; set; }
            /// <summary>
            /// Same precedence as IsSharedText. With Bytes 512 and no override the getter gives
            /// "512", but once the override is "abc" it gives "abc" while Bytes stays 512.
            /// </summary>
            public string BytesText { 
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
                    return _BytesText;
            }  
            set 
            {
                _BytesText = value;
            } }
            /// <summary>
            /// Filled from the loaded link in Bind(secFilterQuery). GetBusinessObject uses it as
            /// the link key, and FksecBusinessObjectText is the link's Name for display.
            /// </summary>
            public Guid? FksecBusinessObject { get; set; }
            public string FksecBusinessObjectText { get; set; }
            /// <summary>
            /// The key is the text of GuidFilterQuery. Null or empty text clears GuidFilterQuery;
            /// Guid.Parse throws on malformed text.
            /// </summary>
            public override string Id 
			{ 
				get 
				{ 					
					// A null Guid? formats as an empty string, so a model without a key has Id "".
					return GuidFilterQuery.ToString();
				} 
				set 
				{ 					
					GuidFilterQuery = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
				} 
			}

			public override string ToString()
            {
                // Title is the display text, and a missing Title shows as an empty string.
                if (Title != null)
                    return Title.ToString();
                else
                    return "";
            }
			/// <summary>
			/// The Fk fields and stored texts are left untouched.
			/// </summary>
			public void Bind(secFilterQueryModel model)
			{
                // Unlike Bind(secFilterQuery), nulls are copied too, so a source model without
                // GuidFilterQuery clears this model's key.
                Title = model.Title;
                QueryLinq = model.QueryLinq;
                HtmlContent = model.HtmlContent;
                IsShared = model.IsShared;
                CreatedBy = model.CreatedBy;
                UpdatedBy = model.UpdatedBy;
                CreatedDate = model.CreatedDate;
                UpdatedDate = model.UpdatedDate;
                UseMode = model.UseMode;
                GuidBusinessObject = model.GuidBusinessObject;
                GuidFilterQuery = model.GuidFilterQuery;
                GuidCompany = model.GuidCompany;
                Bytes = model.Bytes;
			}
 
			/// <summary>
			/// Copies only non-null values. Tabs are stripped from QueryLinq and HtmlContent too,
			/// so the stored query text can differ from what was sent.
			/// </summary>
			public secFilterQuery GetBusinessObject()
			{
				secFilterQuery resultObj = new secFilterQuery();
 
				// Trim removes whitespace at the ends, and Replace removes tabs inside. So " Q1\t
				// " becomes "Q1", and "a\tb" becomes "ab".
				if (Title != null) 
					resultObj.Title = Title.Trim().Replace("\t", string.Empty);
				if (QueryLinq != null) 
					resultObj.QueryLinq = QueryLinq.Trim().Replace("\t", string.Empty);
				if (HtmlContent != null) 
					resultObj.HtmlContent = HtmlContent.Trim().Replace("\t", string.Empty);
				if (IsShared != null) 
					resultObj.IsShared = IsShared.Value;
				if (CreatedBy != null) 
					resultObj.CreatedBy = CreatedBy;
				if (UpdatedBy != null) 
					resultObj.UpdatedBy = UpdatedBy;
				if (CreatedDate != null) 
					resultObj.CreatedDate = CreatedDate.Value;
				if (UpdatedDate != null) 
					resultObj.UpdatedDate = UpdatedDate.Value;
				if (UseMode != null) 
					resultObj.UseMode = UseMode.Trim().Replace("\t", string.Empty);
				if (GuidBusinessObject != null) 
					resultObj.GuidBusinessObject = GuidBusinessObject;
				// Without a key the new record keeps whatever default key its constructor gives
				// it.
				if (GuidFilterQuery != null) 
					resultObj.GuidFilterQuery = GuidFilterQuery.Value;
				if (GuidCompany != null) 
					resultObj.GuidCompany = GuidCompany;
				// No stub is attached when neither key is set. When both are set,
				// FksecBusinessObject wins: with Fk A and GuidBusinessObject B, the link points to
				// A while resultObj.GuidBusinessObject is B.
				if (Bytes != null) 
					resultObj.Bytes = Bytes.Value;if (FksecBusinessObject != null || GuidBusinessObject != null) 
                    { 
 
                        // Falls back to GuidBusinessObject for the link key and writes it back
                        // into the model.
                        if (GuidBusinessObject != null && FksecBusinessObject == null) 
                            FksecBusinessObject = GuidBusinessObject;
                        // The stub carries only the key, and its Name is not filled.
                        resultObj.secBusinessObject = new secBusinessObject 
                        { 
                            GuidBusinessObject = FksecBusinessObject.Value 
                        }; 
                    }

				return resultObj;
			}

			/// <summary>
			/// Only Title is trimmed, and it becomes "" when null; QueryLinq, HtmlContent and
			/// UseMode are kept as they are.
			/// </summary>
			public void Bind(secFilterQuery businessObject)
			{
                // Kept so later code can reach the record this model was filled from.
                BusinessObjectObject = businessObject;
                if (businessObject.Title != null) 
					Title = businessObject.Title.Trim().Replace("\t", string.Empty);
				else 
					Title = "";
				// Null fields on the record leave the model's current values in place, so binding
				// onto a filled model can keep stale values.
				if (businessObject.QueryLinq != null) 
                    QueryLinq = businessObject.QueryLinq;
                if (businessObject.HtmlContent != null) 
                    HtmlContent = businessObject.HtmlContent;
                if (businessObject.IsShared != null) 
                     IsShared = businessObject.IsShared.Value;
                if (businessObject.CreatedBy != null) 
                     CreatedBy = businessObject.CreatedBy.Value;
                if (businessObject.UpdatedBy != null) 
                     UpdatedBy = businessObject.UpdatedBy.Value;
                if (businessObject.CreatedDate != null) 
                     CreatedDate = businessObject.CreatedDate.Value;
                if (businessObject.UpdatedDate != null) 
                     UpdatedDate = businessObject.UpdatedDate.Value;
                if (businessObject.UseMode != null) 
                    UseMode = businessObject.UseMode;
                if (businessObject.GuidBusinessObject != null) 
                     GuidBusinessObject = businessObject.GuidBusinessObject.Value;
                // Copied without a null check, unlike the other Guids.
                GuidFilterQuery = businessObject.GuidFilterQuery;
				if (businessObject.GuidCompany != null) 
                     GuidCompany = businessObject.GuidCompany.Value;
                if (businessObject.Bytes != null) 
                     Bytes = businessObject.Bytes.Value;
                // When the link is not loaded, FksecBusinessObject and its text keep their earlier
                // values. When it is loaded, a null Name becomes "".
                if (businessObject.secBusinessObject != null) 
					{
						if (businessObject.secBusinessObject.Name != null)
                            FksecBusinessObjectText = businessObject.secBusinessObject.Name.ToString();
                        else
                            FksecBusinessObjectText = "";
                        // The key comes from the linked object, not from GuidBusinessObject, so
                        // the two can differ when the record holds both.
                        FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject; 
					}
				
			}
		}
}
