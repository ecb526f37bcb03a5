/*
 * Maps an issue vote between its business object and a flat model with text companions for dates
 * and values. Data comes in through the constructor or Bind with a business object, which also
 * keeps that object in BusinessObjectObject. It goes back out through GetBusinessObject, which
 * builds a new business object from only the values that are set. FksecIssue links the vote to its
 * issue: Bind fills it from secIssue, and GetBusinessObject uses it to attach an issue reference.
 */
using SOLLAVO.Core.Api.Models;
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secIssueVotes
{
    public class secIssueVoteModel : ModelBase
    {
        /// <summary>
        /// Fills the model through the business-object overload of Bind.
        /// </summary>
        public secIssueVoteModel(SOLLAVO.Core.Security.BusinessObjects.secIssueVote resultObj)
        {
            this.Bind(resultObj);
        }
        public secIssueVoteModel()
        {

        }

        /// <summary>
        /// Null or empty text clears GuidIssueVote; Guid.Parse throws on malformed text. Reading it
        /// when GuidIssueVote is null gives an empty string.
        /// </summary>
        public override string Id { get { return GuidIssueVote.ToString(); } set { GuidIssueVote = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } }
        /// <summary>
        /// Returns Comments, or an empty string when it is null.
        /// </summary>
        public override string ToString() { if (this.Comments != null) return Comments.ToString(); return ""; }
        [SystemProperty]
        public Guid? GuidIssueVote { get; set; }
        public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// The getter uses the culture's short date pattern, so the time is dropped. Null or empty
        /// text leaves CreatedDate as it is, and Convert.ToDateTime throws on text it can't parse.
        /// </summary>
        public string CreatedDateText { get { if (CreatedDate.HasValue) return CreatedDate.Value.ToShortDateString(); return string.Empty; } set { if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); } }
        public Guid? CreatedBy { get; set; }
        public bool? VoteValue { get; set; }
        public string _VoteValueText = null;
        /// <summary>
        /// Stored text wins over VoteValue, and setting it never changes VoteValue. For example,
        /// VoteValue true with no stored text gives "True", but after setting "yes" it gives "yes".
        /// </summary>
        public string VoteValueText
        {
            get
            {
                if (string.IsNullOrEmpty(_VoteValueText))
                { if (VoteValue.HasValue) return VoteValue.ToString(); return string.Empty; }
                else
                { return _VoteValueText; }

            }
            set { _VoteValueText = value; }
        }
        public string Comments { get; set; }
        public Guid? GuidUser { get; set; }
        public Guid? GuidIssue { get; set; }
        public int? Bytes { get; set; }
        public string _BytesText = null;
        /// <summary>
        /// Works like VoteValueText: Bytes 512 with no stored text gives "512", and setting the
        /// text leaves Bytes untouched.
        /// </summary>
        public string BytesText
        {
            get
            {
                if (string.IsNullOrEmpty(_BytesText))
                { if (Bytes.HasValue) return Bytes.ToString(); return string.Empty; }
                else
                { return _BytesText; }

            }
            set { _BytesText = value; }
        }
        public DateTime? UpdatedDate { get; set; }
        /// <summary>
        /// Uses the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss), so the time is kept, unlike
        /// CreatedDateText.
        /// </summary>
        public string UpdatedDateText { get { if (UpdatedDate.HasValue) return UpdatedDate.Value.ToString("s"); return string.Empty; } set { if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value); } }
        public Guid? FksecIssue { get; set; }
        public string FksecIssueText { get; set; }

        /// <summary>
        /// Copies the nine value properties only. The stored text overrides, FksecIssue and
        /// FksecIssueText are not copied.
        /// </summary>
        public void Bind(secIssueVoteModel model)
        {
            this.GuidIssueVote = model.GuidIssueVote;
            this.CreatedDate = model.CreatedDate;
            this.CreatedBy = model.CreatedBy;
            this.VoteValue = model.VoteValue;
            this.Comments = model.Comments;
            this.GuidUser = model.GuidUser;
            this.GuidIssue = model.GuidIssue;
            this.Bytes = model.Bytes;
            this.UpdatedDate = model.UpdatedDate;
        }

        /// <summary>
        /// Null values are left at the new object's defaults. Comments are trimmed first and then
        /// stripped of tabs, so "\tgood\tvote " becomes "goodvote".
        /// </summary>
        public Core.Security.BusinessObjects.secIssueVote GetBusinessObject()
        {
            Core.Security.BusinessObjects.secIssueVote secIssueVote = new Core.Security.BusinessObjects.secIssueVote();
            if (GuidIssueVote.HasValue) secIssueVote.GuidIssueVote = GuidIssueVote.Value;
            if (CreatedDate.HasValue) if (CreatedDate.HasValue) secIssueVote.CreatedDate = CreatedDate;
            if (CreatedBy.HasValue) secIssueVote.CreatedBy = CreatedBy;
            if (VoteValue.HasValue) secIssueVote.VoteValue = VoteValue;
            if (Comments != null) secIssueVote.Comments = Comments.Trim().Replace("\t", string.Empty);
            if (GuidUser.HasValue) secIssueVote.GuidUser = GuidUser;
            if (GuidIssue.HasValue) secIssueVote.GuidIssue = GuidIssue;
            if (Bytes.HasValue) secIssueVote.Bytes = Bytes;
            if (UpdatedDate.HasValue) if (UpdatedDate.HasValue) secIssueVote.UpdatedDate = UpdatedDate;
            // FksecIssue takes precedence when both are set. If only GuidIssue is set, it is
            // written into this model's FksecIssue, so calling this method changes the model.
            if (FksecIssue.HasValue || GuidIssue.HasValue)
            {
                if (GuidIssue.HasValue && !FksecIssue.HasValue) FksecIssue = GuidIssue;
                secIssueVote.secIssue = new Core.Security.BusinessObjects.secIssue() { GuidIssue = FksecIssue.Value };
            }
            return secIssueVote;
        }

        /// <summary>
        /// GuidIssueVote is always overwritten, but the other fields only change when the business
        /// object has a value, so earlier values remain where it holds null.
        /// </summary>
        public void Bind(Core.Security.BusinessObjects.secIssueVote businessObject)
        {
            this.BusinessObjectObject = businessObject;

            GuidIssueVote = businessObject.GuidIssueVote;
            if (businessObject.CreatedDate.HasValue) CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.CreatedBy.HasValue) CreatedBy = businessObject.CreatedBy.Value;
            if (businessObject.VoteValue.HasValue) VoteValue = businessObject.VoteValue.Value;
            if (businessObject.Comments != null) Comments = businessObject.Comments;
            if (businessObject.GuidUser.HasValue) GuidUser = businessObject.GuidUser.Value;
            if (businessObject.GuidIssue.HasValue) GuidIssue = businessObject.GuidIssue.Value;
            if (businessObject.Bytes.HasValue) Bytes = businessObject.Bytes.Value;
            if (businessObject.UpdatedDate.HasValue) UpdatedDate = businessObject.UpdatedDate.Value;
            // A missing title gives an empty FksecIssueText, not null.
            if (businessObject.secIssue != null)
            {
                FksecIssueText = businessObject.secIssue.Title != null ? businessObject.secIssue.Title.ToString() : "";
                FksecIssue = businessObject.secIssue.GuidIssue;
            }
        }
    }
}
