/*
 * Carries a sign-up form between the API and the Register business object. Bind fills the model
 * from a business object or from another model, and GetBusinessObject builds a new Register from
 * the non-null fields after trimming them and stripping tabs. UserName serves as the display text.
 * Captcha stays on the model: neither Bind overload nor GetBusinessObject copies it.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.Public
{
    public partial class RegisterModel : ModelBase
    {
        public RegisterModel(SOLLAVO.Core.Security.BusinessObjects.Register resultObj)
        {
            Bind(resultObj);
        }

        public RegisterModel()
        {
        }

        /// <summary>
        /// Id is IdRegister as text. Empty text leaves it null; other text that is not an integer throws
        /// FormatException.
        /// </summary>
        public override string Id { get { return IdRegister.ToString(); } set { IdRegister =  string.IsNullOrEmpty(value) ? null : int.Parse(value);  } }

        /// <summary>
        /// An unset UserName gives an empty string rather than null.
        /// </summary>
        public override string ToString()
        {
            if (this.UserName != null) return this.UserName.ToString();
            else return "";
        }

        [SystemProperty]
        public int? IdRegister { get; set; }
        [Required]
        public string UserName { get; set; }
        [Required]
        public string Email { get; set; }
        [Required]
        public string Password { get; set; }
        /// <summary>
        /// Second entry of the password; it gets the same trimming and tab removal as Password in
        /// both directions.
        /// </summary>
        [Required]
        public string Password2 { get; set; }
        [Required]
        public string FirstName { get; set; }
        [Required]
        public string LastName { get; set; }
        public string Captcha { get; set; }
        /// <summary>
        /// Copies every field except Captcha, and does not touch the base class's
        /// BusinessObjectObject.
        /// </summary>
        public void Bind(RegisterModel model)
        {
            this.IdRegister = model.IdRegister;
            this.UserName = model.UserName;
            this.Email = model.Email;
            this.Password = model.Password;
            this.Password2 = model.Password2;
            this.FirstName = model.FirstName;
            this.LastName = model.LastName;
        }

        /// <summary>
        /// Fields left null keep the business object's defaults. Passwords are trimmed as well, so
        /// " secret " arrives as "secret", and any tab inside a value is dropped.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.Register GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.Register businessObject = new SOLLAVO.Core.Security.BusinessObjects.Register();
            if(this.IdRegister != null )businessObject.IdRegister = this.IdRegister.Value;
            if(this.UserName != null )businessObject.UserName = this.UserName.Trim().Replace("\t", string.Empty);
            if(this.Email != null )businessObject.Email = this.Email.Trim().Replace("\t", string.Empty);
            if(this.Password != null )businessObject.Password = this.Password.Trim().Replace("\t", string.Empty);
            if(this.Password2 != null )businessObject.Password2 = this.Password2.Trim().Replace("\t", string.Empty);
            if(this.FirstName != null )businessObject.FirstName = this.FirstName.Trim().Replace("\t", string.Empty);
            if(this.LastName != null )businessObject.LastName = this.LastName.Trim().Replace("\t", string.Empty);
            return businessObject;
        }

        /// <summary>
        /// Stores the source in BusinessObjectObject; null text becomes "" and other text is
        /// trimmed with tabs removed, so no text field is null after this call.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.Register businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.IdRegister = businessObject.IdRegister;
            this.UserName = businessObject.UserName != null ? businessObject.UserName.Trim().Replace("\t", string.Empty) : "";
            this.Email = businessObject.Email != null ? businessObject.Email.Trim().Replace("\t", string.Empty) : "";
            this.Password = businessObject.Password != null ? businessObject.Password.Trim().Replace("\t", string.Empty) : "";
            this.Password2 = businessObject.Password2 != null ? businessObject.Password2.Trim().Replace("\t", string.Empty) : "";
            this.FirstName = businessObject.FirstName != null ? businessObject.FirstName.Trim().Replace("\t", string.Empty) : "";
            this.LastName = businessObject.LastName != null ? businessObject.LastName.Trim().Replace("\t", string.Empty) : "";
        }

    }
}
