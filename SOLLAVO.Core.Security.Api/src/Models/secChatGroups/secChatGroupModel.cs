/*
 * Maps a chat group between its business object and an API-facing model. The constructor that
 * takes a business object runs Bind, which copies values in, keeps the source in
 * BusinessObjectObject, and fills the module and user-company keys with display text.
 * GetBusinessObject goes the other way: it builds a new business object with related module and
 * user-company objects that are given only their keys. The date and count Text properties give
 * string forms for display and input.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secModules;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secChatGroups
{
    /// <summary>  
    /// Summary description for secChatGroup.  
    /// </summary>  
    public class secChatGroupModel : ModelBase
    {
        /// <summary>
        /// Override text for NumPersonsText; when it is null or empty the getter falls back to the
        /// count.
        /// </summary>
        public string _NumPersonsText = null;

        /// <summary>
        /// Runs Bind on resultObj, so a null argument throws at its first member read.
        /// </summary>
        public secChatGroupModel(Security.BusinessObjects.secChatGroup resultObj)
        {
            this.Bind(resultObj);
        }

        public secChatGroupModel()
        {
        }

        public override string Id
        {
            get { return GuidChatGroup!= null? GuidChatGroup.ToString() : ""; }
            // Null or empty text clears GuidChatGroup; Guid.Parse throws on malformed text.
            set { GuidChatGroup=string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        public override string ToString()
        {
            // Shows the member count, or empty text when it is null.
            return NumPersons != null? NumPersons.ToString() : "";
        }

        #region Attributes

        #region analyzed


        /// <summary>
        /// System Property: Primary Key
        /// </summary>
        [SystemProperty]
        public Guid? GuidChatGroup { get; set; }

        public DateTime? CreatedDate { get; set; }
        public string CreatedDateText
        {
            get { return CreatedDate.HasValue? CreatedDate.Value.ToShortDateString() : string.Empty; }
            set { if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); }
        }

        public DateTime? UpdatedDate { get; set; }
        public string UpdatedDateText
        {
            // Unlike CreatedDateText, this keeps the time, using the sortable "s" pattern
            // yyyy-MM-ddTHH:mm:ss.
            get { return UpdatedDate.HasValue? UpdatedDate.Value.ToString("s") : string.Empty; }
            set { if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value); }
        }

        public int? NumPersons { get; set; }
        public string NumPersonsText
        {
            // Tries override text first, then the count, then empty: with no override and
            // NumPersons 5 this returns "5"; with NumPersons null it returns "".
            get { return string.IsNullOrEmpty(_NumPersonsText) ? NumPersons.HasValue? NumPersons.ToString() : string.Empty : _NumPersonsText; }
            set { _NumPersonsText = value; }
        }

        public Guid? GuidModule { get; set; }

        public Guid? GuidUserCompany { get; set; }

        #endregion

        #region FK
        public Guid? FksecModule { get; set; }
        public string FksecModuleText { get; set; }
        public Guid? FksecUserCompany { get; set; }
        public string FksecUserCompanyText { get; set; }
        #endregion

        #endregion

        #region Methods


        /// <summary>
        /// Copies the six stored values from another model; Fk keys, their display text and the
        /// override text are left unchanged.
        /// </summary>
        public void Bind(Models.secChatGroups.secChatGroupModel model)
        {
            this.GuidChatGroup = model.GuidChatGroup;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
            this.NumPersons = model.NumPersons;
            this.GuidModule = model.GuidModule;
            this.GuidUserCompany = model.GuidUserCompany;
        }

            /// <summary>
            /// Each nullable value is copied only when it has one, so unset model values leave the
            /// new business object's defaults in place.
            /// </summary>
            public SOLLAVO.Core.Security.BusinessObjects.secChatGroup GetBusinessObject()
            {
                SOLLAVO.Core.Security.BusinessObjects.secChatGroup resultObj = new SOLLAVO.Core.Security.BusinessObjects.secChatGroup();

                if (this.GuidChatGroup.HasValue) resultObj.GuidChatGroup = this.GuidChatGroup.Value;
                if (this.CreatedDate.HasValue) if (this.CreatedDate.HasValue)resultObj.CreatedDate = this.CreatedDate.Value;
                if (this.UpdatedDate.HasValue) if (this.UpdatedDate.HasValue)resultObj.UpdatedDate = this.UpdatedDate.Value;
                if (this.NumPersons.HasValue) resultObj.NumPersons = this.NumPersons.Value;
                if (this.GuidModule.HasValue) resultObj.GuidModule = this.GuidModule.Value;
                if (this.GuidUserCompany.HasValue) resultObj.GuidUserCompany = this.GuidUserCompany.Value;

                // FksecModule wins when set; otherwise GuidModule is copied into it, which changes
                // this model, and the related module is created with that key. Example: GuidModule
                // M with no FksecModule gives FksecModule M and a module keyed M.
                if (this.FksecModule.HasValue || this.GuidModule.HasValue)
                {
                    if (this.GuidModule.HasValue && !this.FksecModule.HasValue) this.FksecModule = this.GuidModule;
                    resultObj.secModule = new Security.BusinessObjects.secModule{ GuidModule = this.FksecModule.Value};
                }

                // The same rule applies to the user company: GuidUserCompany fills
                // FksecUserCompany only when the Fk is unset.
                if (this.FksecUserCompany.HasValue || this.GuidUserCompany.HasValue)
                {
                    if (this.GuidUserCompany.HasValue && !this.FksecUserCompany.HasValue) this.FksecUserCompany = this.GuidUserCompany;
                    resultObj.secUserCompany = new Security.BusinessObjects.secUserCompany{ GuidUserCompany = this.FksecUserCompany.Value};
                }


                return resultObj;
            }

        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secChatGroup businessObject)
        {
            this.BusinessObjectObject = businessObject;

            // The key is copied as given; the values below are copied only when present, so nulls
            // keep what the model already held.
            this.GuidChatGroup = businessObject.GuidChatGroup;
            if (businessObject.CreatedDate.HasValue) this.CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.UpdatedDate.HasValue) this.UpdatedDate = businessObject.UpdatedDate.Value;
            if (businessObject.NumPersons.HasValue) this.NumPersons = businessObject.NumPersons.Value;
            if (businessObject.GuidModule.HasValue) this.GuidModule = businessObject.GuidModule.Value;
            if (businessObject.GuidUserCompany.HasValue) this.GuidUserCompany = businessObject.GuidUserCompany.Value;

            if (businessObject.secModule != null)
            {
                this.FksecModuleText = businessObject.secModule.Name != null?businessObject.secModule.Name.ToString():"";
                this.FksecModule = businessObject.secModule.GuidModule;
            }
            if (businessObject.secUserCompany != null)
            {
                // The user company's display text is its TotalItems count, or empty when that is
                // null.
                this.FksecUserCompanyText = businessObject.secUserCompany.TotalItems.HasValue?businessObject.secUserCompany.TotalItems.ToString():"";
                this.FksecUserCompany = businessObject.secUserCompany.GuidUserCompany;
            }
           
        }
        #endregion
    }
}
