/*
 * Carries one content record between the API layer and the secContent business object. It holds
 * nullable typed values, text companions for display or form binding, and paired foreign-key Guid
 * and label properties. Bind(secContent), which the entity constructor calls, copies entity values
 * in, keeps existing model values where the entity has nulls, and fills each Fk pair from the
 * entity's navigation objects. GetBusinessObject works the other way: it builds a new secContent,
 * trims strings and strips their tabs, and attaches a key-only related object for each relation
 * whose Guid is known. It takes that Guid from the Fk property or, failing that, from its matching
 * scalar. Bind(secContentModel) is a plain copy of the typed values between two models.
 */
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Net.Http;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
namespace SOLLAVO.Core.Security.Api.Models.secContents
{
    /// <summary>
    /// Modelo de la entidad <b>secContent</b>.
    /// </summary>
    public class secContentModel : ModelBase
    {        
        /// <summary>
        /// Builds the model from an entity by handing it to Bind(secContent). Because the model is
        /// fresh, entity nulls leave the matching properties null. A null resultObj fails inside
        /// Bind as soon as its first value is read.
        /// </summary>
        public secContentModel(secContent resultObj)
        {
            Bind(resultObj);
        }

        /// <summary>
        /// Parameterless constructor for callers that set properties one by one. Every nullable
        /// property starts null, the three ExistImage flags start false and the three GuidSecFile
        /// keys start at Guid.Empty.
        /// </summary>
        public secContentModel()
        {
        }

