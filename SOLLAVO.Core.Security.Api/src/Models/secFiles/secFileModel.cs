/*
 * Carries one file record between the API layer and the secFile business object, with nullable
 * numeric, flag and date values plus string twins for form or grid text. The constructor taking a
 * secFile runs Bind on it, so the model keeps that object and its non-null values.
 * GetBusinessObject goes the other way and builds a new secFile from the non-null values, with
 * text fields trimmed and stripped of tabs. Bind(secFileModel) copies the typed values from
 * another model, nulls included, and leaves the text overrides and the stored business object as
 * they were.
 */
using System;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secFiles
{
    public class secFileModel : ModelBase
    {
        public secFileModel(secFile resultObj){
            Bind(resultObj);
        }
        public secFileModel(){
        }

        /// <summary>
        /// Text overrides for FileSizeText, IsDeletedText and BytesText. While one is null or
        /// empty, its property formats the typed value instead, and writing the property never
        /// changes the typed value.
        /// </summary>
        public string _FileSizeText = null;
        public string _IsDeletedText = null;
        public string _BytesText = null;

        /// <summary>
        /// A null GuidFile reads as "". Null or empty text clears GuidFile; Guid.Parse throws on
        /// malformed text.
        /// </summary>
        public override string Id{
            get => GuidFile.ToString();
            set => this.GuidFile = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
        }

        public override string ToString(){
            return FileName != null ? FileName.ToString() : "";
        }

        [SystemProperty]
        public Guid? GuidFile { get; set; }
        public string FileType { get; set; }
        public string FileName { get; set; }
        public byte[] FileData { get; set; }
        public int? FileSize { get; set; }
        /// <summary>
        /// A non-empty override wins, so after FileSizeText = "2 KB" it reads "2 KB" even though
        /// FileSize stays 2048. With no override, a FileSize of 2048 reads "2048" and a null
        /// FileSize reads "".
        /// </summary>
        public string FileSizeText {
            get
            {
                if (string.IsNullOrEmpty(_FileSizeText)) {
                    if (FileSize.HasValue)
                        return FileSize.ToString();
                    else
                        return string.Empty;
                } else { 
                    return _FileSizeText;
                }
            }
            set { _FileSizeText = value; }
        }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// CreatedDate is not nullable, so an unset record reads as the short-date form of
        /// DateTime.MinValue. The text follows the current culture's short date pattern and drops
        /// the time.
        /// </summary>
        public string CreatedDateText {
            get
            {
                return CreatedDate.ToShortDateString();
            }
            set
            {
                // Null or empty text leaves CreatedDate unchanged. Other text is parsed with the
                // current culture, and Convert.ToDateTime throws FormatException when it cannot
                // read it.
                if (!string.IsNullOrEmpty(value))
                    CreatedDate = System.Convert.ToDateTime(value);
            }
        }
        public bool? IsDeleted { get; set; }
        /// <summary>
        /// Uses the same override rule as FileSizeText. With no override, true reads "True", false
        /// reads "False" and null reads "".
        /// </summary>
        public string IsDeletedText {
            get
            {
                if (string.IsNullOrEmpty(_IsDeletedText)) {
                    if (IsDeleted.HasValue)
                        return IsDeleted.ToString();
                    else
                        return string.Empty;
                } else { 
                    return _IsDeletedText;
                }
            }
            set { _IsDeletedText = value; }
        }
        public Guid? UpdatedBy { get; set; }
        public Guid? CreatedBy { get; set; }
        public string Tags { get; set; }
        public Guid? GuidCompany { get; set; }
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
        public DateTime? UpdatedDate { get; set; }
        /// <summary>
        /// The "s" format gives the sortable pattern yyyy-MM-ddTHH:mm:ss in any culture, so this
        /// keeps the time that CreatedDateText drops. Setting null or empty text keeps the previous
        /// UpdatedDate.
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
                if (!string.IsNullOrEmpty(value))
                    UpdatedDate = System.Convert.ToDateTime(value);
            }
        }
        public string FileStorage { get; set; }

        /// <summary>
        /// Copies the typed values only, nulls included, so a null in the source clears the value
        /// here. The text overrides and BusinessObjectObject are not copied.
        /// </summary>
        public void Bind(secFileModel model)
        {

            GuidFile = model.GuidFile;
            FileType = model.FileType;
            FileName = model.FileName;
            FileData = model.FileData;
            FileSize = model.FileSize;
            CreatedDate = model.CreatedDate;
            IsDeleted = model.IsDeleted;
            UpdatedBy = model.UpdatedBy;
            CreatedBy = model.CreatedBy;
            Tags = model.Tags;
            GuidCompany = model.GuidCompany;
            Bytes = model.Bytes;
            UpdatedDate = model.UpdatedDate;
            FileStorage = model.FileStorage;
            }

        /// <summary>
        /// Each value is copied only when it is not null, so skipped values keep whatever a new
        /// secFile starts with. Strings are trimmed and then lose every inner tab, so "
        /// Report\t1.pdf " becomes "Report1.pdf". CreatedDate is always copied because it cannot be
        /// null here.
        /// </summary>
        public secFile GetBusinessObject()
        {
            var businessObject = new secFile();
            if (GuidFile != null) businessObject.GuidFile = GuidFile.Value;
            if (FileType != null) businessObject.FileType = FileType.Trim().Replace("\t", string.Empty);
            if (FileName != null) businessObject.FileName = FileName.Trim().Replace("\t", string.Empty);
            if (FileData != null) businessObject.FileData = FileData;
            if (FileSize != null) businessObject.FileSize = FileSize.Value;
            businessObject.CreatedDate = CreatedDate;
            if (IsDeleted != null) businessObject.IsDeleted = IsDeleted.Value;
            if (UpdatedBy != null) businessObject.UpdatedBy = UpdatedBy;
            if (CreatedBy != null) businessObject.CreatedBy = CreatedBy;
            if (Tags != null) businessObject.Tags = Tags.Trim().Replace("\t", string.Empty);
            if (GuidCompany != null) businessObject.GuidCompany = GuidCompany;
            if (Bytes != null) businessObject.Bytes = Bytes.Value;
            if (UpdatedDate != null) businessObject.UpdatedDate = UpdatedDate;
            if (FileStorage != null) businessObject.FileStorage = FileStorage.Trim().Replace("\t", string.Empty);
            return businessObject;
        }
        
        /// <summary>
        /// Keeps a reference to the business object first. GuidFile and CreatedDate are always
        /// copied and every other value only when non-null, so on a model that already holds data,
        /// a null in the business object leaves the earlier value in place.
        /// </summary>
        public void Bind(secFile businessObject)
        {
            this.BusinessObjectObject = businessObject;
            GuidFile = businessObject.GuidFile;
            if (businessObject.FileType != null) FileType = businessObject.FileType;
            if (businessObject.FileName != null) FileName = businessObject.FileName;
            if (businessObject.FileData != null) FileData = businessObject.FileData;
            if (businessObject.FileSize != null) FileSize = businessObject.FileSize;
            CreatedDate = businessObject.CreatedDate;
            if (businessObject.IsDeleted != null) IsDeleted = businessObject.IsDeleted;
            if (businessObject.UpdatedBy != null) UpdatedBy = businessObject.UpdatedBy;
            if (businessObject.CreatedBy != null) CreatedBy = businessObject.CreatedBy;
            if (businessObject.Tags != null) Tags = businessObject.Tags;
            if (businessObject.GuidCompany != null) GuidCompany = businessObject.GuidCompany;
            if (businessObject.Bytes != null) Bytes = businessObject.Bytes;
            if (businessObject.UpdatedDate != null) UpdatedDate = businessObject.UpdatedDate;
            if (businessObject.FileStorage != null) FileStorage = businessObject.FileStorage;
        }
    }
}
