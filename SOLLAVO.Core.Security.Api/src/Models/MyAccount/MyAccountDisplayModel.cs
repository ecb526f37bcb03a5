/*
 * Carries a user's account details between the API and the MyAccountDisplay business object. The
 * business-object constructor and Bind fill the model, GetBusinessObject goes the other way and
 * copies only non-null values after trimming text, and Bind(MyAccountDisplayModel) copies one
 * model into another. Id and ToString expose UserId and UserName as text, and CreditsText shows
 * either text a caller set or the Credits number.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.MyAccount
{
    public partial class MyAccountDisplayModel : ModelBase
    {
        public MyAccountDisplayModel(SOLLAVO.Core.Security.BusinessObjects.MyAccountDisplay resultObj)
        {
            Bind(resultObj);
        }

        public MyAccountDisplayModel()
        {
        }

        /// <summary>
        /// Id is UserId as text. An empty string stands for a missing id. Null or empty text clears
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
        [Required]
        public string Password { get; set; }
        public decimal? Credits { get; set; }
        /// <summary>
        /// Backing text for CreditsText; a null or empty value makes the getter fall back to
        /// Credits.
        /// </summary>
        public string _CreditsText = null;
        public string CreditsText
        {
            // Returns the stored text when it is set; otherwise it returns Credits formatted with
            // the current culture, so 12.50m gives "12.50" under a culture that uses a dot, and a
            // null Credits gives an empty string.
            get
            {
                if (String.IsNullOrEmpty(_CreditsText))
                {
                    if (Credits == null)
                        return String.Empty;
                    return Credits.ToString();
                }
                else
                {
                    return _CreditsText;
                }
            }
            set
            {
                _CreditsText = value;
            }
        }
        /// <summary>
        /// Copies the stored fields of another model, but not its CreditsText override or the base
        /// class's BusinessObjectObject.
        /// </summary>
        public void Bind(MyAccountDisplayModel model)
        {
            this.UserId = model.UserId;
            this.FirstName = model.FirstName;
            this.LastName = model.LastName;
            this.UserName = model.UserName;
            this.Email = model.Email;
            this.Password = model.Password;
            this.Credits = model.Credits;
        }

        /// <summary>
        /// Fields left null keep the business object's defaults. Text, including the password,
        /// loses outer whitespace and inner tabs, so " Ann\tMarie " becomes "AnnMarie".
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.MyAccountDisplay GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.MyAccountDisplay businessObject = new SOLLAVO.Core.Security.BusinessObjects.MyAccountDisplay();
            if(this.UserId != null )businessObject.UserId = this.UserId.Value;
            if(this.FirstName != null )businessObject.FirstName = this.FirstName.Trim().Replace("\t", string.Empty);
            if(this.LastName != null )businessObject.LastName = this.LastName.Trim().Replace("\t", string.Empty);
            if(this.UserName != null )businessObject.UserName = this.UserName.Trim().Replace("\t", string.Empty);
            if(this.Email != null )businessObject.Email = this.Email.Trim().Replace("\t", string.Empty);
            if(this.Password != null )businessObject.Password = this.Password.Trim().Replace("\t", string.Empty);
            if(this.Credits != null )businessObject.Credits = this.Credits.Value;
            return businessObject;
        }

        /// <summary>
        /// Keeps the source in BusinessObjectObject, then copies values with null text turned into
        /// "" and the rest trimmed and stripped of tabs. Credits is copied only when the source
        /// value is non-null; otherwise the model keeps its current Credits.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.MyAccountDisplay businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.UserId = businessObject.UserId;
            this.FirstName = businessObject.FirstName != null ? businessObject.FirstName.Trim().Replace("\t", string.Empty) : "";
            this.LastName = businessObject.LastName != null ? businessObject.LastName.Trim().Replace("\t", string.Empty) : "";
            this.UserName = businessObject.UserName != null ? businessObject.UserName.Trim().Replace("\t", string.Empty) : "";
            this.Email = businessObject.Email != null ? businessObject.Email.Trim().Replace("\t", string.Empty) : "";
            this.Password = businessObject.Password != null ? businessObject.Password.Trim().Replace("\t", string.Empty) : "";
            if (businessObject.Credits != null) this.Credits = businessObject.Credits;
        }

    }
}