        /// <summary>
        /// Overrides the base Id with the text form of GuidContent, so the string key and
        /// GuidContent are one and the same value.
        /// </summary>
        public override string Id
        {
            get
            {
                // A null GuidContent gives an empty string here, because Nullable<Guid>.ToString
                // returns empty when there is no value. A set value gives the standard hyphenated
                // 36-character form.
                return this.GuidContent.ToString();
            }
            // Null or empty text clears GuidContent; Guid.Parse throws on malformed text.
            set
            {
                this.GuidContent = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }
        
        /// <summary>
        /// Display text for the record: Title as it is stored (not trimmed, tabs kept), or an empty
        /// string when Title is null, so the result is never null.
        /// </summary>
        public override string ToString()
        {
            if (Title != null)
                return this.Title.ToString();
            return "";
        }


		/// <summary>
		/// GetBusinessObject passes these strings straight to the entity. Neither Bind overload
		/// fills or copies them, so they carry only what a caller sets on this model.
		/// </summary>
		public string files_secFile { get; set; }
		public string files_secFile1 { get; set; }
		public string files_secFile2 { get; set; }

		/// <summary>
		/// Override texts behind the matching ...Text properties. When one holds non-empty text,
		/// its property returns that text verbatim instead of formatting the typed value. They
		/// start null, and setting one never changes the typed value that GetBusinessObject reads.
		/// </summary>
		public string _CreatedUserText = null;
		public string _OrderContentText = null;
		public string _IsDeletedText = null;
		public string _ShowImageInDetailsText = null;
		public string _PublishedText = null;
		public string _IdContentText = null;
		public string _BytesText = null;
		public string _PreventHtmlEditText = null;
		public string _ExistImageText = null;
		public string _ExistImage_ENText = null;
		public string _ExistImage_ESText = null;
		public string _ComputedOrderText = null;
		/// <summary>
        /// GuidContent
        /// </summary>
        [SystemProperty]
		public Guid? GuidContent { get; set; }

        /// <summary>
        /// Title
        /// </summary>
		public string Title { get; set; }

        /// <summary>
        /// LargeContent
        /// </summary>
		public string LargeContent { get; set; }

        /// <summary>
        /// ModuleKey
        /// </summary>
		public string ModuleKey { get; set; }

        /// <summary>
        /// CreatedDate
        /// </summary>
		public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// Date as text for display, using the current culture's short date pattern, so any time of
        /// day is dropped; a null CreatedDate gives an empty string.
        /// </summary>
        public string CreatedDateText {
            get
            {
                if(this.CreatedDate.HasValue)
                    return this.CreatedDate.Value.ToShortDateString();
                return string.Empty;
            }
            set
            {
                // Null or empty text is ignored and keeps the current CreatedDate. Other text is
                // parsed by Convert.ToDateTime under the current culture, which throws
                // FormatException when it cannot read it. Reading this property and writing it
                // back resets the time to midnight, because the getter dropped it.
                if (!string.IsNullOrEmpty(value))
                    this.CreatedDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// CreatedUser
        /// </summary>
		public int? CreatedUser { get; set; }
		/// <summary>
		/// Text form of CreatedUser for display or binding, with the override field taking priority
		/// over the number.
		/// </summary>
		public string CreatedUserText { 
            get
            {
                // An empty override counts as unset, so assigning an empty string falls back to
                // the number. For example, CreatedUser 42 with no override reads "42"; after
                // CreatedUserText is set to "abc" it reads "abc" while CreatedUser stays 42.
                if (string.IsNullOrEmpty(_CreatedUserText)){
                    if(this.CreatedUser.HasValue)
                        return this.CreatedUser.ToString();
                    return string.Empty;
                }
                else
                {
                    return _CreatedUserText;
                }
            }
            set
            {
                _CreatedUserText = value;
            }
        }

        /// <summary>
        /// UpdatedDate
        /// </summary>
		public DateTime? UpdatedDate { get; set; }
        /// <summary>
        /// Unlike CreatedDateText and PublishDateText, this uses the sortable "s" pattern
        /// (yyyy-MM-ddTHH:mm:ss). The time is kept to the second; fractions of a second are
        /// dropped.
        /// </summary>
        public string UpdatedDateText {
            get
            {
                if(this.UpdatedDate.HasValue)
                    return this.UpdatedDate.Value.ToString("s");
                return string.Empty;
            }
            set
            {
                // Same rules as the other date setters: empty text leaves UpdatedDate as it is,
                // and Convert.ToDateTime reads the sortable form back and throws FormatException
                // on text it cannot parse.
                if (!string.IsNullOrEmpty(value))
                    this.UpdatedDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// PropertyName
        /// </summary>
		public string PropertyName { get; set; }

        /// <summary>
        /// BusinessObjectKey
        /// </summary>
		public string BusinessObjectKey { get; set; }

        /// <summary>
        /// OrderContent
        /// </summary>
		public int? OrderContent { get; set; }
		/// <summary>
		/// Same override rule as CreatedUserText, and the override is never parsed. Writing "3"
		/// here while OrderContent is null leaves OrderContent null, so GetBusinessObject sends no
		/// order value.
		/// </summary>
		public string OrderContentText { 
            get
            {
                if (string.IsNullOrEmpty(_OrderContentText)){
                    if(this.OrderContent.HasValue)
                        return this.OrderContent.ToString();
                    return string.Empty;
                }
                else
                {
                    return _OrderContentText;
                }
            }
            set
            {
                _OrderContentText = value;
            }
        }

        /// <summary>
        /// UseMode
        /// </summary>
		public string UseMode { get; set; }

        /// <summary>
        /// ActionKey
        /// </summary>
		public string ActionKey { get; set; }

        /// <summary>
        /// MenuKey
        /// </summary>
		public string MenuKey { get; set; }

        /// <summary>
        /// Slug
        /// </summary>
		public string Slug { get; set; }

        /// <summary>
        /// GuidContentType
        /// </summary>
		public Guid? GuidContentType { get; set; }

        /// <summary>
        /// ForwardType
        /// </summary>
		public Guid? ForwardType { get; set; }

        /// <summary>
        /// FormatType
        /// </summary>
		public Guid? FormatType { get; set; }

        /// <summary>
        /// TitleKey
        /// </summary>
		public string TitleKey { get; set; }

        /// <summary>
        /// GuidFile
        /// </summary>
		public Guid? GuidFile { get; set; }

        /// <summary>
        /// GuidModule
        /// </summary>
		public Guid? GuidModule { get; set; }

        /// <summary>
        /// GuidBusinessObject
        /// </summary>
		public Guid? GuidBusinessObject { get; set; }

        /// <summary>
        /// DescriptionShort
        /// </summary>
		public string DescriptionShort { get; set; }

        /// <summary>
        /// Title_EN
        /// </summary>
		public string Title_EN { get; set; }

        /// <summary>
        /// Title_ES
        /// </summary>
		public string Title_ES { get; set; }

        /// <summary>
        /// Slug_EN
        /// </summary>
		public string Slug_EN { get; set; }

        /// <summary>
        /// Slug_ES
        /// </summary>
		public string Slug_ES { get; set; }

        /// <summary>
        /// LargeContent_ES
        /// </summary>
		public string LargeContent_ES { get; set; }

        /// <summary>
        /// LargeContent_EN
        /// </summary>
		public string LargeContent_EN { get; set; }

        /// <summary>
        /// DescriptionShort_ES
        /// </summary>
		public string DescriptionShort_ES { get; set; }

        /// <summary>
        /// DescriptionShort_EN
        /// </summary>
		public string DescriptionShort_EN { get; set; }

        /// <summary>
        /// GuidFile_ES
        /// </summary>
		public Guid? GuidFile_ES { get; set; }

        /// <summary>
        /// GuidFile_EN
        /// </summary>
		public Guid? GuidFile_EN { get; set; }

        /// <summary>
        /// CreatedBy
        /// </summary>
		public Guid? CreatedBy { get; set; }

        /// <summary>
        /// UpdatedBy
        /// </summary>
		public Guid? UpdatedBy { get; set; }

        /// <summary>
        /// IsDeleted
        /// </summary>
		public bool? IsDeleted { get; set; }
		/// <summary>
		/// Boolean text falls back to bool.ToString, giving "True" or "False", or an empty string
		/// when IsDeleted is null; a non-empty override comes first.
		/// </summary>
		public string IsDeletedText { 
            get
            {
                if (string.IsNullOrEmpty(_IsDeletedText)){
                    if(this.IsDeleted.HasValue)
                        return this.IsDeleted.ToString();
                    return string.Empty;
                }
                else
                {
                    return _IsDeletedText;
                }
            }
            set
            {
                _IsDeletedText = value;
            }
        }

        /// <summary>
        /// FieldDataType
        /// </summary>
		public string FieldDataType { get; set; }

        /// <summary>
        /// RelationType
        /// </summary>
		public string RelationType { get; set; }

        /// <summary>
        /// ShowImageInDetails
        /// </summary>
		public bool? ShowImageInDetails { get; set; }
		/// <summary>
		/// Same order as IsDeletedText: non-empty override, then "True" or "False" from
		/// ShowImageInDetails, then empty when it is null.
		/// </summary>
		public string ShowImageInDetailsText { 
            get
            {
                if (string.IsNullOrEmpty(_ShowImageInDetailsText)){
                    if(this.ShowImageInDetails.HasValue)
                        return this.ShowImageInDetails.ToString();
                    return string.Empty;
                }
                else
                {
                    return _ShowImageInDetailsText;
                }
            }
            set
            {
                _ShowImageInDetailsText = value;
            }
        }

        /// <summary>
        /// Published
        /// </summary>
		public bool? Published { get; set; }
		/// <summary>
		/// Once an override is set, this text can differ from Published; only Published itself
		/// reaches the entity in GetBusinessObject.
		/// </summary>
		public string PublishedText { 
            get
            {
                if (string.IsNullOrEmpty(_PublishedText)){
                    if(this.Published.HasValue)
                        return this.Published.ToString();
                    return string.Empty;
                }
                else
                {
                    return _PublishedText;
                }
            }
            set
            {
                _PublishedText = value;
            }
        }

        /// <summary>
        /// PublishDate
        /// </summary>
		public DateTime? PublishDate { get; set; }
        /// <summary>
        /// Short date text like CreatedDateText. Empty input leaves PublishDate unchanged, and
        /// other input is parsed by Convert.ToDateTime under the current culture.
        /// </summary>
        public string PublishDateText {
            get
            {
                if(this.PublishDate.HasValue)
                    return this.PublishDate.Value.ToShortDateString();
                return string.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.PublishDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// RedirectToContent
        /// </summary>
		public Guid? RedirectToContent { get; set; }

        /// <summary>
        /// ImageShowPlace
        /// </summary>
		public Guid? ImageShowPlace { get; set; }

        /// <summary>
        /// IdContent
        /// </summary>
		public int? IdContent { get; set; }
		/// <summary>
		/// IdContent text with the shared override rule; IdContent itself is copied to the entity
		/// only when it has a value.
		/// </summary>
		public string IdContentText { 
            get
            {
                if (string.IsNullOrEmpty(_IdContentText)){
                    if(this.IdContent.HasValue)
                        return this.IdContent.ToString();
                    return string.Empty;
                }
                else
                {
                    return _IdContentText;
                }
            }
            set
            {
                _IdContentText = value;
            }
        }

        /// <summary>
        /// HeaderScript
        /// </summary>
		public string HeaderScript { get; set; }

        /// <summary>
        /// GuidReusableFeatureType
        /// </summary>
		public Guid? GuidReusableFeatureType { get; set; }

        /// <summary>
        /// GuidFeatureParent
        /// </summary>
		public Guid? GuidFeatureParent { get; set; }

        /// <summary>
        /// Bytes
        /// </summary>
		public int? Bytes { get; set; }
		/// <summary>
		/// Bytes text with the shared override rule: a stored count of 2048 reads "2048" until a
		/// non-empty override is set.
		/// </summary>
		public string BytesText { 
            get
            {
                if (string.IsNullOrEmpty(_BytesText)){
                    if(this.Bytes.HasValue)
                        return this.Bytes.ToString();
                    return string.Empty;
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
        /// TextTags
        /// </summary>
		public string TextTags { get; set; }

        /// <summary>
        /// PreventHtmlEdit
        /// </summary>
		public bool? PreventHtmlEdit { get; set; }
		/// <summary>
		/// PreventHtmlEdit text: override first, then "True" or "False", then empty when the value
		/// is null.
		/// </summary>
		public string PreventHtmlEditText { 
            get
            {
                if (string.IsNullOrEmpty(_PreventHtmlEditText)){
                    if(this.PreventHtmlEdit.HasValue)
                        return this.PreventHtmlEdit.ToString();
                    return string.Empty;
                }
                else
                {
                    return _PreventHtmlEditText;
                }
            }
            set
            {
                _PreventHtmlEditText = value;
            }
        }
		/// <summary>
		/// Each Fk Guid pairs with a Text label. Bind(secContent) fills both from a loaded
		/// navigation object. GetBusinessObject reads the Guid, or the matching scalar when the
		/// Guid is null, to build a key-only related object. This pair goes with
		/// GuidBusinessObject, and its label comes from the business object's Name.
		/// </summary>
		public Guid? FksecBusinessObject { get; set; }
		public string FksecBusinessObjectText { get; set; }
		/// <summary>
		/// Paired with GuidFeatureParent; the label is the related content's Title.
		/// </summary>
		public Guid? FksecContent1 { get; set; }
		public string FksecContent1Text { get; set; }
		/// <summary>
		/// Paired with GuidReusableFeatureType; the label is the catalog value's Title.
		/// </summary>
		public Guid? FksecReusableCatalogValue { get; set; }
		public string FksecReusableCatalogValueText { get; set; }
		/// <summary>
		/// Paired with ImageShowPlace; the label is the catalog value's Title.
		/// </summary>
		public Guid? FksecReusableCatalogValue1 { get; set; }
		public string FksecReusableCatalogValue1Text { get; set; }
		/// <summary>
		/// Paired with RedirectToContent; the label is the target content's Title.
		/// </summary>
		public Guid? FksecContent2 { get; set; }
		public string FksecContent2Text { get; set; }
		/// <summary>
		/// Paired with GuidContentType; the label is the content type's Name.
		/// </summary>
		public Guid? FksecContentType { get; set; }
		public string FksecContentTypeText { get; set; }
		/// <summary>
		/// Paired with GuidFile; the label is the file's FileName.
		/// </summary>
		public Guid? FksecFile { get; set; }
		public string FksecFileText { get; set; }
		/// <summary>
		/// Paired with GuidFile_EN, not with GuidFile or GuidFile_ES; the label is the file's
		/// FileName.
		/// </summary>
		public Guid? FksecFile1 { get; set; }
		public string FksecFile1Text { get; set; }
		/// <summary>
		/// Paired with GuidFile_ES; the label is the file's FileName.
		/// </summary>
		public Guid? FksecFile2 { get; set; }
		public string FksecFile2Text { get; set; }
		/// <summary>
		/// Paired with GuidModule; the label is the module's Name.
		/// </summary>
		public Guid? FksecModule { get; set; }
		public string FksecModuleText { get; set; }
		/// <summary>
		/// Paired with ForwardType; the label is the catalog value's Title.
		/// </summary>
		public Guid? FksecReusableCatalogValue2 { get; set; }
		public string FksecReusableCatalogValue2Text { get; set; }
		/// <summary>
		/// Paired with FormatType; the label is the catalog value's Title.
		/// </summary>
		public Guid? FksecReusableCatalogValue3 { get; set; }
		public string FksecReusableCatalogValue3Text { get; set; }
		/// <summary>
		/// The ExistImage flags and GuidSecFile keys are plain value types. Unlike the nullable
		/// members, they are copied unconditionally in both directions, starting as false and
		/// Guid.Empty.
		/// </summary>
		[Required()]
		public bool ExistImage { get; set; }
		/// <summary>
		/// With no null state to check, this getter falls straight back to "True" or "False" when
		/// the override is empty, so it never returns an empty string.
		/// </summary>
		public string ExistImageText { 
            get
            {
                if (string.IsNullOrEmpty(_ExistImageText)){
                    return this.ExistImage.ToString();
                }
                else
                {
                    return _ExistImageText;
                }
            }
            set
            {
                _ExistImageText = value;
            }
        }

		/// <summary>
		/// Copied as it is, even when it is Guid.Empty; no Fk pair or related object is built from
		/// it.
		/// </summary>
		[Required()]
		public Guid GuidSecFile { get; set; }

		[Required()]
		public bool ExistImage_EN { get; set; }
		/// <summary>
		/// English flag text with the same rule as ExistImageText: a non-empty override, otherwise
		/// "True" or "False".
		/// </summary>
		public string ExistImage_ENText { 
            get
            {
                if (string.IsNullOrEmpty(_ExistImage_ENText)){
                    return this.ExistImage_EN.ToString();
                }
                else
                {
                    return _ExistImage_ENText;
                }
            }
            set
            {
                _ExistImage_ENText = value;
            }
        }

		/// <summary>
		/// Copied unconditionally both ways like GuidSecFile. It is separate from GuidFile_EN,
		/// which drives the secFile1 relation.
		/// </summary>
		[Required()]
		public Guid GuidSecFile_EN { get; set; }

		[Required()]
		public bool ExistImage_ES { get; set; }
		/// <summary>
		/// Spanish flag text, same rule as ExistImageText.
		/// </summary>
		public string ExistImage_ESText { 
            get
            {
                if (string.IsNullOrEmpty(_ExistImage_ESText)){
                    return this.ExistImage_ES.ToString();
                }
                else
                {
                    return _ExistImage_ESText;
                }
            }
            set
            {
                _ExistImage_ESText = value;
            }
        }

		/// <summary>
		/// Copied unconditionally like the other GuidSecFile keys; GuidFile_ES, not this value,
		/// drives the secFile2 relation.
		/// </summary>
		[Required()]
		public Guid GuidSecFile_ES { get; set; }

        /// <summary>
        /// InitialSlug
        /// </summary>
		public string InitialSlug { get; set; }

        /// <summary>
        /// InitialSlug_ES
        /// </summary>
		public string InitialSlug_ES { get; set; }

        /// <summary>
        /// InitialSlug_EN
        /// </summary>
		public string InitialSlug_EN { get; set; }

        /// <summary>
        /// ModuleName_ES
        /// </summary>
		public string ModuleName_ES { get; set; }

        /// <summary>
        /// ModuleName_EN
        /// </summary>
		public string ModuleName_EN { get; set; }

        /// <summary>
        /// ObjectName_ES
        /// </summary>
		public string ObjectName_ES { get; set; }

        /// <summary>
        /// ObjectName_EN
        /// </summary>
		public string ObjectName_EN { get; set; }

        /// <summary>
        /// ComputedOrder
        /// </summary>
		public int? ComputedOrder { get; set; }
		/// <summary>
		/// ComputedOrder text with the shared override rule; ComputedOrder reaches the entity only
		/// when it has a value.
		/// </summary>
		public string ComputedOrderText { 
            get
            {
                if (string.IsNullOrEmpty(_ComputedOrderText)){
                    if(this.ComputedOrder.HasValue)
                        return this.ComputedOrder.ToString();
                    return string.Empty;
                }
                else
                {
                    return _ComputedOrderText;
                }
            }
            set
            {
                _ComputedOrderText = value;
            }
        }


        /// <summary>
        /// Bind: Copies the values of another secContentModel into this one.
        /// </summary>
        /// <param name="model">Model to copy From.</param>
        public void Bind(secContentModel model)
        {
            // A straight copy of every typed value, nulls included, so a null in model clears the
            // matching value here. A null model throws NullReferenceException at this first read.
            // The Fk pairs, the text overrides and the files_secFile strings are not copied, and
            // BusinessObjectObject is not set.
            this.GuidContent =  model.GuidContent;
            this.Title =  model.Title;
            this.LargeContent =  model.LargeContent;
            this.ModuleKey =  model.ModuleKey;
            this.CreatedDate =  model.CreatedDate;
            this.CreatedUser =  model.CreatedUser;
            this.UpdatedDate =  model.UpdatedDate;
            this.PropertyName =  model.PropertyName;
            this.BusinessObjectKey =  model.BusinessObjectKey;
            this.OrderContent =  model.OrderContent;
            this.UseMode =  model.UseMode;
            this.ActionKey =  model.ActionKey;
            this.MenuKey =  model.MenuKey;
            this.Slug =  model.Slug;
            this.GuidContentType =  model.GuidContentType;
            this.ForwardType =  model.ForwardType;
            this.FormatType =  model.FormatType;
            this.TitleKey =  model.TitleKey;
            this.GuidFile =  model.GuidFile;
            this.GuidModule =  model.GuidModule;
            this.GuidBusinessObject =  model.GuidBusinessObject;
            this.DescriptionShort =  model.DescriptionShort;
            this.Title_EN =  model.Title_EN;
            this.Title_ES =  model.Title_ES;
            this.Slug_EN =  model.Slug_EN;
            this.Slug_ES =  model.Slug_ES;
            this.LargeContent_ES =  model.LargeContent_ES;
            this.LargeContent_EN =  model.LargeContent_EN;
            this.DescriptionShort_ES =  model.DescriptionShort_ES;
            this.DescriptionShort_EN =  model.DescriptionShort_EN;
            this.GuidFile_ES =  model.GuidFile_ES;
            this.GuidFile_EN =  model.GuidFile_EN;
            this.CreatedBy =  model.CreatedBy;
            this.UpdatedBy =  model.UpdatedBy;
            this.IsDeleted =  model.IsDeleted;
            this.FieldDataType =  model.FieldDataType;
            this.RelationType =  model.RelationType;
            this.ShowImageInDetails =  model.ShowImageInDetails;
            this.Published =  model.Published;
            this.PublishDate =  model.PublishDate;
            this.RedirectToContent =  model.RedirectToContent;
            this.ImageShowPlace =  model.ImageShowPlace;
            this.IdContent =  model.IdContent;
            this.HeaderScript =  model.HeaderScript;
            this.GuidReusableFeatureType =  model.GuidReusableFeatureType;
            this.GuidFeatureParent =  model.GuidFeatureParent;
            this.Bytes =  model.Bytes;
            this.TextTags =  model.TextTags;
            this.PreventHtmlEdit =  model.PreventHtmlEdit;
            // The value-type flags and keys are copied the same way; they have no null state to
            // carry over.
            this.ExistImage = model.ExistImage;
            this.GuidSecFile = model.GuidSecFile;
            this.ExistImage_EN = model.ExistImage_EN;
            this.GuidSecFile_EN = model.GuidSecFile_EN;
            this.ExistImage_ES = model.ExistImage_ES;
            this.GuidSecFile_ES = model.GuidSecFile_ES;
            this.InitialSlug =  model.InitialSlug;
            this.InitialSlug_ES =  model.InitialSlug_ES;
            this.InitialSlug_EN =  model.InitialSlug_EN;
            this.ModuleName_ES =  model.ModuleName_ES;
            this.ModuleName_EN =  model.ModuleName_EN;
            this.ObjectName_ES =  model.ObjectName_ES;
            this.ObjectName_EN =  model.ObjectName_EN;
            // Last value copied. Nothing here is trimmed or converted, unlike in
            // GetBusinessObject, so strings keep their tabs and spaces.
            this.ComputedOrder =  model.ComputedOrder;
		}



        /// <summary>
        /// GetBusinessObject: Return the secContent Object with the values of the
        ///                    secContentModel.
        /// </summary>
        /// <returns>secContent Object.</returns>
        public secContent GetBusinessObject()
        {
            // Starts from a new entity each call, so any value skipped below keeps whatever
            // default secContent gives it.
            secContent entity = new secContent();

            // These three strings are copied without trimming or null checks, unlike the string
            // values that follow.
            entity.files_secFile = this.files_secFile;
            entity.files_secFile1 = this.files_secFile1;
            entity.files_secFile2 = this.files_secFile2;
			// A null GuidContent leaves the new entity's key at its default instead of assigning
			// anything.
			if (this.GuidContent.HasValue) 
			     entity.GuidContent = this.GuidContent.Value;
			// Each non-null string is trimmed at both ends and then stripped of every tab, inner
			// ones included. For example, two spaces, "Home", a tab, "Page" and a space becomes
			// "HomePage". Null strings are skipped, so an empty string still reaches the entity
			// while null does not.
			if (this.Title != null) 
			     entity.Title = this.Title.Trim().Replace("\t", string.Empty);
			if (this.LargeContent != null) 
			     entity.LargeContent = this.LargeContent.Trim().Replace("\t", string.Empty);
			if (this.ModuleKey != null) 
			     entity.ModuleKey = this.ModuleKey.Trim().Replace("\t", string.Empty);
			// Nullable values are unwrapped only when present; absent ones leave the entity's
			// defaults in place rather than sending a null.
			if (this.CreatedDate.HasValue) 
			if (this.CreatedDate.HasValue) 
			     entity.CreatedDate = this.CreatedDate.Value;
			if (this.CreatedUser.HasValue) 
			     entity.CreatedUser = this.CreatedUser.Value;
			if (this.UpdatedDate.HasValue) 
			if (this.UpdatedDate.HasValue) 
			     entity.UpdatedDate = this.UpdatedDate.Value;
			if (this.PropertyName != null) 
			     entity.PropertyName = this.PropertyName.Trim().Replace("\t", string.Empty);
			if (this.BusinessObjectKey != null) 
			     entity.BusinessObjectKey = this.BusinessObjectKey.Trim().Replace("\t", string.Empty);
			if (this.OrderContent.HasValue) 
			     entity.OrderContent = this.OrderContent.Value;
			if (this.UseMode != null) 
			     entity.UseMode = this.UseMode.Trim().Replace("\t", string.Empty);
			if (this.ActionKey != null) 
			     entity.ActionKey = this.ActionKey.Trim().Replace("\t", string.Empty);
			if (this.MenuKey != null) 
			     entity.MenuKey = this.MenuKey.Trim().Replace("\t", string.Empty);
			if (this.Slug != null) 
			     entity.Slug = this.Slug.Trim().Replace("\t", string.Empty);
			if (this.GuidContentType.HasValue) 
			     entity.GuidContentType = this.GuidContentType.Value;
			if (this.ForwardType.HasValue) 
			     entity.ForwardType = this.ForwardType.Value;
			if (this.FormatType.HasValue) 
			     entity.FormatType = this.FormatType.Value;
			if (this.TitleKey != null) 
			     entity.TitleKey = this.TitleKey.Trim().Replace("\t", string.Empty);
			if (this.GuidFile.HasValue) 
			     entity.GuidFile = this.GuidFile.Value;
			if (this.GuidModule.HasValue) 
			     entity.GuidModule = this.GuidModule.Value;
			if (this.GuidBusinessObject.HasValue) 
			     entity.GuidBusinessObject = this.GuidBusinessObject.Value;
			if (this.DescriptionShort != null) 
			     entity.DescriptionShort = this.DescriptionShort.Trim().Replace("\t", string.Empty);
			if (this.Title_EN != null) 
			     entity.Title_EN = this.Title_EN.Trim().Replace("\t", string.Empty);
			if (this.Title_ES != null) 
			     entity.Title_ES = this.Title_ES.Trim().Replace("\t", string.Empty);
			if (this.Slug_EN != null) 
			     entity.Slug_EN = this.Slug_EN.Trim().Replace("\t", string.Empty);
			if (this.Slug_ES != null) 
			     entity.Slug_ES = this.Slug_ES.Trim().Replace("\t", string.Empty);
			if (this.LargeContent_ES != null) 
			     entity.LargeContent_ES = this.LargeContent_ES.Trim().Replace("\t", string.Empty);
			if (this.LargeContent_EN != null) 
			     entity.LargeContent_EN = this.LargeContent_EN.Trim().Replace("\t", string.Empty);
			if (this.DescriptionShort_ES != null) 
			     entity.DescriptionShort_ES = this.DescriptionShort_ES.Trim().Replace("\t", string.Empty);
			if (this.DescriptionShort_EN != null) 
			     entity.DescriptionShort_EN = this.DescriptionShort_EN.Trim().Replace("\t", string.Empty);
			if (this.GuidFile_ES.HasValue) 
			     entity.GuidFile_ES = this.GuidFile_ES.Value;
			if (this.GuidFile_EN.HasValue) 
			     entity.GuidFile_EN = this.GuidFile_EN.Value;
			if (this.CreatedBy.HasValue) 
			     entity.CreatedBy = this.CreatedBy.Value;
			if (this.UpdatedBy.HasValue) 
			     entity.UpdatedBy = this.UpdatedBy.Value;
			if (this.IsDeleted.HasValue) 
			     entity.IsDeleted = this.IsDeleted.Value;
			if (this.FieldDataType != null) 
			     entity.FieldDataType = this.FieldDataType.Trim().Replace("\t", string.Empty);
			if (this.RelationType != null) 
			     entity.RelationType = this.RelationType.Trim().Replace("\t", string.Empty);
			if (this.ShowImageInDetails.HasValue) 
			     entity.ShowImageInDetails = this.ShowImageInDetails.Value;
			if (this.Published.HasValue) 
			     entity.Published = this.Published.Value;
			if (this.PublishDate.HasValue) 
			if (this.PublishDate.HasValue) 
			     entity.PublishDate = this.PublishDate.Value;
			if (this.RedirectToContent.HasValue) 
			     entity.RedirectToContent = this.RedirectToContent.Value;
			if (this.ImageShowPlace.HasValue) 
			     entity.ImageShowPlace = this.ImageShowPlace.Value;
			if (this.IdContent.HasValue) 
			     entity.IdContent = this.IdContent.Value;
			if (this.HeaderScript != null) 
			     entity.HeaderScript = this.HeaderScript.Trim().Replace("\t", string.Empty);
			if (this.GuidReusableFeatureType.HasValue) 
			     entity.GuidReusableFeatureType = this.GuidReusableFeatureType.Value;
			if (this.GuidFeatureParent.HasValue) 
			     entity.GuidFeatureParent = this.GuidFeatureParent.Value;
			if (this.Bytes.HasValue) 
			     entity.Bytes = this.Bytes.Value;
			if (this.TextTags != null) 
			     entity.TextTags = this.TextTags.Trim().Replace("\t", string.Empty);
			if (this.PreventHtmlEdit.HasValue) 
			     entity.PreventHtmlEdit = this.PreventHtmlEdit.Value;
			// Relation block: FksecBusinessObject wins when set. Otherwise it is filled from
			// GuidBusinessObject, which also changes this model as a side effect. With neither
			// set, entity.secBusinessObject is left unassigned.
			if ((this.FksecBusinessObject.HasValue) || (this.GuidBusinessObject.HasValue)) 
			{
				if(this.GuidBusinessObject.HasValue && !this.FksecBusinessObject.HasValue)
				   this.FksecBusinessObject = this.GuidBusinessObject;

				// Only the key is set on the related object; its Name and other properties keep
				// their defaults.
				entity.secBusinessObject = new secBusinessObject()
				{
					GuidBusinessObject = this.FksecBusinessObject.Value,
				};
			}
			// Same pattern for the parent feature content: FksecContent1, else GuidFeatureParent.
			// If both are set and differ, say FksecContent1 is A and GuidFeatureParent is B,
			// entity.GuidFeatureParent gets B while entity.secContent1 gets key A.
			if ((this.FksecContent1.HasValue) || (this.GuidFeatureParent.HasValue)) 
			{
				if(this.GuidFeatureParent.HasValue && !this.FksecContent1.HasValue)
				   this.FksecContent1 = this.GuidFeatureParent;

				entity.secContent1 = new secContent()
				{
					GuidContent = this.FksecContent1.Value,
				};
			}
			// Catalog value relation taken from FksecReusableCatalogValue, else
			// GuidReusableFeatureType.
			if ((this.FksecReusableCatalogValue.HasValue) || (this.GuidReusableFeatureType.HasValue)) 
			{
				if(this.GuidReusableFeatureType.HasValue && !this.FksecReusableCatalogValue.HasValue)
				   this.FksecReusableCatalogValue = this.GuidReusableFeatureType;

				entity.secReusableCatalogValue = new secReusableCatalogValue()
				{
					GuidReusableCatalogValue = this.FksecReusableCatalogValue.Value,
				};
			}
			// secReusableCatalogValue1 takes FksecReusableCatalogValue1, else ImageShowPlace.
			if ((this.FksecReusableCatalogValue1.HasValue) || (this.ImageShowPlace.HasValue)) 
			{
				if(this.ImageShowPlace.HasValue && !this.FksecReusableCatalogValue1.HasValue)
				   this.FksecReusableCatalogValue1 = this.ImageShowPlace;

				entity.secReusableCatalogValue1 = new secReusableCatalogValue()
				{
					GuidReusableCatalogValue = this.FksecReusableCatalogValue1.Value,
				};
			}
			// secContent2 takes FksecContent2, else RedirectToContent; it is a second secContent
			// relation, separate from secContent1.
			if ((this.FksecContent2.HasValue) || (this.RedirectToContent.HasValue)) 
			{
				if(this.RedirectToContent.HasValue && !this.FksecContent2.HasValue)
				   this.FksecContent2 = this.RedirectToContent;

				entity.secContent2 = new secContent()
				{
					GuidContent = this.FksecContent2.Value,
				};
			}
			// secContentType takes FksecContentType, else GuidContentType.
			if ((this.FksecContentType.HasValue) || (this.GuidContentType.HasValue)) 
			{
				if(this.GuidContentType.HasValue && !this.FksecContentType.HasValue)
				   this.FksecContentType = this.GuidContentType;

				entity.secContentType = new secContentType()
				{
					GuidContentType = this.FksecContentType.Value,
				};
			}
			// The three file relations map by position: secFile from GuidFile, secFile1 from
			// GuidFile_EN and secFile2 from GuidFile_ES, each unless its Fk Guid is already set.
			if ((this.FksecFile.HasValue) || (this.GuidFile.HasValue)) 
			{
				if(this.GuidFile.HasValue && !this.FksecFile.HasValue)
				   this.FksecFile = this.GuidFile;

				entity.secFile = new secFile()
				{
					GuidFile = this.FksecFile.Value,
				};
			}
			// English file: FksecFile1, else GuidFile_EN.
			if ((this.FksecFile1.HasValue) || (this.GuidFile_EN.HasValue)) 
			{
				if(this.GuidFile_EN.HasValue && !this.FksecFile1.HasValue)
				   this.FksecFile1 = this.GuidFile_EN;

				entity.secFile1 = new secFile()
				{
					GuidFile = this.FksecFile1.Value,
				};
			}
			// Spanish file: FksecFile2, else GuidFile_ES.
			if ((this.FksecFile2.HasValue) || (this.GuidFile_ES.HasValue)) 
			{
				if(this.GuidFile_ES.HasValue && !this.FksecFile2.HasValue)
				   this.FksecFile2 = this.GuidFile_ES;

				entity.secFile2 = new secFile()
				{
					GuidFile = this.FksecFile2.Value,
				};
			}
			// Module relation from FksecModule, else GuidModule.
			if ((this.FksecModule.HasValue) || (this.GuidModule.HasValue)) 
			{
				if(this.GuidModule.HasValue && !this.FksecModule.HasValue)
				   this.FksecModule = this.GuidModule;

				entity.secModule = new secModule()
				{
					GuidModule = this.FksecModule.Value,
				};
			}
			// ForwardType feeds the third catalog relation, secReusableCatalogValue2.
			if ((this.FksecReusableCatalogValue2.HasValue) || (this.ForwardType.HasValue)) 
			{
				if(this.ForwardType.HasValue && !this.FksecReusableCatalogValue2.HasValue)
				   this.FksecReusableCatalogValue2 = this.ForwardType;

				entity.secReusableCatalogValue2 = new secReusableCatalogValue()
				{
					GuidReusableCatalogValue = this.FksecReusableCatalogValue2.Value,
				};
			}
			// FormatType feeds secReusableCatalogValue3, the last relation built here.
			if ((this.FksecReusableCatalogValue3.HasValue) || (this.FormatType.HasValue)) 
			{
				if(this.FormatType.HasValue && !this.FksecReusableCatalogValue3.HasValue)
				   this.FksecReusableCatalogValue3 = this.FormatType;

				entity.secReusableCatalogValue3 = new secReusableCatalogValue()
				{
					GuidReusableCatalogValue = this.FksecReusableCatalogValue3.Value,
				};
			}
			// Non-nullable flags and keys are always assigned. A model built with the
			// parameterless constructor and never set sends false and Guid.Empty.
			entity.ExistImage = this.ExistImage;
			entity.GuidSecFile = this.GuidSecFile;
			entity.ExistImage_EN = this.ExistImage_EN;
			entity.GuidSecFile_EN = this.GuidSecFile_EN;
			entity.ExistImage_ES = this.ExistImage_ES;
			entity.GuidSecFile_ES = this.GuidSecFile_ES;
			// The remaining strings get the same null check, trim and tab removal as the earlier
			// ones.
			if (this.InitialSlug != null) 
			     entity.InitialSlug = this.InitialSlug.Trim().Replace("\t", string.Empty);
			if (this.InitialSlug_ES != null) 
			     entity.InitialSlug_ES = this.InitialSlug_ES.Trim().Replace("\t", string.Empty);
			if (this.InitialSlug_EN != null) 
			     entity.InitialSlug_EN = this.InitialSlug_EN.Trim().Replace("\t", string.Empty);
			if (this.ModuleName_ES != null) 
			     entity.ModuleName_ES = this.ModuleName_ES.Trim().Replace("\t", string.Empty);
			if (this.ModuleName_EN != null) 
			     entity.ModuleName_EN = this.ModuleName_EN.Trim().Replace("\t", string.Empty);
			if (this.ObjectName_ES != null) 
			     entity.ObjectName_ES = this.ObjectName_ES.Trim().Replace("\t", string.Empty);
			if (this.ObjectName_EN != null) 
			     entity.ObjectName_EN = this.ObjectName_EN.Trim().Replace("\t", string.Empty);
			// ComputedOrder, like the other nullable numbers, is sent only when present; the
			// ...Text overrides are never read anywhere in this method.
			if (this.ComputedOrder.HasValue) 
			     entity.ComputedOrder = this.ComputedOrder.Value;
			     
            // The Fk fallbacks above write into this model. After one call, a later change to a
            // scalar such as GuidModule no longer reaches secModule in the next call unless
            // FksecModule is cleared first.
            return entity;
		}


        /// <summary>
        /// Bind: Sets the secContentModel value with the values of the
        ///       secContent BusinessObject. 
        /// </summary>
        /// <param name="businessObject">secContent object to copy From.</param>
        public void Bind(secContent businessObject)
        {
            // Stores the source entity in BusinessObjectObject before copying anything; a null
            // entity is stored and then throws NullReferenceException on the next read.
            BusinessObjectObject = businessObject;

            // GuidContent is assigned without any check, unlike the values below it.
            this.GuidContent =  businessObject.GuidContent;
            // Each reference or nullable value is copied only when the entity has it. On a model
            // that already holds data, an entity null keeps the old value instead of clearing it:
            // a model with Title "Old" bound to an entity whose Title is null still shows "Old".
            if (businessObject.Title !=null)
                this.Title =  businessObject.Title;
            if (businessObject.LargeContent !=null)
                this.LargeContent =  businessObject.LargeContent;
            if (businessObject.ModuleKey !=null)
                this.ModuleKey =  businessObject.ModuleKey;
            if (businessObject.CreatedDate.HasValue)
                this.CreatedDate =  businessObject.CreatedDate;
            if (businessObject.CreatedUser.HasValue)
                this.CreatedUser =  businessObject.CreatedUser;
            if (businessObject.UpdatedDate.HasValue)
                this.UpdatedDate =  businessObject.UpdatedDate;
            if (businessObject.PropertyName !=null)
                this.PropertyName =  businessObject.PropertyName;
            if (businessObject.BusinessObjectKey !=null)
                this.BusinessObjectKey =  businessObject.BusinessObjectKey;
            if (businessObject.OrderContent.HasValue)
                this.OrderContent =  businessObject.OrderContent;
            if (businessObject.UseMode !=null)
                this.UseMode =  businessObject.UseMode;
            if (businessObject.ActionKey !=null)
                this.ActionKey =  businessObject.ActionKey;
            if (businessObject.MenuKey !=null)
                this.MenuKey =  businessObject.MenuKey;
            if (businessObject.Slug !=null)
                this.Slug =  businessObject.Slug;
            if (businessObject.GuidContentType.HasValue)
                this.GuidContentType =  businessObject.GuidContentType;
            if (businessObject.ForwardType.HasValue)
                this.ForwardType =  businessObject.ForwardType;
            if (businessObject.FormatType.HasValue)
                this.FormatType =  businessObject.FormatType;
            if (businessObject.TitleKey !=null)
                this.TitleKey =  businessObject.TitleKey;
            if (businessObject.GuidFile.HasValue)
                this.GuidFile =  businessObject.GuidFile;
            if (businessObject.GuidModule.HasValue)
                this.GuidModule =  businessObject.GuidModule;
            if (businessObject.GuidBusinessObject.HasValue)
                this.GuidBusinessObject =  businessObject.GuidBusinessObject;
            if (businessObject.DescriptionShort !=null)
                this.DescriptionShort =  businessObject.DescriptionShort;
            if (businessObject.Title_EN !=null)
                this.Title_EN =  businessObject.Title_EN;
            if (businessObject.Title_ES !=null)
                this.Title_ES =  businessObject.Title_ES;
            if (businessObject.Slug_EN !=null)
                this.Slug_EN =  businessObject.Slug_EN;
            if (businessObject.Slug_ES !=null)
                this.Slug_ES =  businessObject.Slug_ES;
            if (businessObject.LargeContent_ES !=null)
                this.LargeContent_ES =  businessObject.LargeContent_ES;
            if (businessObject.LargeContent_EN !=null)
                this.LargeContent_EN =  businessObject.LargeContent_EN;
            if (businessObject.DescriptionShort_ES !=null)
                this.DescriptionShort_ES =  businessObject.DescriptionShort_ES;
            if (businessObject.DescriptionShort_EN !=null)
                this.DescriptionShort_EN =  businessObject.DescriptionShort_EN;
            if (businessObject.GuidFile_ES.HasValue)
                this.GuidFile_ES =  businessObject.GuidFile_ES;
            if (businessObject.GuidFile_EN.HasValue)
                this.GuidFile_EN =  businessObject.GuidFile_EN;
            if (businessObject.CreatedBy.HasValue)
                this.CreatedBy =  businessObject.CreatedBy;
            if (businessObject.UpdatedBy.HasValue)
                this.UpdatedBy =  businessObject.UpdatedBy;
            if (businessObject.IsDeleted.HasValue)
                this.IsDeleted =  businessObject.IsDeleted;
            if (businessObject.FieldDataType !=null)
                this.FieldDataType =  businessObject.FieldDataType;
            if (businessObject.RelationType !=null)
                this.RelationType =  businessObject.RelationType;
            if (businessObject.ShowImageInDetails.HasValue)
                this.ShowImageInDetails =  businessObject.ShowImageInDetails;
            if (businessObject.Published.HasValue)
                this.Published =  businessObject.Published;
            if (businessObject.PublishDate.HasValue)
                this.PublishDate =  businessObject.PublishDate;
            if (businessObject.RedirectToContent.HasValue)
                this.RedirectToContent =  businessObject.RedirectToContent;
            if (businessObject.ImageShowPlace.HasValue)
                this.ImageShowPlace =  businessObject.ImageShowPlace;
            if (businessObject.IdContent.HasValue)
                this.IdContent =  businessObject.IdContent;
            if (businessObject.HeaderScript !=null)
                this.HeaderScript =  businessObject.HeaderScript;
            if (businessObject.GuidReusableFeatureType.HasValue)
                this.GuidReusableFeatureType =  businessObject.GuidReusableFeatureType;
            if (businessObject.GuidFeatureParent.HasValue)
                this.GuidFeatureParent =  businessObject.GuidFeatureParent;
            if (businessObject.Bytes.HasValue)
                this.Bytes =  businessObject.Bytes;
            if (businessObject.TextTags !=null)
                this.TextTags =  businessObject.TextTags;
            if (businessObject.PreventHtmlEdit.HasValue)
                this.PreventHtmlEdit =  businessObject.PreventHtmlEdit;
            // The value-type flags and GuidSecFile keys are copied unconditionally.
            this.ExistImage = businessObject.ExistImage;
            this.GuidSecFile = businessObject.GuidSecFile;
            this.ExistImage_EN = businessObject.ExistImage_EN;
            this.GuidSecFile_EN = businessObject.GuidSecFile_EN;
            this.ExistImage_ES = businessObject.ExistImage_ES;
            this.GuidSecFile_ES = businessObject.GuidSecFile_ES;
            if (businessObject.InitialSlug !=null)
                this.InitialSlug =  businessObject.InitialSlug;
            if (businessObject.InitialSlug_ES !=null)
                this.InitialSlug_ES =  businessObject.InitialSlug_ES;
            if (businessObject.InitialSlug_EN !=null)
                this.InitialSlug_EN =  businessObject.InitialSlug_EN;
            if (businessObject.ModuleName_ES !=null)
                this.ModuleName_ES =  businessObject.ModuleName_ES;
            if (businessObject.ModuleName_EN !=null)
                this.ModuleName_EN =  businessObject.ModuleName_EN;
            if (businessObject.ObjectName_ES !=null)
                this.ObjectName_ES =  businessObject.ObjectName_ES;
            if (businessObject.ObjectName_EN !=null)
                this.ObjectName_EN =  businessObject.ObjectName_EN;
            if (businessObject.ComputedOrder.HasValue)
                this.ComputedOrder =  businessObject.ComputedOrder;
			
            // A navigation object loaded on the entity sets both the Fk Guid and its label. A
            // missing one leaves the Fk pair as it was, even though a scalar key such as
            // GuidBusinessObject was copied above.
            if(businessObject.secBusinessObject != null)
            {
                // The label becomes an empty string, not null, when the related Name is null.
                this.FksecBusinessObjectText = businessObject.secBusinessObject.Name != null ?  businessObject.secBusinessObject.Name.ToString() : "";
                this.FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject;
            }
            // Feature parent content: label from Title, key from GuidContent.
            if(businessObject.secContent1 != null)
            {
                this.FksecContent1Text = businessObject.secContent1.Title != null ?  businessObject.secContent1.Title.ToString() : "";
                this.FksecContent1 = businessObject.secContent1.GuidContent;
            }
            if(businessObject.secReusableCatalogValue != null)
            {
                this.FksecReusableCatalogValueText = businessObject.secReusableCatalogValue.Title != null ?  businessObject.secReusableCatalogValue.Title.ToString() : "";
                this.FksecReusableCatalogValue = businessObject.secReusableCatalogValue.GuidReusableCatalogValue;
            }
            if(businessObject.secReusableCatalogValue1 != null)
            {
                this.FksecReusableCatalogValue1Text = businessObject.secReusableCatalogValue1.Title != null ?  businessObject.secReusableCatalogValue1.Title.ToString() : "";
                this.FksecReusableCatalogValue1 = businessObject.secReusableCatalogValue1.GuidReusableCatalogValue;
            }
            // Redirect target content, also labelled by its Title.
            if(businessObject.secContent2 != null)
            {
                this.FksecContent2Text = businessObject.secContent2.Title != null ?  businessObject.secContent2.Title.ToString() : "";
                this.FksecContent2 = businessObject.secContent2.GuidContent;
            }
            // Content type, labelled by Name rather than Title.
            if(businessObject.secContentType != null)
            {
                this.FksecContentTypeText = businessObject.secContentType.Name != null ?  businessObject.secContentType.Name.ToString() : "";
                this.FksecContentType = businessObject.secContentType.GuidContentType;
            }
            // File relations use FileName as the label. secFile1 and secFile2 feed FksecFile1 and
            // FksecFile2, which GetBusinessObject pairs with GuidFile_EN and GuidFile_ES.
            if(businessObject.secFile != null)
            {
                this.FksecFileText = businessObject.secFile.FileName != null ?  businessObject.secFile.FileName.ToString() : "";
                this.FksecFile = businessObject.secFile.GuidFile;
            }
            if(businessObject.secFile1 != null)
            {
                this.FksecFile1Text = businessObject.secFile1.FileName != null ?  businessObject.secFile1.FileName.ToString() : "";
                this.FksecFile1 = businessObject.secFile1.GuidFile;
            }
            if(businessObject.secFile2 != null)
            {
                this.FksecFile2Text = businessObject.secFile2.FileName != null ?  businessObject.secFile2.FileName.ToString() : "";
                this.FksecFile2 = businessObject.secFile2.GuidFile;
            }
            // Module relation labelled by Name.
            if(businessObject.secModule != null)
            {
                this.FksecModuleText = businessObject.secModule.Name != null ?  businessObject.secModule.Name.ToString() : "";
                this.FksecModule = businessObject.secModule.GuidModule;
            }
            // Catalog value linked through ForwardType, labelled by Title.
            if(businessObject.secReusableCatalogValue2 != null)
            {
                this.FksecReusableCatalogValue2Text = businessObject.secReusableCatalogValue2.Title != null ?  businessObject.secReusableCatalogValue2.Title.ToString() : "";
                this.FksecReusableCatalogValue2 = businessObject.secReusableCatalogValue2.GuidReusableCatalogValue;
            }
            // GetBusinessObject later rebuilds key-only related objects from the Fk Guids set here
            // and ignores these labels.
            if(businessObject.secReusableCatalogValue3 != null)
            {
                this.FksecReusableCatalogValue3Text = businessObject.secReusableCatalogValue3.Title != null ?  businessObject.secReusableCatalogValue3.Title.ToString() : "";
                this.FksecReusableCatalogValue3 = businessObject.secReusableCatalogValue3.GuidReusableCatalogValue;
            }
        }
	}
}
