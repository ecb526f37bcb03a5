/*
 * Converts business partner records in both directions between secBizPartnerModel and the
 * secBizPartner business object. Bind(secBizPartner) is used by the one-argument constructor and
 * reads a loaded record together with its optional user reference. GetBusinessObject goes the
 * other way: it writes only non-null values and attaches a user reference that carries only its
 * key. The nullable flags and Bytes have text companions whose setters store override text instead
 * of changing the typed value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using SOLLAVO.Core;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
namespace SOLLAVO.Core.Security.Api.Models.secBizPartners
{
    public class secBizPartnerModel : ModelBase
    {

        /// <summary>
        /// Fills the model from a loaded record through Bind(secBizPartner), which also keeps the
        /// record in the base class.
        /// </summary>
        public secBizPartnerModel(secBizPartner resultObj)
        {
            this.Bind(resultObj);
        }

        public secBizPartnerModel()
        {
        }

        /// <summary>
        /// Id is the text form of GuidBizPartner. The setter leaves it null for null or empty text
        /// and throws if the value is not a valid Guid. When GuidBizPartner is null, the getter
        /// returns an empty string.
        /// </summary>
        public override string Id
        {
            get
            {
                return this.GuidBizPartner.ToString();
            }
            set
            {
                this.GuidBizPartner = string.IsNullOrEmpty(value) ? null : new Guid(value);
            }
        }

        /// <summary>
        /// Display text is Bytes as a number, or an empty string when Bytes is null.
        /// </summary>
        public override string ToString()
        {
        
            if (this.Bytes != null)
                return this.Bytes.ToString();
            else
                return "";
        }

        [SystemProperty]
        public Guid? GuidBizPartner{ get; set; }



        public Guid? CreatedBy{ get; set; }



        public Guid? UpdatedBy{ get; set; }



        public DateTime? CreatedDate{ get; set; }
         /// <summary>
         /// The getter keeps only the date part in the current culture's short pattern. The setter
         /// skips null or empty text and otherwise parses with Convert.ToDateTime, which throws
         /// FormatException on unreadable text.
         /// </summary>
         public string CreatedDateText{ get{ if(this.CreatedDate.HasValue)
                    return this.CreatedDate.Value.ToShortDateString();
                else return string.Empty
                    ;}set{ if(!string.IsNullOrEmpty(value))  this.CreatedDate = Convert.ToDateTime(value)
                    ;}}



        public DateTime? UpdatedDate{ get; set; }
         /// <summary>
         /// The sortable "s" pattern keeps the time and does not depend on culture, unlike
         /// CreatedDateText.
         /// </summary>
         public string UpdatedDateText{ get{ if(this.UpdatedDate.HasValue)
                    return this.UpdatedDate.Value.ToString("s");
                else return string.Empty
                    ;}set{ if(!string.IsNullOrEmpty(value))  this.UpdatedDate = Convert.ToDateTime(value)
                    ;}}
        
        /// <summary>
        /// Override for IsDeletedText; when it is null or empty, the text is derived from
        /// IsDeleted.
        /// </summary>
        public string _IsDeletedText = null;

        public bool? IsDeleted{ get; set; }
         /// <summary>
         /// Reads the override when it is set, otherwise "True" or "False" from IsDeleted, or empty
         /// when IsDeleted is null. Setting it does not change IsDeleted.
         /// </summary>
         public string IsDeletedText{ get { if (string.IsNullOrEmpty(this._IsDeletedText))  {
                        if (this.IsDeleted != null)
                            return this.IsDeleted.ToString();
                        else
                            return string.Empty;}
                        else { return this._IsDeletedText; }
                    } set {this._IsDeletedText = value;
                    } }



        public Guid? GuidUser{ get; set; }



        public bool? Authorized{ get; set; }
        public string _AuthorizedText = null;

         /// <summary>
         /// Same override-then-value pattern for Authorized; setting the text leaves Authorized
         /// unchanged.
         /// </summary>
         public string AuthorizedText{ get { if (string.IsNullOrEmpty(this._AuthorizedText))  {
                        if (this.Authorized != null)
                            return this.Authorized.ToString();
                        else
                            return string.Empty;}
                        else { return this._AuthorizedText; }
                    } set {this._AuthorizedText = value;
                    } }

        public int? Bytes{ get; set; }
        public string _BytesText = null;

         /// <summary>
         /// Override first, then Bytes as text, then empty; setting it never changes Bytes.
         /// </summary>
         public string BytesText{ get { if (string.IsNullOrEmpty(this._BytesText))  {
                        if (this.Bytes != null)
                            return this.Bytes.ToString();
                        else
                            return string.Empty;}
                        else { return this._BytesText; }
                    } set {this._BytesText = value;
                    } }
        
        /// <summary>
        /// User key used for the secUser reference in GetBusinessObject, where it takes precedence
        /// over GuidUser. Bind(secBizPartner) fills it from a loaded user.
        /// </summary>
        public Guid? FksecUser{ get; set; }

        /// <summary>
        /// UserName of the loaded secUser, or empty when UserName is null.
        /// </summary>
        public string FksecUserText{ get; set; }
        
                
        /// <summary>
        /// Copies the nine typed values from another model; FksecUser, FksecUserText and the text
        /// override fields keep this instance's values.
        /// </summary>
        public void Bind(secBizPartnerModel model)
        {
            this.GuidBizPartner = model.GuidBizPartner;
            this.CreatedBy = model.CreatedBy;
            this.UpdatedBy = model.UpdatedBy;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
            this.IsDeleted = model.IsDeleted;
            this.GuidUser = model.GuidUser;
            this.Authorized = model.Authorized;
            this.Bytes = model.Bytes;
        }

        
        /// <summary>
        /// Creates a new secBizPartner that holds this model's non-null values. This type has no
        /// text fields, so values pass through unchanged.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secBizPartner GetBusinessObject()
        {
            var BO = new SOLLAVO.Core.Security.BusinessObjects.secBizPartner();
            
        
            if (this.GuidBizPartner != null)
                BO.GuidBizPartner = this.GuidBizPartner.Value;

            if (this.CreatedBy != null)
                BO.CreatedBy = this.CreatedBy.Value;

            if (this.UpdatedBy != null)
                BO.UpdatedBy = this.UpdatedBy.Value;

            if (this.CreatedDate != null)
                 if(this.CreatedDate != null)
                                BO.CreatedDate = ((DateTime)this.CreatedDate);

            if (this.UpdatedDate != null)
                 if(this.UpdatedDate != null)
                                BO.UpdatedDate = ((DateTime)this.UpdatedDate);

            if (this.IsDeleted != null)
                BO.IsDeleted = this.IsDeleted.Value;

            if (this.GuidUser != null)
                BO.GuidUser = this.GuidUser.Value;

            if (this.Authorized != null)
                BO.Authorized = this.Authorized.Value;

            if (this.Bytes != null)
                BO.Bytes = this.Bytes.Value;
            
            // Attaches a secUser holding only its key. If FksecUser is null it is first set from
            // GuidUser, which modifies this model. When both are set and differ, the reference
            // uses FksecUser while BO.GuidUser keeps GuidUser.
            if (this.FksecUser != null || this.GuidUser != null)
            {
                if (this.GuidUser != null && this.FksecUser == null)
                    this.FksecUser = this.GuidUser;
                BO.secUser = new secUser
                {
                    GuidUser = (System.Guid) this.FksecUser
                };
            }

            return BO;
        }
        
        /// <summary>
        /// Fills the model from a business object and keeps that object in the base class. Each
        /// value is copied only when it is non-null, so nulls in the source leave the current
        /// values.
        /// </summary>
        public void Bind(secBizPartner businessObject)
        {
            base.BusinessObjectObject = businessObject;
            
           
            // The key is copied without a check, so it always matches the source.
            this.GuidBizPartner = businessObject.GuidBizPartner;

            if (businessObject.CreatedBy != null)
                this.CreatedBy = businessObject.CreatedBy.Value;

            if (businessObject.UpdatedBy != null)
                this.UpdatedBy = businessObject.UpdatedBy.Value;

            if (businessObject.CreatedDate != null)
                this.CreatedDate = businessObject.CreatedDate.Value;

            if (businessObject.UpdatedDate != null)
                this.UpdatedDate = businessObject.UpdatedDate.Value;

            if (businessObject.IsDeleted != null)
                this.IsDeleted = businessObject.IsDeleted.Value;

            if (businessObject.GuidUser != null)
                this.GuidUser = businessObject.GuidUser.Value;

            if (businessObject.Authorized != null)
                this.Authorized = businessObject.Authorized.Value;

            if (businessObject.Bytes != null)
                this.Bytes = businessObject.Bytes.Value;
            
            // With a loaded user, its UserName and key become FksecUserText and FksecUser;
            // otherwise both stay as they were.
            if (businessObject.secUser != null)
            {
                this.FksecUserText = businessObject.secUser.UserName != null ? businessObject.secUser.UserName.ToString() : "";
                this.FksecUser = businessObject.secUser.GuidUser;
            }
                

        }
        
    }

}
