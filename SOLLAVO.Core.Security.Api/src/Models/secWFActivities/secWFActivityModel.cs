/*
 * View model for a workflow activity that moves values between its properties and the
 * secWFActivity business object. Bind(secWFActivity) fills the model and keeps the source in
 * BusinessObjectObject. It also reads ids and titles from five linked objects: the decision-no,
 * decision-yes and from states, the process and the reusable activity type. GetBusinessObject
 * builds a new secWFActivity, trims Title and Users, and links id-only stubs for those five
 * relations. For each relation it prefers the Fk* id over its plain Guid counterpart and writes
 * the fallback back into this model. Bind(secWFActivityModel) copies plain values between models.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secWFActivities
{
    public class secWFActivityModel : ModelBase
    {
        #region properties
        /// <summary>
        /// Override texts for IsDeletedText, OrderActivityText and BytesText. While one is null or
        /// empty, its property derives its text from the typed value.
        /// </summary>
        public string _IsDeletedText = null;
        public string _OrderActivityText = null;
        public string _BytesText = null;

        /// <summary>
        /// Fills the model from the business object through Bind(secWFActivity).
        /// </summary>
        public secWFActivityModel(secWFActivity resultObj)
        {
            Bind(resultObj);
        }

        public secWFActivityModel() { }

        /// <summary>
        /// A null GuidWFActivity gives an empty string. Null or empty text clears GuidWFActivity;
        /// Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id { get { return this.GuidWFActivity.ToString(); } set { GuidWFActivity = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } }

        /// <summary>
        /// Title is the display text, and a null Title gives an empty string.
        /// </summary>
        public override string ToString()
        {
            if (Title != null)
                return Title.ToString();
            else
                return "";
        }

        [SystemProperty]
        public Guid? GuidWFActivity { get; set; }

        /// <summary>
        /// Required for validation. Both Bind(secWFActivity) and GetBusinessObject trim it and
        /// remove every tab.
        /// </summary>
        [Required]
        public string Title { get; set; }

        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// Short date in the current culture, without the time. Null or empty input is ignored, so
        /// the setter cannot clear the date, and unreadable text makes Convert.ToDateTime throw
        /// FormatException.
        /// </summary>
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
                if (!String.IsNullOrEmpty(value))
                    CreatedDate = Convert.ToDateTime(value);
            }
        }

        public Guid? CreatedBy { get; set; }

        public Guid? UpdatedBy { get; set; }

        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Uses the sortable "s" pattern, which keeps the time and does not depend on culture. The
        /// setter follows the same rules as CreatedDateText.
        /// </summary>
        public string UpdatedDateText
        {
            get
            {
                if (UpdatedDate.HasValue)
                   return UpdatedDate.Value.ToString("s");

                return String.Empty;
            }
            set 
            {
                if (!String.IsNullOrEmpty(value))
                    UpdatedDate = Convert.ToDateTime(value);
            }
        }

        public bool? IsDeleted { get; set; }

        /// <summary>
        /// Returns the override text when set, else "True" or "False" from IsDeleted, else "" when
        /// IsDeleted is null. Setting text never changes IsDeleted.
        /// </summary>
        public string IsDeletedText 
        { 
            get
            {
                if (String.IsNullOrEmpty(_IsDeletedText))
                {
                    if (IsDeleted.HasValue) return IsDeleted.ToString();
                    return String.Empty;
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
        /// Plain id of the process. GetBusinessObject uses it to fill FksecWFProcess only when
        /// FksecWFProcess is null.
        /// </summary>
        public Guid? GuidProcess { get; set; }

        /// <summary>
        /// DecisionYes, DecisionNo and GuidFromState are plain state ids. Each one backs the
        /// matching Fk*_WFState id in GetBusinessObject when that id is null.
        /// </summary>
        public Guid? DecisionYes { get; set; }

        public Guid? DecisionNo { get; set; }

        public Guid? GuidFromState { get; set; }

        public Guid? GuidReusable_ActivityType { get; set; }

        public int? OrderActivity { get; set; }

        /// <summary>
        /// With OrderActivity 3 and no override text, the getter gives "3". After setting "x" it
        /// returns "x" while OrderActivity stays 3, and setting "" returns to the derived value.
        /// </summary>
        public string OrderActivityText 
        { 
            get
            {
                if (String.IsNullOrEmpty(_OrderActivityText))
                {
                    if (OrderActivity.HasValue) return OrderActivity.ToString();
                    return String.Empty;
                }
				else
                {
                    return _OrderActivityText;
                }
            }
            set
            {
                _OrderActivityText = value;
            }
        }

        public int? Bytes { get; set; }

        /// <summary>
        /// Same rule as OrderActivityText, applied to Bytes.
        /// </summary>
        public string BytesText 
        { 
            get
            {
                if (String.IsNullOrEmpty(_BytesText))
                {
                    if (Bytes.HasValue) return Bytes.ToString();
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
        /// Each Fk* id has a *Text display value. Bind(secWFActivity) sets both from the linked
        /// object, while GetBusinessObject reads only the id and prefers it over the plain Guid
        /// property it mirrors.
        /// </summary>
        public Guid? FksecDecisionNo_WFState { get; set; }

        public string FksecDecisionNo_WFStateText { get; set; }

        public Guid? FksecDecisionYes_WFState { get; set; }

        public string FksecDecisionYes_WFStateText { get; set; }

        public Guid? FksecFromState_WFState { get; set; }

        public string FksecFromState_WFStateText { get; set; }

        public Guid? FksecWFProcess { get; set; }

        public string FksecWFProcessText { get; set; }

        public Guid? FksecReusable_ActivityType { get; set; }

        public string FksecReusable_ActivityTypeText { get; set; }

        /// <summary>
        /// GetBusinessObject trims this text and removes its tabs, while Bind(secWFActivity) copies
        /// it unchanged.
        /// </summary>
        public string Users { get; set; }

        #endregion
        #region method

        /// <summary>
        /// Copies scalar values and Users. The Fk* ids, their texts and the override texts are not
        /// copied.
        /// </summary>
        public void Bind(secWFActivityModel model)
        {
            this.GuidWFActivity = model.GuidWFActivity;
            this.Title = model.Title;
            this.CreatedDate = model.CreatedDate;
            this.CreatedBy = model.CreatedBy;
            this.UpdatedBy = model.UpdatedBy;
            this.UpdatedDate = model.UpdatedDate;
            this.IsDeleted = model.IsDeleted;
            this.GuidProcess = model.GuidProcess;
            this.DecisionYes = model.DecisionYes;
            this.DecisionNo = model.DecisionNo;
            this.GuidFromState = model.GuidFromState;
            this.GuidReusable_ActivityType = model.GuidReusable_ActivityType;
            this.OrderActivity = model.OrderActivity;
            this.Bytes = model.Bytes;
            this.Users = model.Users;

        }

        /// <summary>
        /// Copies each nullable value only when it is set, so unset values keep whatever default a
        /// new secWFActivity has.
        /// </summary>
        public secWFActivity GetBusinessObject()
        {
            secWFActivity item = new secWFActivity();

            if (this.GuidWFActivity.HasValue) 
                item.GuidWFActivity = this.GuidWFActivity.Value;

            // Trim runs first and then every remaining tab is removed, so "  Review\tStep "
            // becomes "ReviewStep".
            if (this.Title != null) 
                item.Title = this.Title.Trim().Replace("\t", String.Empty);

            if (this.CreatedDate.HasValue)
            {
                if (this.CreatedDate.HasValue)
                    item.CreatedDate = this.CreatedDate.Value;
            }

            if (this.CreatedBy.HasValue) 
                item.CreatedBy = this.CreatedBy.Value;

            if (this.UpdatedBy.HasValue) 
                item.UpdatedBy = this.UpdatedBy.Value;

            if (this.UpdatedDate.HasValue)
            {
                if (this.UpdatedDate.HasValue)
                    item.UpdatedDate = this.UpdatedDate.Value;
            }

            if (this.IsDeleted.HasValue) 
                item.IsDeleted = this.IsDeleted.Value;

            if (this.GuidProcess.HasValue) 
                item.GuidProcess = this.GuidProcess.Value;

            if (this.DecisionYes.HasValue) 
                item.DecisionYes = this.DecisionYes.Value;

            if (this.DecisionNo.HasValue) 
                item.DecisionNo = this.DecisionNo.Value;

            if (this.GuidFromState.HasValue) 
                item.GuidFromState = this.GuidFromState.Value;

            if (this.GuidReusable_ActivityType.HasValue) 
                item.GuidReusable_ActivityType = this.GuidReusable_ActivityType.Value;

            if (this.OrderActivity.HasValue) 
                item.OrderActivity = this.OrderActivity.Value;

            if (this.Bytes.HasValue) 
                item.Bytes = this.Bytes.Value;

            // If FksecDecisionNo_WFState is null and DecisionNo is N, N is copied into
            // FksecDecisionNo_WFState on this model and a secWFState stub holding only GuidWFState
            // N is linked. If both are set the Fk id wins; if neither is set, no state is linked.
            // The four blocks below follow the same rule.
            if (this.FksecDecisionNo_WFState.HasValue || this.DecisionNo.HasValue)
            {
                if (this.DecisionNo.HasValue  && !this.FksecDecisionNo_WFState.HasValue)
                    this.FksecDecisionNo_WFState = this.DecisionNo;

                item.secDecisionNo_WFState = new secWFState() 
                {
                    GuidWFState = this.FksecDecisionNo_WFState.Value
                };
            }

            if (this.FksecDecisionYes_WFState.HasValue || this.DecisionYes.HasValue)
            {
                if (this.DecisionYes.HasValue  && !this.FksecDecisionYes_WFState.HasValue)
                    this.FksecDecisionYes_WFState = this.DecisionYes;

                item.secDecisionYes_WFState = new secWFState() 
                {
                    GuidWFState = this.FksecDecisionYes_WFState.Value
                };
            }

            if (this.FksecFromState_WFState.HasValue || this.GuidFromState.HasValue)
            {
                if (this.GuidFromState.HasValue  && !this.FksecFromState_WFState.HasValue)
                    this.FksecFromState_WFState = this.GuidFromState;

                item.secFromState_WFState = new secWFState() 
                {
                    GuidWFState = this.FksecFromState_WFState.Value
                };
            }

            // The process link is a secWFProcess keyed by GuidProcess instead of a state.
            if (this.FksecWFProcess.HasValue || this.GuidProcess.HasValue)
            {
                if (this.GuidProcess.HasValue  && !this.FksecWFProcess.HasValue)
                    this.FksecWFProcess = this.GuidProcess;

                item.secWFProcess = new secWFProcess() 
                {
                    GuidProcess = this.FksecWFProcess.Value
                };
            }

            // The activity type link is a secReusableCatalogValue keyed by
            // GuidReusableCatalogValue.
            if (this.FksecReusable_ActivityType.HasValue || this.GuidReusable_ActivityType.HasValue)
            {
                if (this.GuidReusable_ActivityType.HasValue  && !this.FksecReusable_ActivityType.HasValue)
                    this.FksecReusable_ActivityType = this.GuidReusable_ActivityType;

                item.secReusable_ActivityType = new secReusableCatalogValue() 
                {
                    GuidReusableCatalogValue = this.FksecReusable_ActivityType.Value
                };
            }

            if (this.Users != null) 
                item.Users = this.Users.Trim().Replace("\t", String.Empty);

            return item;
        }

        /// <summary>
        /// Nullable values are copied only when set, so values already on the model survive nulls
        /// in the source.
        /// </summary>
        public void Bind(secWFActivity businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.GuidWFActivity = businessObject.GuidWFActivity;
            // Normalised as in GetBusinessObject, and a null Title becomes "", so Title is never
            // null after this Bind.
            this.Title = businessObject.Title != null ? businessObject.Title.Trim().Replace("\t", String.Empty) : "";

            if (businessObject.CreatedDate.HasValue)
                this.CreatedDate = businessObject.CreatedDate.Value;

            if (businessObject.CreatedBy.HasValue)
                this.CreatedBy = businessObject.CreatedBy.Value;

            if (businessObject.UpdatedBy.HasValue)
                this.UpdatedBy = businessObject.UpdatedBy.Value;

            if (businessObject.UpdatedDate.HasValue)
                this.UpdatedDate = businessObject.UpdatedDate.Value;

            if (businessObject.IsDeleted.HasValue)
                this.IsDeleted = businessObject.IsDeleted.Value;

            if (businessObject.GuidProcess.HasValue)
                this.GuidProcess = businessObject.GuidProcess.Value;

            if (businessObject.DecisionYes.HasValue)
                this.DecisionYes = businessObject.DecisionYes.Value;

            if (businessObject.DecisionNo.HasValue)
                this.DecisionNo = businessObject.DecisionNo.Value;

            if (businessObject.GuidFromState.HasValue)
                this.GuidFromState = businessObject.GuidFromState.Value;

            if (businessObject.GuidReusable_ActivityType.HasValue)
                this.GuidReusable_ActivityType = businessObject.GuidReusable_ActivityType.Value;

            if (businessObject.OrderActivity.HasValue)
                this.OrderActivity = businessObject.OrderActivity.Value;

            if (businessObject.Bytes.HasValue)
                this.Bytes = businessObject.Bytes.Value;

            if (businessObject.Users != null) 
                this.Users = businessObject.Users;

            // Each linked object supplies both its id and its Title as display text, with "" when
            // the Title is null. An absent link leaves the model's Fk pair unchanged.
            if (businessObject.secDecisionNo_WFState != null)
            {
                this.FksecDecisionNo_WFStateText = businessObject.secDecisionNo_WFState.Title != null ? businessObject.secDecisionNo_WFState.Title.ToString() : "";
                this.FksecDecisionNo_WFState = businessObject.secDecisionNo_WFState.GuidWFState;
            }

            if (businessObject.secDecisionYes_WFState != null)
            {
                this.FksecDecisionYes_WFStateText = businessObject.secDecisionYes_WFState.Title != null ? businessObject.secDecisionYes_WFState.Title.ToString() : "";
                this.FksecDecisionYes_WFState = businessObject.secDecisionYes_WFState.GuidWFState;
            }

            if (businessObject.secFromState_WFState != null)
            {
                this.FksecFromState_WFStateText = businessObject.secFromState_WFState.Title != null ? businessObject.secFromState_WFState.Title.ToString() : "";
                this.FksecFromState_WFState = businessObject.secFromState_WFState.GuidWFState;
            }

            if (businessObject.secWFProcess != null)
            {
                this.FksecWFProcessText = businessObject.secWFProcess.Title != null ? businessObject.secWFProcess.Title.ToString() : "";
                this.FksecWFProcess = businessObject.secWFProcess.GuidProcess;
            }

            if (businessObject.secReusable_ActivityType != null)
            {
                this.FksecReusable_ActivityTypeText = businessObject.secReusable_ActivityType.Title != null ? businessObject.secReusable_ActivityType.Title.ToString() : "";
                this.FksecReusable_ActivityType = businessObject.secReusable_ActivityType.GuidReusableCatalogValue;
            }
        }
        #endregion
    }
}
