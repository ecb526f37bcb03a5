/*
 * Carries a table, column and value triple, keyed by GuidDataColumn, between the API and the
 * secDataColumn business object. The business-object constructor runs Bind, which copies fields in
 * and keeps the source in BusinessObjectObject. GetBusinessObject builds a fresh business object
 * and trims all three text fields on the way out. Text forms of Bytes and the two dates let string
 * input set those values.
 */
using System;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Security.BusinessObjects;


namespace SOLLAVO.Core.Security.Api.Models.secDataColumns
{
    public class secDataColumnModel : ModelBase
    {
        /// <summary>
        /// Raw BytesText input, held apart from Bytes and returned in its place whenever it is
        /// non-empty.
        /// </summary>
        public String _BytesText = null;

        public secDataColumnModel(secDataColumn resultObj)
        {
            this.Bind(resultObj);
        }

        public secDataColumnModel() { }
        
        /// <summary>
        /// An empty GuidDataColumn reads as an empty string. Null or empty text clears
        /// GuidDataColumn; Guid.Parse throws on malformed text.
        /// </summary>
        public override String Id
        {
            get
            {
                return this.GuidDataColumn.ToString();
            }
            set
            {
                this.GuidDataColumn = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
            }
        }

        public override String ToString()
        {
            // Display text is the table name alone; a null TableName gives an empty string.
            if (this.TableName != null) return this.TableName.ToString(); else return "";
        }

        public string TableName { get; set; }

        public string ColumnName { get; set; }

        public string ColumnValue { get; set; }

        [SystemProperty]
        public Guid? GuidDataColumn { get; set; }

        public int? Bytes { get; set; }

        public String BytesText
        {
            get
            {
                if (String.IsNullOrEmpty(this._BytesText))
                    if (this.Bytes.HasValue) return this.Bytes.ToString(); else return String.Empty;
                else
                    return _BytesText;
            }
            set
            {
                _BytesText = value;
            }
        }

        public DateTime? CreatedDate { get; set; }
        public String CreatedDateText
        {
            get
            {
                // Uses the current culture's short date pattern, so the time of day is not shown.
                if (this.CreatedDate.HasValue) return this.CreatedDate.Value.ToShortDateString(); else return String.Empty;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    this.CreatedDate = Convert.ToDateTime(value);
            }
        }

        public DateTime? UpdatedDate { get; set; }
        public String UpdatedDateText
        {
            get
            {
                if (this.UpdatedDate.HasValue) return this.UpdatedDate.Value.ToString("s"); else return String.Empty;
            }
            set
            {
                // Convert.ToDateTime throws FormatException on unreadable text; null or empty text
                // leaves UpdatedDate unchanged.
                if (!string.IsNullOrEmpty(value))
                    this.UpdatedDate = Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Copies the stored values from another model; _BytesText and BusinessObjectObject are
        /// left as they are.
        /// </summary>
        public void Bind(secDataColumnModel model)
        {
            this.TableName = model.TableName;
            this.ColumnName = model.ColumnName;
            this.ColumnValue = model.ColumnValue;
            this.GuidDataColumn = model.GuidDataColumn;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
        }

        public secDataColumn GetBusinessObject()
        {
            var businessObject = new secDataColumn();
            if (this.TableName != null) businessObject.TableName = this.TableName.Trim().Replace("\t", string.Empty);
            if (this.ColumnName != null) businessObject.ColumnName = this.ColumnName.Trim().Replace("\t", string.Empty);
            // ColumnValue is cleaned like the names: " 42\t " is stored as "42", so outer spaces
            // and every tab inside the value are lost.
            if (this.ColumnValue != null) businessObject.ColumnValue = this.ColumnValue.Trim().Replace("\t", string.Empty);
            // The key is copied only when set; a model without one yields a business object with
            // its default key.
            if (this.GuidDataColumn.HasValue) businessObject.GuidDataColumn = (Guid)this.GuidDataColumn;
            #region Optional fields
            if (this.Bytes.HasValue) businessObject.Bytes = this.Bytes.Value;
            if (this.CreatedDate.HasValue) if (this.CreatedDate.HasValue) businessObject.CreatedDate = this.CreatedDate.Value;
            if (this.UpdatedDate.HasValue) if (this.UpdatedDate.HasValue) businessObject.UpdatedDate = this.UpdatedDate.Value;
            #endregion
            return businessObject;
        }

        public void Bind(secDataColumn businessObject)
        {
            this.BusinessObjectObject = businessObject;
            // Null text on the source leaves the model's current value; non-null text is copied
            // without trimming.
            if (businessObject.TableName != null) this.TableName = businessObject.TableName;
            if (businessObject.ColumnName != null) this.ColumnName = businessObject.ColumnName;
            if (businessObject.ColumnValue != null) this.ColumnValue = businessObject.ColumnValue;
            // GuidDataColumn is overwritten from the source every time, unlike the text fields.
            this.GuidDataColumn = businessObject.GuidDataColumn;
            #region Optional fields
            // Optional values are copied only when present, so a model reused for a second Bind
            // can keep an earlier object's Bytes or dates.
            if (businessObject.Bytes.HasValue) this.Bytes = businessObject.Bytes.Value;
            if (businessObject.CreatedDate.HasValue) this.CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.UpdatedDate.HasValue) this.UpdatedDate = businessObject.UpdatedDate.Value;
            #endregion
        }
    }
}
