/*
 * Carries editable account fields between the API and the MyAccountEdit business object. The
 * business-object constructor and Bind fill the model, GetBusinessObject builds a new business
 * object from the non-null values, and Bind(MyAccountEditModel) copies field by field between
 * models. Unlike the other text fields, Password is optional and Bind passes it through untrimmed.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.MyAccount
{
    public partial class MyAccountEditModel : ModelBase
    {
        public MyAccountEditModel(SOLLAVO.Core.Security.BusinessObjects.MyAccountEdit resultObj)
        {
            Bind(resultObj);
        }

        public MyAccountEditModel()
        {
        }

        /// <summary>
        /// Id is UserId as text. A null UserId gives an empty string. Null or empty text clears
        /// UserId; Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id { get { return UserId.ToString(); } set { UserId =  string.IsNullOrEmpty(value) ? null : Guid.Parse(value);  } }

        public override string ToString()
        {
            if (this.UserName != null) return this.UserName.ToString();
            else return "";
        }

        [SystemProperty]
        public Guid? UserId { get; set; }
        [Required]
        public string FirstName { get; set; }
        [Required]
        public string LastName { get; set; }
        [Required]
        public string UserName { get; set; }
        [Required]
        public string Email { get; set; }
        /// <summary>
        /// Not marked Required, so an edit request may leave it null; GetBusinessObject then leaves
        /// the business object's password at its default.
        /// </summary>
        public string Password { get; set; }
        public void Bind(MyAccountEditModel model)
        {
            this.UserId = model.UserId;
            this.FirstName = model.FirstName;
            this.LastName = model.LastName;
            this.UserName = model.UserName;
            this.Email = model.Email;
            this.Password = model.Password;
        }

        /// <summary>
        /// Each non-null field is copied and text is trimmed with inner tabs removed, so " a\tb "
        /// becomes "ab"; null fields keep the business object's defaults.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.MyAccountEdit GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.MyAccountEdit businessObject = new SOLLAVO.Core.Security.BusinessObjects.MyAccountEdit();
            if(this.UserId != null )businessObject.UserId = this.UserId.Value;
            if(this.FirstName != null )businessObject.FirstName = this.FirstName.Trim().Replace("\t", string.Empty);
            if(this.LastName != null )businessObject.LastName = this.LastName.Trim().Replace("\t", string.Empty);
            if(this.UserName != null )businessObject.UserName = this.UserName.Trim().Replace("\t", string.Empty);
            if(this.Email != null )businessObject.Email = this.Email.Trim().Replace("\t", string.Empty);
            if (this.Password != null) businessObject.Password = this.Password.Trim().Replace("\t", string.Empty); ;
            return businessObject;
        }

        /// <summary>
        /// Null names and email become "", but Password is copied only when non-null and without
        /// trimming, so a null source password keeps the model's current value.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.MyAccountEdit businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.UserId = businessObject.UserId;
            this.FirstName = businessObject.FirstName != null ? businessObject.FirstName.Trim().Replace("\t", string.Empty) : "";
            this.LastName = businessObject.LastName != null ? businessObject.LastName.Trim().Replace("\t", string.Empty) : "";
            this.UserName = businessObject.UserName != null ? businessObject.UserName.Trim().Replace("\t", string.Empty) : "";
            this.Email = businessObject.Email != null ? businessObject.Email.Trim().Replace("\t", string.Empty) : "";
            if (businessObject.Password != null) this.Password = businessObject.Password;
        }

    }
}
