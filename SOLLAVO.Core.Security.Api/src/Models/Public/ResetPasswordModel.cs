/*
 * Carries a password reset, made up of the reset id and the new password entered twice, between
 * the API and the ResetPassword business object. Bind fills the model from a business object or
 * another model, and GetBusinessObject creates a new business object from the non-null fields.
 * Both password fields are trimmed and lose their tabs in both directions.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.Public
{
    public partial class ResetPasswordModel : ModelBase
    {
        public ResetPasswordModel(SOLLAVO.Core.Security.BusinessObjects.ResetPassword resultObj)
        {
            Bind(resultObj);
        }

        public ResetPasswordModel()
        {
        }

        /// <summary>
        /// Id is IdReset as text. Empty text leaves it null; other text that is not an integer throws
        /// FormatException.
        /// </summary>
        public override string Id { get { return IdReset.ToString(); } set { IdReset =  string.IsNullOrEmpty(value) ? null : int.Parse(value);  } }

        /// <summary>
        /// Returns the reset id as the display text, so any logging or UI that calls
        /// ToString shows it.
        /// </summary>
        public override string ToString()
        {
            if (this.IdReset != null) return this.IdReset.ToString();
            else return "";
        }

        [SystemProperty]
        public int? IdReset { get; set; }
        [Required]
        public string Password { get; set; }
        [Required]
        public string Password2 { get; set; }
        public void Bind(ResetPasswordModel model)
        {
            this.IdReset = model.IdReset;
            this.Password = model.Password;
            this.Password2 = model.Password2;
        }

        /// <summary>
        /// IdReset is copied only when it is set. Passwords lose outer whitespace and inner tabs,
        /// so " ab\tc " arrives as "abc"; a null password leaves the business object's default.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.ResetPassword GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.ResetPassword businessObject = new SOLLAVO.Core.Security.BusinessObjects.ResetPassword();
            if(this.IdReset != null )businessObject.IdReset = this.IdReset.Value;
            if(this.Password != null )businessObject.Password = this.Password.Trim().Replace("\t", string.Empty);
            if(this.Password2 != null )businessObject.Password2 = this.Password2.Trim().Replace("\t", string.Empty);
            return businessObject;
        }

        /// <summary>
        /// Keeps the source in BusinessObjectObject; null passwords become empty strings, so
        /// neither field is null afterwards.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.ResetPassword businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.IdReset = businessObject.IdReset;
            this.Password = businessObject.Password != null ? businessObject.Password.Trim().Replace("\t", string.Empty) : "";
            this.Password2 = businessObject.Password2 != null ? businessObject.Password2.Trim().Replace("\t", string.Empty) : "";
        }

    }
}
