/*
 * Holds a request to switch the current company, together with a return URL, and maps it to the
 * MyCompanyChange business object. The company can arrive as FkCurrentCompany or as
 * GuidCurrentCompany, and GetBusinessObject merges them into a CurrentCompany reference that holds
 * only the GUID. Bind from a business object fills FkCurrentCompany and its display text from the
 * loaded company.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.MyAccount
{
    public partial class MyCompanyChangeModel : ModelBase
    {
        public MyCompanyChangeModel(SOLLAVO.Core.Security.BusinessObjects.MyCompanyChange resultObj)
        {
            Bind(resultObj);
        }

        public MyCompanyChangeModel()
        {
        }

        /// <summary>
        /// Id is IdMyCompanyChange as text. Empty text leaves it null; other text that is not an integer throws.
        /// </summary>
        public override string Id { get { return IdMyCompanyChange.ToString(); } set { IdMyCompanyChange =  string.IsNullOrEmpty(value) ? null : int.Parse(value);  } }

        /// <summary>
        /// Display text is the numeric id; a null id gives an empty string.
        /// </summary>
        public override string ToString()
        {
              return this.IdMyCompanyChange.ToString();
        }

        public Guid? FkCurrentCompany { get; set; }
        public string FkCurrentCompanyText { get; set; }
        [Required]
        public string ReturnUrl { get; set; }
        [SystemProperty]
        public int? IdMyCompanyChange { get; set; }
        public Guid? GuidCurrentCompany { get; set; }
        /// <summary>
        /// Copies ReturnUrl, the id and GuidCurrentCompany; FkCurrentCompany and its text are not
        /// carried over, so the target depends on GuidCurrentCompany when GetBusinessObject runs.
        /// </summary>
        public void Bind(MyCompanyChangeModel model)
        {
            this.ReturnUrl = model.ReturnUrl;
            this.IdMyCompanyChange = model.IdMyCompanyChange;
            this.GuidCurrentCompany = model.GuidCurrentCompany;
        }

        public SOLLAVO.Core.Security.BusinessObjects.MyCompanyChange GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.MyCompanyChange businessObject = new SOLLAVO.Core.Security.BusinessObjects.MyCompanyChange();
            // FkCurrentCompany wins when both values are set; if only GuidCurrentCompany is set,
            // it is copied into FkCurrentCompany, which also changes this model. With both null,
            // the .Value on the next line throws InvalidOperationException, so one of them must be
            // set before this call.
            if (this.GuidCurrentCompany != null && this.FkCurrentCompany == null) this.FkCurrentCompany = this.GuidCurrentCompany;
            businessObject.CurrentCompany = new SOLLAVO.Core.Security.BusinessObjects.secCompany{ GuidCompany = this.FkCurrentCompany.Value };
            if(this.ReturnUrl != null )businessObject.ReturnUrl = this.ReturnUrl.Trim().Replace("\t", string.Empty);
            if(this.IdMyCompanyChange != null )businessObject.IdMyCompanyChange = this.IdMyCompanyChange.Value;
            if(this.GuidCurrentCompany != null )businessObject.GuidCurrentCompany = this.GuidCurrentCompany.Value;
            return businessObject;
        }

        /// <summary>
        /// GuidCurrentCompany is overwritten only by a non-null source value, and FkCurrentCompany
        /// and its text change only when the company reference is loaded.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.MyCompanyChange businessObject)
        {
            this.BusinessObjectObject = businessObject;
            this.ReturnUrl = businessObject.ReturnUrl != null ? businessObject.ReturnUrl.Trim().Replace("\t", string.Empty) : "";
            this.IdMyCompanyChange = businessObject.IdMyCompanyChange;
            if (businessObject.GuidCurrentCompany != null) this.GuidCurrentCompany = businessObject.GuidCurrentCompany;

            if (businessObject.CurrentCompany != null)
            {
                this.FkCurrentCompanyText = businessObject.CurrentCompany.Name != null ? businessObject.CurrentCompany.Name.ToString() : "";
                this.FkCurrentCompany = businessObject.CurrentCompany.GuidCompany;
            }

        }

    }
}
