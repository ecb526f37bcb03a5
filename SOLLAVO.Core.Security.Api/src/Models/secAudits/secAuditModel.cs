/*
 * Maps audit records in both directions between the API-facing secAuditModel and the secAudit
 * business object. Bind(secAudit) is called by the one-argument constructor. It copies values from
 * a loaded record and keeps that record in the base class. GetBusinessObject goes the other way:
 * it builds a fresh secAudit from the model, cleans its text and attaches business-object and
 * company references that carry only their keys. Dates, Format and Bytes each have a text
 * companion for form binding, and the Format and Bytes texts can hold override text that is kept
 * apart from their numeric values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using SOLLAVO.Core;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
namespace SOLLAVO.Core.Security.Api.Models.secAudits
{
    public class secAuditModel : ModelBase
    {

        /// <summary>
        /// Fills the model from a loaded record through Bind(secAudit), which also stores that
        /// record as the base class business object.
        /// </summary>
        public secAuditModel(secAudit resultObj)
        {
            this.Bind(resultObj);
        }

        public secAuditModel()
        {
        }

        /// <summary>
        /// Id is the text form of AuditId. The setter leaves it null for null or empty text and
        /// throws if the value is not a valid Guid.
        /// </summary>
        public override string Id
        {
            // A null AuditId yields an empty string here, because Nullable<Guid>.ToString returns
            // empty text when there is no value.
            get
            {
                return this.AuditId.ToString();
            }
            set
            {
                this.AuditId = string.IsNullOrEmpty(value) ? null : new Guid(value);
            }
        }

        /// <summary>
        /// Display text is actionkey, or an empty string when actionkey is null.
        /// </summary>
        public override string ToString()
        {
        
            if (this.actionkey != null)
                return this.actionkey.ToString();
            else
                return "";
        }



        public string actionkey{ get; set; }



        public DateTime? RevisionStamp{ get; set; }
         /// <summary>
         /// The getter renders only the date part in the current culture's short date pattern, so
         /// the time of day is lost in the text. The setter ignores null or empty text and leaves
         /// RevisionStamp as it was. Other text goes through Convert.ToDateTime, which parses with
         /// the current culture and throws FormatException for text it cannot read.
         /// </summary>
         public string RevisionStampText{ get{ if(this.RevisionStamp.HasValue)
                    return this.RevisionStamp.Value.ToShortDateString();
                else return string.Empty
                    ;}set{ if(!string.IsNullOrEmpty(value))  this.RevisionStamp = Convert.ToDateTime(value)
                    ;}}



        public string ExtraInfo{ get; set; }



        public string ExtraSystemInfo{ get; set; }



        public string TableName{ get; set; }



        public string Actions{ get; set; }



        public string ChangedColumns{ get; set; }



        public string OldData{ get; set; }



        public string NewData{ get; set; }

        [SystemProperty]
        public Guid? AuditId{ get; set; }



        public string BusinessObjectKey{ get; set; }



        public Guid? GuidBusinessObject{ get; set; }



        public Guid? GuidUser{ get; set; }



        public Guid? GuidCompany{ get; set; }
        /// <summary>
        /// Override text for FormatText; while it is null or empty, FormatText falls back to
        /// Format.
        /// </summary>
        public string _FormatText = null;

        public int? Format{ get; set; }
         /// <summary>
         /// Reading gives the override when it is set, else Format as text, else an empty string.
         /// Example: Format = 3 with no override reads "3". After FormatText = "abc" it reads "abc"
         /// while Format stays 3, because the setter writes only the override and never parses into
         /// Format.
         /// </summary>
         public string FormatText{ get { if (string.IsNullOrEmpty(this._FormatText))  {
                        if (this.Format != null)
                            return this.Format.ToString();
                        else
                            return string.Empty;}
                        else { return this._FormatText; }
                    } set {this._FormatText = value;
                    } }
        public string _BytesText = null;

        public int? Bytes{ get; set; }
         /// <summary>
         /// Same pattern as FormatText: override first, then Bytes as text, then empty; setting it
         /// never changes Bytes.
         /// </summary>
         public string BytesText{ get { if (string.IsNullOrEmpty(this._BytesText))  {
                        if (this.Bytes != null)
                            return this.Bytes.ToString();
                        else
                            return string.Empty;}
                        else { return this._BytesText; }
                    } set {this._BytesText = value;
                    } }



        public DateTime? CreatedDate{ get; set; }
         /// <summary>
         /// Same date-only text as RevisionStampText; the setter keeps CreatedDate when it is given
         /// null or empty text.
         /// </summary>
         public string CreatedDateText{ get{ if(this.CreatedDate.HasValue)
                    return this.CreatedDate.Value.ToShortDateString();
                else return string.Empty
                    ;}set{ if(!string.IsNullOrEmpty(value))  this.CreatedDate = Convert.ToDateTime(value)
                    ;}}



        public DateTime? UpdatedDate{ get; set; }
         /// <summary>
         /// Unlike the other date texts, the getter uses the sortable "s" pattern
         /// (yyyy-MM-ddTHH:mm:ss), which keeps the time and does not depend on culture. The setter
         /// still parses with the current culture.
         /// </summary>
         public string UpdatedDateText{ get{ if(this.UpdatedDate.HasValue)
                    return this.UpdatedDate.Value.ToString("s");
                else return string.Empty
                    ;}set{ if(!string.IsNullOrEmpty(value))  this.UpdatedDate = Convert.ToDateTime(value)
                    ;}}
        
        /// <summary>
        /// Key of the related business object. GetBusinessObject prefers it over GuidBusinessObject
        /// when building the reference, and Bind(secAudit) fills it from a loaded reference.
        /// </summary>
        public Guid? FksecBusinessObject{ get; set; }

        /// <summary>
        /// Name of the related business object as filled by Bind(secAudit), or empty when that Name
        /// is null.
        /// </summary>
        public string FksecBusinessObjectText{ get; set; }
        
        /// <summary>
        /// Company key, used the same way as FksecBusinessObject, with GuidCompany as the fallback.
        /// </summary>
        public Guid? FksecCompany{ get; set; }

        public string FksecCompanyText{ get; set; }


        public string UserDef{ get; set; }



        public string BusinessObjectName{ get; set; }

        
                
        /// <summary>
        /// Copies the typed value properties from another model. The Fk keys and their texts, the
        /// text override fields and the base class business object are not copied, so they keep
        /// this instance's current values.
        /// </summary>
        public void Bind(secAuditModel model)
        {
            this.actionkey = model.actionkey;
            this.RevisionStamp = model.RevisionStamp;
            this.ExtraInfo = model.ExtraInfo;
            this.ExtraSystemInfo = model.ExtraSystemInfo;
            this.TableName = model.TableName;
            this.Actions = model.Actions;
            this.ChangedColumns = model.ChangedColumns;
            this.OldData = model.OldData;
            this.NewData = model.NewData;
            this.AuditId = model.AuditId;
            this.BusinessObjectKey = model.BusinessObjectKey;
            this.GuidBusinessObject = model.GuidBusinessObject;
            this.GuidUser = model.GuidUser;
            this.GuidCompany = model.GuidCompany;
            this.Format = model.Format;
            this.Bytes = model.Bytes;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
            this.UserDef = model.UserDef;
            this.BusinessObjectName = model.BusinessObjectName;
        }

        
        /// <summary>
        /// Builds a new secAudit from the typed properties; the text companions are not read. Only
        /// non-null values are written, so missing ones keep the new object's defaults. Text is
        /// trimmed and all tab characters are removed: space, "a", tab, "b", space becomes "ab".
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secAudit GetBusinessObject()
        {
            var BO = new SOLLAVO.Core.Security.BusinessObjects.secAudit();
            
        
            if (this.actionkey != null)
                BO.actionkey = this.actionkey.Trim().Replace("\t",string.Empty);

            if (this.RevisionStamp != null)
                 if(this.RevisionStamp != null)
                                BO.RevisionStamp = ((DateTime)this.RevisionStamp);

            if (this.ExtraInfo != null)
                BO.ExtraInfo = this.ExtraInfo.Trim().Replace("\t",string.Empty);

            if (this.ExtraSystemInfo != null)
                BO.ExtraSystemInfo = this.ExtraSystemInfo.Trim().Replace("\t",string.Empty);

            if (this.TableName != null)
                BO.TableName = this.TableName.Trim().Replace("\t",string.Empty);

            if (this.Actions != null)
                BO.Actions = this.Actions.Trim().Replace("\t",string.Empty);

            if (this.ChangedColumns != null)
                BO.ChangedColumns = this.ChangedColumns.Trim().Replace("\t",string.Empty);

            if (this.OldData != null)
                BO.OldData = this.OldData.Trim().Replace("\t",string.Empty);

            if (this.NewData != null)
                BO.NewData = this.NewData.Trim().Replace("\t",string.Empty);

            if (this.AuditId != null)
                BO.AuditId = this.AuditId.Value;

            if (this.BusinessObjectKey != null)
                BO.BusinessObjectKey = this.BusinessObjectKey.Trim().Replace("\t",string.Empty);

            if (this.GuidBusinessObject != null)
                BO.GuidBusinessObject = this.GuidBusinessObject.Value;

            if (this.GuidUser != null)
                BO.GuidUser = this.GuidUser.Value;

            if (this.GuidCompany != null)
                BO.GuidCompany = this.GuidCompany.Value;

            if (this.Format != null)
                BO.Format = this.Format.Value;

            if (this.Bytes != null)
                BO.Bytes = this.Bytes.Value;

            if (this.CreatedDate != null)
                 if(this.CreatedDate != null)
                                BO.CreatedDate = ((DateTime)this.CreatedDate);

            if (this.UpdatedDate != null)
                 if(this.UpdatedDate != null)
                                BO.UpdatedDate = ((DateTime)this.UpdatedDate);
            
            // Attaches a secBusinessObject holding only its key when either key is known. If
            // FksecBusinessObject is null it is first filled from GuidBusinessObject, which
            // changes this model as well. Example: GuidBusinessObject = G with no Fk gives Fk = G
            // and a reference keyed G. With Fk = F and GuidBusinessObject = G, the reference uses
            // F while BO.GuidBusinessObject stays G.
            if (this.FksecBusinessObject != null || this.GuidBusinessObject != null)
            {
                if (this.GuidBusinessObject != null && this.FksecBusinessObject == null)
                    this.FksecBusinessObject = this.GuidBusinessObject;
                BO.secBusinessObject = new secBusinessObject
                {
                    GuidBusinessObject = (System.Guid) this.FksecBusinessObject
                };
            }


            
            // Same rule for the company: FksecCompany wins, GuidCompany fills it when it is
            // absent, and this model's FksecCompany is updated as a side effect.
            if (this.FksecCompany != null || this.GuidCompany != null)
            {
                if (this.GuidCompany != null && this.FksecCompany == null)
                    this.FksecCompany = this.GuidCompany;
                BO.secCompany = new secCompany
                {
                    GuidCompany = (System.Guid) this.FksecCompany
                };
            }


            if (this.UserDef != null)
                BO.UserDef = this.UserDef.Trim().Replace("\t",string.Empty);

            if (this.BusinessObjectName != null)
                BO.BusinessObjectName = this.BusinessObjectName.Trim().Replace("\t",string.Empty);

            return BO;
        }
        
        /// <summary>
        /// Loads the model from a business object and keeps that object as BusinessObjectObject in
        /// the base class. Each value is copied only when it is non-null, so a null in the source
        /// leaves this model's current value in place when an already filled model is bound again.
        /// </summary>
        public void Bind(secAudit businessObject)
        {
            base.BusinessObjectObject = businessObject;
            
           
            if (businessObject.actionkey != null)
                this.actionkey = businessObject.actionkey;

            if (businessObject.RevisionStamp != null)
                this.RevisionStamp = businessObject.RevisionStamp.Value;

            if (businessObject.ExtraInfo != null)
                this.ExtraInfo = businessObject.ExtraInfo;

            if (businessObject.ExtraSystemInfo != null)
                this.ExtraSystemInfo = businessObject.ExtraSystemInfo;

            if (businessObject.TableName != null)
                this.TableName = businessObject.TableName;

            if (businessObject.Actions != null)
                this.Actions = businessObject.Actions;

            if (businessObject.ChangedColumns != null)
                this.ChangedColumns = businessObject.ChangedColumns;

            if (businessObject.OldData != null)
                this.OldData = businessObject.OldData;

            if (businessObject.NewData != null)
                this.NewData = businessObject.NewData;

            // The key is copied without a null check, so it always mirrors the source.
            this.AuditId = businessObject.AuditId;

            if (businessObject.BusinessObjectKey != null)
                this.BusinessObjectKey = businessObject.BusinessObjectKey;

            if (businessObject.GuidBusinessObject != null)
                this.GuidBusinessObject = businessObject.GuidBusinessObject.Value;

            if (businessObject.GuidUser != null)
                this.GuidUser = businessObject.GuidUser.Value;

            if (businessObject.GuidCompany != null)
                this.GuidCompany = businessObject.GuidCompany.Value;

            if (businessObject.Format != null)
                this.Format = businessObject.Format.Value;

            if (businessObject.Bytes != null)
                this.Bytes = businessObject.Bytes.Value;

            if (businessObject.CreatedDate != null)
                this.CreatedDate = businessObject.CreatedDate.Value;

            if (businessObject.UpdatedDate != null)
                this.UpdatedDate = businessObject.UpdatedDate.Value;
            
            // When the reference is loaded, its Name becomes the display text (empty when Name is
            // null) and its key becomes FksecBusinessObject. When the reference is not loaded,
            // both keep their current values.
            if (businessObject.secBusinessObject != null)
            {
                this.FksecBusinessObjectText = businessObject.secBusinessObject.Name != null ? businessObject.secBusinessObject.Name.ToString() : "";
                this.FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject;
            }
                

            // Same handling for the company reference, giving FksecCompanyText and FksecCompany.
            if (businessObject.secCompany != null)
            {
                this.FksecCompanyText = businessObject.secCompany.Name != null ? businessObject.secCompany.Name.ToString() : "";
                this.FksecCompany = businessObject.secCompany.GuidCompany;
            }
                

            if (businessObject.UserDef != null)
                this.UserDef = businessObject.UserDef;

            if (businessObject.BusinessObjectName != null)
                this.BusinessObjectName = businessObject.BusinessObjectName;

        }
        
    }

}
