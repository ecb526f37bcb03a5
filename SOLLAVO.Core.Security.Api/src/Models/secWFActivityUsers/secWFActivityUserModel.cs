/*
 * Carries one workflow activity user record between the API and its business object. It holds
 * nullable typed fields, text twins that can be overridden, and Fk key and display text pairs for
 * the linked user, workflow activity and business object property. A model is filled from a
 * business object through the constructor or Bind(businessObject), or from another model through
 * Bind(model). GetBusinessObject goes the other way, copying set fields into a new business object
 * and adding key-only references for linked records. The business object's Title is also the text
 * the log model shows for a linked activity user.
 */
using System;
using Microsoft.AspNetCore.Http;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secWFActivityUsers
{
    public class secWFActivityUserModel : ModelBase
    {
        /// <summary>
        /// Fills the model by delegating to Bind(businessObject), so BusinessObjectObject also
        /// points at the source.
        /// </summary>
        public secWFActivityUserModel(SOLLAVO.Core.Security.BusinessObjects.secWFActivityUser resultObj)
        {
            this.Bind(resultObj);
        }
        /// <summary>
        /// Leaves every field null, ready to be filled field by field or through Bind.
        /// </summary>
        public secWFActivityUserModel()
        {
        }
        /// <summary>
        /// Reading the key when it is null gives an empty string. Null or empty text clears
        /// GuidWFActivityUser; Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id
        {
            get { return this.GuidWFActivityUser.ToString(); }
            set { this.GuidWFActivityUser = string.IsNullOrEmpty(value) ? null : new Guid?(System.Guid.Parse(value)); }
        }
        
        /// <summary>
        /// Displays Title, or an empty string when Title is null.
        /// </summary>
        public override string ToString()
        {
            if (this.Title != null) return Title.ToString();
            else return "";
        }

[SystemProperty]
        public Guid? GuidWFActivityUser { get; set; }

        public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// Gives a short date in the current culture, so the time of day is lost on a round trip.
        /// Unparsable text makes Convert.ToDateTime throw FormatException.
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
        /// Gives sortable "s" text to the second and parses it back the same way as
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
        /// Returns a non-empty _IsDeletedText override first, then IsDeleted as True or False, then
        /// an empty string when IsDeleted is null. The setter never touches IsDeleted.
        /// </summary>
        public String IsDeletedText { get { if (String.IsNullOrEmpty(this._IsDeletedText)) { if (this.IsDeleted.HasValue) return this.IsDeleted.ToString(); else return String.Empty; } else { return this._IsDeletedText; } } set { this._IsDeletedText = value; } }
        public String _IsDeletedText = null;
        public Guid? GuidUser { get; set; }
        public Guid? GuidWFActivity { get; set; }
        public int? OrderDecision { get; set; }
        /// <summary>
        /// For example, OrderDecision 3 with no override reads as "3", and null reads as "".
        /// Setting this text stores only the override and never parses it into OrderDecision.
        /// </summary>
        public String OrderDecisionText { get { if (String.IsNullOrEmpty(this._OrderDecisionText)) { if (this.OrderDecision.HasValue) return this.OrderDecision.ToString(); else return String.Empty; } else { return this._OrderDecisionText; } } set { this._OrderDecisionText = value; } }
        public String _OrderDecisionText = null;
        public bool? GetUsersFromBizObj { get; set; }
        /// <summary>
        /// Works like IsDeletedText: the override, else True or False, else empty when
        /// GetUsersFromBizObj is null.
        /// </summary>
        public String GetUsersFromBizObjText { get { if (String.IsNullOrEmpty(this._GetUsersFromBizObjText)) { if (this.GetUsersFromBizObj.HasValue) return this.GetUsersFromBizObj.ToString(); else return String.Empty; } else { return this._GetUsersFromBizObjText; } } set { this._GetUsersFromBizObjText = value; } }
        public String _GetUsersFromBizObjText = null;
        /// <summary>
        /// Column behind FksecBizObjProperty; because the names differ, GetBusinessObject pairs
        /// them explicitly.
        /// </summary>
        public Guid? GuidBizObjPropertyUsers { get; set; }
        public String Title { get; set; }
        public int? Bytes { get; set; }
        /// <summary>
        /// Works like OrderDecisionText, so a set override hides the numeric Bytes value without
        /// changing it.
        /// </summary>
        public String BytesText { get { if (String.IsNullOrEmpty(this._BytesText)) { if (this.Bytes.HasValue) return this.Bytes.ToString(); else return String.Empty; } else { return this._BytesText; } } set { this._BytesText = value; } }
        public String _BytesText = null;
        /// <summary>
        /// The Fk pairs are filled from linked records by Bind(businessObject) and are not copied
        /// by Bind(model).
        /// </summary>
        public Guid? FksecUser { get; set; }
        public String FksecUserText { get; set; }
        public Guid? FksecWFActivity { get; set; }
        public String FksecWFActivityText { get; set; }
        public Guid? FksecBizObjProperty { get; set; }
        public String FksecBizObjPropertyText { get; set; }


        /// <summary>
        /// Copies all fourteen typed column fields from another model, nulls included. It leaves
        /// the Text overrides, the Fk pairs and BusinessObjectObject unchanged.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.Api.Models.secWFActivityUsers.secWFActivityUserModel model)
        {


            this.GuidWFActivityUser = model.GuidWFActivityUser;
            this.CreatedDate = model.CreatedDate;
            this.CreatedBy = model.CreatedBy;
            this.UpdatedBy = model.UpdatedBy;
            this.UpdatedDate = model.UpdatedDate;
            this.GuidCompany = model.GuidCompany;
            this.IsDeleted = model.IsDeleted;
            this.GuidUser = model.GuidUser;
            this.GuidWFActivity = model.GuidWFActivity;
            this.OrderDecision = model.OrderDecision;
            this.GetUsersFromBizObj = model.GetUsersFromBizObj;
            this.GuidBizObjPropertyUsers = model.GuidBizObjPropertyUsers;
            this.Title = model.Title;
            this.Bytes = model.Bytes;

        }
        /// <summary>
        /// Builds a new business object and copies only the fields that are set, so null fields
        /// keep that type's defaults.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secWFActivityUser GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secWFActivityUser result = new SOLLAVO.Core.Security.BusinessObjects.secWFActivityUser();


            // A null key is not copied, so the new business object keeps its default key.
            if (this.GuidWFActivityUser.HasValue) result.GuidWFActivityUser = this.GuidWFActivityUser.Value;	// Column 'GuidWFActivityUser' Guid - 1
            if (this.CreatedDate.HasValue) if (this.CreatedDate.HasValue) result.CreatedDate = new DateTime?(this.CreatedDate.Value); // Column 'CreatedDate' DateTime - 2
            if (this.CreatedBy.HasValue) result.CreatedBy = new Guid?(this.CreatedBy.Value);	// Column 'CreatedBy' Guid - 3
            if (this.UpdatedBy.HasValue) result.UpdatedBy = new Guid?(this.UpdatedBy.Value);	// Column 'UpdatedBy' Guid - 4
            if (this.UpdatedDate.HasValue) if (this.UpdatedDate.HasValue) result.UpdatedDate = new DateTime?(this.UpdatedDate.Value); // Column 'UpdatedDate' DateTime - 5
            if (this.GuidCompany.HasValue) result.GuidCompany = new Guid?(this.GuidCompany.Value);	// Column 'GuidCompany' Guid - 6
            if (this.IsDeleted.HasValue) result.IsDeleted = new bool?(this.IsDeleted.Value); // Column 'IsDeleted' Boolean - 7
            if (this.GuidUser.HasValue) result.GuidUser = new Guid?(this.GuidUser.Value);	// Column 'GuidUser' Guid - 8
            if (this.GuidWFActivity.HasValue) result.GuidWFActivity = new Guid?(this.GuidWFActivity.Value);	// Column 'GuidWFActivity' Guid - 9
            if (this.OrderDecision.HasValue) result.OrderDecision = new int?(this.OrderDecision.Value); // Column 'OrderDecision' Int32 - 10
            if (this.GetUsersFromBizObj.HasValue) result.GetUsersFromBizObj = new bool?(this.GetUsersFromBizObj.Value); // Column 'GetUsersFromBizObj' Boolean - 11
            if (this.GuidBizObjPropertyUsers.HasValue) result.GuidBizObjPropertyUsers = new Guid?(this.GuidBizObjPropertyUsers.Value);	// Column 'GuidBizObjPropertyUsers' Guid - 12
            // Trims the ends and removes all tabs, so " a\tb " becomes "ab".
            if (this.Title != null) result.Title = this.Title.Trim().Replace("\t", String.Empty); // Column 'Title' String - 13
            if (this.Bytes.HasValue) result.Bytes = new int?(this.Bytes.Value); // Column 'Bytes' Int32 - 14
            // The Fk key wins over the matching column. When only the column is set, its value is
            // written into this model's Fk field and then used for a key-only reference on the
            // result.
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
            // The property reference falls back to GuidBizObjPropertyUsers, and the key lands in
            // GuidBizObjProperty on the reference.
            if (this.FksecBizObjProperty.HasValue || this.GuidBizObjPropertyUsers.HasValue)
            {
                if (!this.FksecBizObjProperty.HasValue && this.GuidBizObjPropertyUsers.HasValue) this.FksecBizObjProperty = this.GuidBizObjPropertyUsers;
                result.secBizObjProperty = new BusinessObjects.secBizObjProperty() { GuidBizObjProperty = this.FksecBizObjProperty.Value };
            }

            return result;
        }


        /// <summary>
        /// Copies from a business object but keeps this model's value wherever the source value is
        /// null, unlike Bind(model). The source is stored in the inherited BusinessObjectObject
        /// first.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secWFActivityUser businessObject)
        {
            this.BusinessObjectObject = businessObject;


                // Assigned unconditionally because the business object holds the key as a
                // non-nullable Guid.
                this.GuidWFActivityUser = new System.Nullable<System.Guid>(businessObject.GuidWFActivityUser);
                if (businessObject.CreatedDate.HasValue) this.CreatedDate = new System.Nullable<System.DateTime>(businessObject.CreatedDate.Value);
                if (businessObject.CreatedBy.HasValue) this.CreatedBy = new System.Nullable<System.Guid>(businessObject.CreatedBy.Value);
                if (businessObject.UpdatedBy.HasValue) this.UpdatedBy = new System.Nullable<System.Guid>(businessObject.UpdatedBy.Value);
                if (businessObject.UpdatedDate.HasValue) this.UpdatedDate = new System.Nullable<System.DateTime>(businessObject.UpdatedDate.Value);
                if (businessObject.GuidCompany.HasValue) this.GuidCompany = new System.Nullable<System.Guid>(businessObject.GuidCompany.Value);
                if (businessObject.IsDeleted.HasValue) this.IsDeleted = new System.Nullable<System.Boolean>(businessObject.IsDeleted.Value);
                if (businessObject.GuidUser.HasValue) this.GuidUser = new System.Nullable<System.Guid>(businessObject.GuidUser.Value);
                if (businessObject.GuidWFActivity.HasValue) this.GuidWFActivity = new System.Nullable<System.Guid>(businessObject.GuidWFActivity.Value);
                if (businessObject.OrderDecision.HasValue) this.OrderDecision = new System.Nullable<System.Int32>(businessObject.OrderDecision.Value);
                if (businessObject.GetUsersFromBizObj.HasValue) this.GetUsersFromBizObj = new System.Nullable<System.Boolean>(businessObject.GetUsersFromBizObj.Value);
                if (businessObject.GuidBizObjPropertyUsers.HasValue) this.GuidBizObjPropertyUsers = new System.Nullable<System.Guid>(businessObject.GuidBizObjPropertyUsers.Value);
                // A null Title leaves the model's Title, and so its ToString text, as it was.
                if (businessObject.Title != null) this.Title = businessObject.Title;
                if (businessObject.Bytes.HasValue) this.Bytes = new System.Nullable<System.Int32>(businessObject.Bytes.Value);

            // For each loaded linked record, the Fk key takes its primary key and the Text takes
            // its display name, or "" when that name is null. A null linked record leaves both
            // unchanged.
            if (businessObject.secUser != null)
            {
                this.FksecUserText = businessObject.secUser.UserName != null ? businessObject.secUser.UserName.ToString() : "";
                this.FksecUser = new Guid?(businessObject.secUser.GuidUser);
            }
            if (businessObject.secWFActivity != null)
            {
                this.FksecWFActivityText = businessObject.secWFActivity.Title != null ? businessObject.secWFActivity.Title.ToString() : "";
                this.FksecWFActivity = new Guid?(businessObject.secWFActivity.GuidWFActivity);
            }
            if (businessObject.secBizObjProperty != null)
            {
                // The property's Name, not a Title, supplies its display text.
                this.FksecBizObjPropertyText = businessObject.secBizObjProperty.Name != null ? businessObject.secBizObjProperty.Name.ToString() : "";
                this.FksecBizObjProperty = new Guid?(businessObject.secBizObjProperty.GuidBizObjProperty);
            }

        }



    }



}
