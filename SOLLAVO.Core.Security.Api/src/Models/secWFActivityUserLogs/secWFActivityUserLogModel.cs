/*
 * Carries one workflow activity user log record between the API and its business object. It holds
 * nullable typed fields, text twins for display and binding, and Fk pairs with the key and display
 * text of each related record. A model is filled from a business object through the constructor or
 * Bind(businessObject), which also keeps the source in BusinessObjectObject, or from another model
 * through Bind(model). GetBusinessObject goes the other way: it builds a fresh business object
 * from the fields that are set and attaches key-only references for related records. Along the way
 * it writes any missing Fk key back onto the model from its matching Guid column.
 */
using System;
using Microsoft.AspNetCore.Http;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secWFActivityUserLogs
{
    public class secWFActivityUserLogModel : ModelBase
    {
        /// <summary>
        /// Fills the model by delegating to Bind(businessObject), so a model built this way also
        /// keeps its source in BusinessObjectObject.
        /// </summary>
        public secWFActivityUserLogModel(SOLLAVO.Core.Security.BusinessObjects.secWFActivityUserLog resultObj)
        {
            this.Bind(resultObj);
        }
        /// <summary>
        /// Leaves every nullable field null and the plain bools Decision and Waiting false.
        /// </summary>
        public secWFActivityUserLogModel()
        {
        }
        /// <summary>
        /// Id is the key as text. Reading it when the key is null gives an empty string. Null or
        /// empty text clears GuidWFActivityUserLog; Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id
        {
            get { return this.GuidWFActivityUserLog.ToString(); }
            set { this.GuidWFActivityUserLog = string.IsNullOrEmpty(value) ? null : new Guid?(System.Guid.Parse(value)); }
        }
        
        /// <summary>
        /// Uses Comments as the display text, so a log with no comments shows as an empty string
        /// rather than null.
        /// </summary>
        public override string ToString()
        {
            if (this.Comments != null) return Comments.ToString();
            else return "";
        }

[SystemProperty]
        public Guid? GuidWFActivityUserLog { get; set; }

        public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// The getter gives only the date in the current culture's short date format, so writing
        /// this text back loses the time of day. The setter parses with Convert.ToDateTime in the
        /// current culture and throws FormatException on text it cannot read.
        /// </summary>
        public String CreatedDateText
        {
            get { if (this.CreatedDate.HasValue) return this.CreatedDate.Value.ToShortDateString(); else return String.Empty;  } 
            set { if (!String.IsNullOrEmpty(value)) //If the value is not specified doesn't modify it

             this.CreatedDate = Convert.ToDateTime(value); } 
        }
        public Guid? CreatedBy { get; set; }
        public Guid? UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
        /// <summary>
        /// Unlike CreatedDateText, the getter uses the sortable "s" pattern, which keeps the time
        /// to the second but drops fractions and any offset. The setter parses the same way as
        /// CreatedDateText.
        /// </summary>
        public String UpdatedDateText
        {
            get { if (this.UpdatedDate.HasValue) return this.UpdatedDate.Value.ToString("s"); else return String.Empty;  } 
            set { if (!String.IsNullOrEmpty(value)) //If the value is not specified doesn't modify it

             this.UpdatedDate = Convert.ToDateTime(value); } 
        }
        public Guid? GuidCompany { get; set; }
        public bool? IsDeleted { get; set; }
        /// <summary>
        /// Returns the override in _IsDeletedText when it holds non-empty text. Otherwise it
        /// returns IsDeleted as True or False, or an empty string when IsDeleted is null. Setting
        /// it only stores the override and never changes IsDeleted.
        /// </summary>
        public String IsDeletedText { get { if (String.IsNullOrEmpty(this._IsDeletedText)) { if (this.IsDeleted.HasValue) return this.IsDeleted.ToString(); else return String.Empty; } else { return this._IsDeletedText; } } set { this._IsDeletedText = value; } }
        /// <summary>
        /// Public override store behind IsDeletedText; null or empty means the text follows
        /// IsDeleted.
        /// </summary>
        public String _IsDeletedText = null;
        public Guid? GuidUser { get; set; }
        public Guid? GuidStateBefore { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public bool Decision { get; set; }
        /// <summary>
        /// Same override pattern, but Decision is a plain bool, so with no override the text is
        /// always True or False and never empty.
        /// </summary>
        public String DecisionText { get { if (String.IsNullOrEmpty(this._DecisionText)) { return this.Decision.ToString(); } else { return this._DecisionText; } } set { this._DecisionText = value; } }
        public String _DecisionText = null;
        public String Comments { get; set; }
        public Guid? GuidBusinessObject { get; set; }
        public Guid? OrigId { get; set; }
        public Guid? GuidWFActivity { get; set; }
        public Guid? GuidStateAfter { get; set; }
        public Guid? GuidWFActivityUser { get; set; }
        [System.ComponentModel.DataAnnotations.Required]
        public bool Waiting { get; set; }
        /// <summary>
        /// Works like DecisionText; Waiting is also a plain bool, so with no override the text is
        /// never empty.
        /// </summary>
        public String WaitingText { get { if (String.IsNullOrEmpty(this._WaitingText)) { return this.Waiting.ToString(); } else { return this._WaitingText; } } set { this._WaitingText = value; } }
        public String _WaitingText = null;
        public bool? Completed { get; set; }
        /// <summary>
        /// Works like IsDeletedText: the override if set, else True or False, else an empty string
        /// when Completed is null.
        /// </summary>
        public String CompletedText { get { if (String.IsNullOrEmpty(this._CompletedText)) { if (this.Completed.HasValue) return this.Completed.ToString(); else return String.Empty; } else { return this._CompletedText; } } set { this._CompletedText = value; } }
        public String _CompletedText = null;
        public int? Bytes { get; set; }
        /// <summary>
        /// For example, Bytes 512 with no override reads as "512". After BytesText is set to any
        /// non-empty text, that text is returned and Bytes stays 512, since the setter never
        /// parses.
        /// </summary>
        public String BytesText { get { if (String.IsNullOrEmpty(this._BytesText)) { if (this.Bytes.HasValue) return this.Bytes.ToString(); else return String.Empty; } else { return this._BytesText; } } set { this._BytesText = value; } }
        public String _BytesText = null;
        /// <summary>
        /// Each Fk key and Text pair is filled from the related record in Bind(businessObject) and
        /// is not copied by Bind(model). GetBusinessObject prefers the Fk key over the matching
        /// Guid column when it builds a reference.
        /// </summary>
        public Guid? FksecBusinessObject { get; set; }
        public String FksecBusinessObjectText { get; set; }
        public Guid? FksecUser { get; set; }
        public String FksecUserText { get; set; }
        public Guid? FksecWFActivity { get; set; }
        public String FksecWFActivityText { get; set; }
        public Guid? FksecWFActivityUser { get; set; }
        public String FksecWFActivityUserText { get; set; }
        public Guid? FksecState_Before_WFState { get; set; }
        public String FksecState_Before_WFStateText { get; set; }
        public Guid? FksecState_After_WFState { get; set; }
        public String FksecState_After_WFStateText { get; set; }


        /// <summary>
        /// Copies every typed column field from another model, overwriting even with nulls. It
        /// leaves the Text overrides, the Fk pairs and BusinessObjectObject as they were.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.Api.Models.secWFActivityUserLogs.secWFActivityUserLogModel model)
        {


            this.GuidWFActivityUserLog = model.GuidWFActivityUserLog;
            this.CreatedDate = model.CreatedDate;
            this.CreatedBy = model.CreatedBy;
            this.UpdatedBy = model.UpdatedBy;
            this.UpdatedDate = model.UpdatedDate;
            this.GuidCompany = model.GuidCompany;
            this.IsDeleted = model.IsDeleted;
            this.GuidUser = model.GuidUser;
            this.GuidStateBefore = model.GuidStateBefore;
            this.Decision = model.Decision;
            this.Comments = model.Comments;
            this.GuidBusinessObject = model.GuidBusinessObject;
            this.OrigId = model.OrigId;
            this.GuidWFActivity = model.GuidWFActivity;
            this.GuidStateAfter = model.GuidStateAfter;
            this.GuidWFActivityUser = model.GuidWFActivityUser;
            this.Waiting = model.Waiting;
            this.Completed = model.Completed;
            this.Bytes = model.Bytes;

        }
        /// <summary>
        /// Starts from a new business object, so any field that is null here keeps whatever default
        /// that type gives it rather than being cleared.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secWFActivityUserLog GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secWFActivityUserLog result = new SOLLAVO.Core.Security.BusinessObjects.secWFActivityUserLog();


            // The key is copied only when set; with a null key the new business object keeps its
            // own default key.
            if (this.GuidWFActivityUserLog.HasValue) result.GuidWFActivityUserLog = this.GuidWFActivityUserLog.Value;	// Column 'GuidWFActivityUserLog' Guid - 1
            if (this.CreatedDate.HasValue) if (this.CreatedDate.HasValue) result.CreatedDate = new DateTime?(this.CreatedDate.Value); // Column 'CreatedDate' DateTime - 2
            if (this.CreatedBy.HasValue) result.CreatedBy = new Guid?(this.CreatedBy.Value);	// Column 'CreatedBy' Guid - 3
            if (this.UpdatedBy.HasValue) result.UpdatedBy = new Guid?(this.UpdatedBy.Value);	// Column 'UpdatedBy' Guid - 4
            if (this.UpdatedDate.HasValue) if (this.UpdatedDate.HasValue) result.UpdatedDate = new DateTime?(this.UpdatedDate.Value); // Column 'UpdatedDate' DateTime - 5
            if (this.GuidCompany.HasValue) result.GuidCompany = new Guid?(this.GuidCompany.Value);	// Column 'GuidCompany' Guid - 6
            if (this.IsDeleted.HasValue) result.IsDeleted = new bool?(this.IsDeleted.Value); // Column 'IsDeleted' Boolean - 7
            if (this.GuidUser.HasValue) result.GuidUser = new Guid?(this.GuidUser.Value);	// Column 'GuidUser' Guid - 8
            if (this.GuidStateBefore.HasValue) result.GuidStateBefore = new Guid?(this.GuidStateBefore.Value);	// Column 'GuidStateBefore' Guid - 9
            // Decision is a non-nullable bool, so it is always copied, false included.
            if (this.Decision != null) result.Decision = this.Decision;	// Column 'Decision' Boolean - 10
            // Trims the ends and removes every tab, so " a\tb " is stored as "ab"; other
            // whitespace inside the text is kept.
            if (this.Comments != null) result.Comments = this.Comments.Trim().Replace("\t", String.Empty); // Column 'Comments' String - 11
            if (this.GuidBusinessObject.HasValue) result.GuidBusinessObject = new Guid?(this.GuidBusinessObject.Value);	// Column 'GuidBusinessObject' Guid - 12
            if (this.OrigId.HasValue) result.OrigId = new Guid?(this.OrigId.Value);	// Column 'OrigId' Guid - 13
            if (this.GuidWFActivity.HasValue) result.GuidWFActivity = new Guid?(this.GuidWFActivity.Value);	// Column 'GuidWFActivity' Guid - 14
            if (this.GuidStateAfter.HasValue) result.GuidStateAfter = new Guid?(this.GuidStateAfter.Value);	// Column 'GuidStateAfter' Guid - 15

            if (this.GuidWFActivityUser.HasValue) result.GuidWFActivityUser = new Guid?(this.GuidWFActivityUser.Value);	// Column 'GuidWFActivityUser' Guid - 16
            // Waiting is likewise always copied, because bool.ToString never gives an empty
            // string.
            if ((this.Waiting != null) && (!string.IsNullOrEmpty(Waiting.ToString()))) result.Waiting = this.Waiting; // Column 'Waiting' Boolean - 17
            if (this.Completed.HasValue) result.Completed = new bool?(this.Completed.Value); // Column 'Completed' Boolean - 18
            if (this.Bytes.HasValue) result.Bytes = new int?(this.Bytes.Value); // Column 'Bytes' Int32 - 19
            // For each related record the Fk key wins. When only the Guid column is set, that
            // value is copied into this model's Fk field, a side effect that outlasts the call.
            // The result then gets a new related object carrying only that key. If both are set
            // and differ, the column receives the Guid value and the reference receives the Fk
            // value.
            if (this.FksecBusinessObject.HasValue || this.GuidBusinessObject.HasValue)
            {
                if (!this.FksecBusinessObject.HasValue && this.GuidBusinessObject.HasValue) this.FksecBusinessObject = this.GuidBusinessObject;
                result.secBusinessObject = new BusinessObjects.secBusinessObject() { GuidBusinessObject = this.FksecBusinessObject.Value };
            }
            if (this.FksecUser.HasValue || this.GuidUser.HasValue)
            {
                if (!this.FksecUser.HasValue && this.GuidUser.HasValue) this.FksecUser = this.GuidUser;
                result.secUser = new BusinessObjects.secUser() { GuidUser = this.FksecUser.Value };
            }
            if (this.FksecWFActivity.HasValue || this.GuidWFActivity.HasValue)
            {
                if (!this.FksecWFActivity.HasValue && this.GuidWFActivity.HasValue) this.FksecWFActivity = this.GuidWFActivity;
                result.secWFActivity = new BusinessObjects.secWFActivity() { GuidWFActivity = this.FksecWFActivity.Value };
            }
            if (this.FksecWFActivityUser.HasValue || this.GuidWFActivityUser.HasValue)
            {
                if (!this.FksecWFActivityUser.HasValue && this.GuidWFActivityUser.HasValue) this.FksecWFActivityUser = this.GuidWFActivityUser;
                result.secWFActivityUser = new BusinessObjects.secWFActivityUser() { GuidWFActivityUser = this.FksecWFActivityUser.Value };
            }
            if (this.FksecState_Before_WFState.HasValue || this.GuidStateBefore.HasValue)
            {
                if (!this.FksecState_Before_WFState.HasValue && this.GuidStateBefore.HasValue) this.FksecState_Before_WFState = this.GuidStateBefore;
                // Both state references use secWFState; the before and after pairs differ only in
                // which property they fill.
                result.secState_Before_WFState = new BusinessObjects.secWFState() { GuidWFState = this.FksecState_Before_WFState.Value };
            }
            if (this.FksecState_After_WFState.HasValue || this.GuidStateAfter.HasValue)
            {
                if (!this.FksecState_After_WFState.HasValue && this.GuidStateAfter.HasValue) this.FksecState_After_WFState = this.GuidStateAfter;
                result.secState_After_WFState = new BusinessObjects.secWFState() { GuidWFState = this.FksecState_After_WFState.Value };
            }

            return result;
        }


        /// <summary>
        /// Copies from a business object but keeps this model's current value wherever the source
        /// value is null. Bind(model), by contrast, overwrites with nulls.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secWFActivityUserLog businessObject)
        {
            // Keeps the source in the inherited BusinessObjectObject before any field is copied.
            this.BusinessObjectObject = businessObject;


                // The key is assigned unconditionally because the business object holds it as a
                // non-nullable Guid.
                this.GuidWFActivityUserLog = new System.Nullable<System.Guid>(businessObject.GuidWFActivityUserLog);
                if (businessObject.CreatedDate.HasValue) this.CreatedDate = new System.Nullable<System.DateTime>(businessObject.CreatedDate.Value);
                if (businessObject.CreatedBy.HasValue) this.CreatedBy = new System.Nullable<System.Guid>(businessObject.CreatedBy.Value);
                if (businessObject.UpdatedBy.HasValue) this.UpdatedBy = new System.Nullable<System.Guid>(businessObject.UpdatedBy.Value);
                if (businessObject.UpdatedDate.HasValue) this.UpdatedDate = new System.Nullable<System.DateTime>(businessObject.UpdatedDate.Value);
                if (businessObject.GuidCompany.HasValue) this.GuidCompany = new System.Nullable<System.Guid>(businessObject.GuidCompany.Value);
                if (businessObject.IsDeleted.HasValue) this.IsDeleted = new System.Nullable<System.Boolean>(businessObject.IsDeleted.Value);
                if (businessObject.GuidUser.HasValue) this.GuidUser = new System.Nullable<System.Guid>(businessObject.GuidUser.Value);
                if (businessObject.GuidStateBefore.HasValue) this.GuidStateBefore = new System.Nullable<System.Guid>(businessObject.GuidStateBefore.Value);
                // Decision, and Waiting further down, are plain bools and so are always copied.
                if (businessObject.Decision != null) this.Decision = businessObject.Decision;
                if (businessObject.Comments != null) this.Comments = businessObject.Comments;
                if (businessObject.GuidBusinessObject.HasValue) this.GuidBusinessObject = new System.Nullable<System.Guid>(businessObject.GuidBusinessObject.Value);
                if (businessObject.OrigId.HasValue) this.OrigId = new System.Nullable<System.Guid>(businessObject.OrigId.Value);
                if (businessObject.GuidWFActivity.HasValue) this.GuidWFActivity = new System.Nullable<System.Guid>(businessObject.GuidWFActivity.Value);
                if (businessObject.GuidStateAfter.HasValue) this.GuidStateAfter = new System.Nullable<System.Guid>(businessObject.GuidStateAfter.Value);
                if (businessObject.GuidWFActivityUser.HasValue) this.GuidWFActivityUser = new System.Nullable<System.Guid>(businessObject.GuidWFActivityUser.Value);
                if (businessObject.Waiting != null) this.Waiting = businessObject.Waiting;
                if (businessObject.Completed.HasValue) this.Completed = new System.Nullable<System.Boolean>(businessObject.Completed.Value);
                if (businessObject.Bytes.HasValue) this.Bytes = new System.Nullable<System.Int32>(businessObject.Bytes.Value);

            // For each loaded related record, the Fk key takes its primary key and the Text takes
            // its display name, or an empty string when that name is null. When the related record
            // is null, both stay as they were.
            if (businessObject.secBusinessObject != null)
            {
                this.FksecBusinessObjectText = businessObject.secBusinessObject.Name != null ? businessObject.secBusinessObject.Name.ToString() : "";
                this.FksecBusinessObject = new Guid?(businessObject.secBusinessObject.GuidBusinessObject);
            }
            if (businessObject.secUser != null)
            {
                // The user is labelled by UserName, the business object by Name, and the activity,
                // activity user and states by Title.
                this.FksecUserText = businessObject.secUser.UserName != null ? businessObject.secUser.UserName.ToString() : "";
                this.FksecUser = new Guid?(businessObject.secUser.GuidUser);
            }
            if (businessObject.secWFActivity != null)
            {
                this.FksecWFActivityText = businessObject.secWFActivity.Title != null ? businessObject.secWFActivity.Title.ToString() : "";
                this.FksecWFActivity = new Guid?(businessObject.secWFActivity.GuidWFActivity);
            }
            if (businessObject.secWFActivityUser != null)
            {
                this.FksecWFActivityUserText = businessObject.secWFActivityUser.Title != null ? businessObject.secWFActivityUser.Title.ToString() : "";
                this.FksecWFActivityUser = new Guid?(businessObject.secWFActivityUser.GuidWFActivityUser);
            }
            if (businessObject.secState_Before_WFState != null)
            {
                this.FksecState_Before_WFStateText = businessObject.secState_Before_WFState.Title != null ? businessObject.secState_Before_WFState.Title.ToString() : "";
                this.FksecState_Before_WFState = new Guid?(businessObject.secState_Before_WFState.GuidWFState);
            }
            if (businessObject.secState_After_WFState != null)
            {
                this.FksecState_After_WFStateText = businessObject.secState_After_WFState.Title != null ? businessObject.secState_After_WFState.Title.ToString() : "";
                this.FksecState_After_WFState = new Guid?(businessObject.secState_After_WFState.GuidWFState);
            }

        }



    }



}
