/*
 * Carries a password-reminder request, made up of a user name or email and an id, between the API
 * and the RememberPassword business object. Bind fills the model from a business object or another
 * model, GetBusinessObject builds a new business object from the non-null values, and ToString
 * shows the user name or email.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.Public
{
    public partial class RememberPasswordModel : ModelBase
    {
        public RememberPasswordModel(SOLLAVO.Core.Security.BusinessObjects.RememberPassword resultObj)
        {
            Bind(resultObj);
        }

        public RememberPasswordModel()
        {
        }

        /// <summary>
        /// Id is IdRememberPassword as text. Empty text leaves it null; other text that is not an
        /// integer throws FormatException when set.
        /// </summary>
        public override string Id { get { return IdRememberPassword.ToString(); } set { IdRememberPassword =  string.IsNullOrEmpty(value) ? null : int.Parse(value);  } }

        public override string ToString()
        {
            if (this.UserNameOrEmail != null) return this.UserNameOrEmail.ToString();
            else return "";
        }

        [SystemProperty]
        public int? IdRememberPassword { get; set; }
        [Required]
        public string UserNameOrEmail { get; set; }
        public void Bind(RememberPasswordModel model)
        {
            this.IdRememberPassword = model.IdRememberPassword;
            this.UserNameOrEmail = model.UserNameOrEmail;
        }

        /// <summary>
        /// A null UserNameOrEmail leaves the business object's default; otherwise the value is
        /// trimmed and tabs are removed, so " ann \t" becomes "ann".
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.RememberPassword GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.RememberPassword businessObject = new SOLLAVO.Core.Security.BusinessObjects.RememberPassword();
            if(this.IdRememberPassword != null )businessObject.IdRememberPassword = this.IdRememberPassword.Value;
            if(this.UserNameOrEmail != null )businessObject.UserNameOrEmail = this.UserNameOrEmail.Trim().Replace("\t", string.Empty);
            return businessObject;
        }

        /// <summary>
        /// Keeps the source in BusinessObjectObject; a null UserNameOrEmail becomes an empty
        /// string.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.RememberPassword businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.IdRememberPassword = businessObject.IdRememberPassword;
            this.UserNameOrEmail = businessObject.UserNameOrEmail != null ? businessObject.UserNameOrEmail.Trim().Replace("\t", string.Empty) : "";
        }

    }
}
