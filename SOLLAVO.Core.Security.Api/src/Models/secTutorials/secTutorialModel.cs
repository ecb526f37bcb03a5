/*
 * Maps a tutorial, with a name, a name key and a module key, between its business object and an
 * API-facing model. Bind(business object), which the constructor also runs, copies values in,
 * keeps the source in BusinessObjectObject, and fills the module key with the module's name.
 * GetBusinessObject builds a new business object, trimming the two text values and removing tabs,
 * and attaches a related module that is given only its key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secModules;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secTutorials
{
    /// <summary>  
    /// Summary description for secTutorial.  
    /// </summary>  
    public class secTutorialModel : ModelBase
    {
        /// <summary>The names of the model's properties, for filters and field lists.</summary>
        public struct PropertyNames
        {
            /// <summary>
            /// These constants' values equal their names, for referring to these two members by
            /// name.
            /// </summary>
            public const string GuidTutorial = "GuidTutorial";
            public const string Name = "Name";
        }

        /// <summary>
        /// Override text for IsDeletedText; null or empty falls back to the flag's value.
        /// </summary>
        public string _IsDeletedText = null;

        public secTutorialModel(Security.BusinessObjects.secTutorial resultObj)
        {
            this.Bind(resultObj);
        }

        public secTutorialModel()
        {
        }

        public override string Id
        {
            get { return GuidTutorial!= null? GuidTutorial.ToString() : ""; }
            // Null or empty text clears GuidTutorial; Guid.Parse throws on malformed text.
            set { GuidTutorial=string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        }

        public override string ToString()
        {
            // Shows Name, or empty text when it is null.
            return Name != null? Name.ToString() : "";
        }

        #region Attributes

        #region analyzed


        /// <summary>
        /// System Property: Primary Key
        /// </summary>
        [SystemProperty]
        public Guid? GuidTutorial { get; set; }

        public string Name { get; set; }

        public string NameKey { get; set; }

        public Guid? GuidModule { get; set; }

        public Guid? CreatedBy { get; set; }

        public Guid? UpdatedBy { get; set; }

        public DateTime? CreatedDate { get; set; }
        public string CreatedDateText
        {
            get { return CreatedDate.HasValue? CreatedDate.Value.ToShortDateString() : string.Empty; }
            // Convert.ToDateTime throws on unreadable text; null or empty text leaves CreatedDate
            // as it was.
            set { if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); }
        }

        public DateTime? UpdatedDate { get; set; }
        public string UpdatedDateText
        {
            get { return UpdatedDate.HasValue? UpdatedDate.Value.ToString("s") : string.Empty; }
            set { if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value); }
        }

        public bool? IsDeleted { get; set; }
        public string IsDeletedText
        {
            // Tries the override first, then the flag as "True" or "False", and returns empty text
            // when IsDeleted is null.
            get { return string.IsNullOrEmpty(_IsDeletedText) ? IsDeleted.HasValue? IsDeleted.ToString() : string.Empty : _IsDeletedText; }
            set { _IsDeletedText = value; }
        }

        #endregion

        #region FK
        public Guid? FksecModule { get; set; }
        public string FksecModuleText { get; set; }
        #endregion

        #endregion

        #region Methods


        /// <summary>
        /// Copies the nine stored values from another model; FksecModule, its text and the override
        /// text stay as they were.
        /// </summary>
        public void Bind(Models.secTutorials.secTutorialModel model)
        {
            this.GuidTutorial = model.GuidTutorial;
            this.Name = model.Name;
            this.NameKey = model.NameKey;
            this.GuidModule = model.GuidModule;
            this.CreatedBy = model.CreatedBy;
            this.UpdatedBy = model.UpdatedBy;
            this.CreatedDate = model.CreatedDate;
            this.UpdatedDate = model.UpdatedDate;
            this.IsDeleted = model.IsDeleted;
        }

            public SOLLAVO.Core.Security.BusinessObjects.secTutorial GetBusinessObject()
            {
                SOLLAVO.Core.Security.BusinessObjects.secTutorial resultObj = new SOLLAVO.Core.Security.BusinessObjects.secTutorial();

                if (this.GuidTutorial.HasValue) resultObj.GuidTutorial = this.GuidTutorial.Value;
                // Name and NameKey are trimmed and lose every tab, so " Intro<tab>1 " is sent as
                // "Intro1"; null text leaves the business object's default.
                if (this.Name != null) resultObj.Name = this.Name.Trim().Replace("\t", string.Empty);
                if (this.NameKey != null) resultObj.NameKey = this.NameKey.Trim().Replace("\t", string.Empty);
                if (this.GuidModule.HasValue) resultObj.GuidModule = this.GuidModule.Value;
                if (this.CreatedBy.HasValue) resultObj.CreatedBy = this.CreatedBy.Value;
                if (this.UpdatedBy.HasValue) resultObj.UpdatedBy = this.UpdatedBy.Value;
                if (this.CreatedDate.HasValue) if (this.CreatedDate.HasValue)resultObj.CreatedDate = this.CreatedDate.Value;
                if (this.UpdatedDate.HasValue) if (this.UpdatedDate.HasValue)resultObj.UpdatedDate = this.UpdatedDate.Value;
                if (this.IsDeleted.HasValue) resultObj.IsDeleted = this.IsDeleted.Value;

                // A set FksecModule wins over GuidModule; otherwise GuidModule is written into
                // FksecModule, which changes this model. Example: GuidModule M with FksecModule N
                // gives resultObj.GuidModule M but a related module keyed N.
                if (this.FksecModule.HasValue || this.GuidModule.HasValue)
                {
                    if (this.GuidModule.HasValue && !this.FksecModule.HasValue) this.FksecModule = this.GuidModule;
                    resultObj.secModule = new Security.BusinessObjects.secModule{ GuidModule = this.FksecModule.Value};
                }


                return resultObj;
            }

        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secTutorial businessObject)
        {
            this.BusinessObjectObject = businessObject;

            // The key is copied as given and the other values only when present, so nulls keep the
            // model's earlier values, and Name comes back exactly as the business object holds it.
            this.GuidTutorial = businessObject.GuidTutorial;
            if (businessObject.Name != null) this.Name = businessObject.Name;
            if (businessObject.NameKey != null) this.NameKey = businessObject.NameKey;
            if (businessObject.GuidModule.HasValue) this.GuidModule = businessObject.GuidModule.Value;
            if (businessObject.CreatedBy.HasValue) this.CreatedBy = businessObject.CreatedBy.Value;
            if (businessObject.UpdatedBy.HasValue) this.UpdatedBy = businessObject.UpdatedBy.Value;
            if (businessObject.CreatedDate.HasValue) this.CreatedDate = businessObject.CreatedDate.Value;
            if (businessObject.UpdatedDate.HasValue) this.UpdatedDate = businessObject.UpdatedDate.Value;
            if (businessObject.IsDeleted.HasValue) this.IsDeleted = businessObject.IsDeleted.Value;

            if (businessObject.secModule != null)
            {
                // The module's Name becomes the display text, empty when null, and its key fills
                // FksecModule.
                this.FksecModuleText = businessObject.secModule.Name != null?businessObject.secModule.Name.ToString():"";
                this.FksecModule = businessObject.secModule.GuidModule;
            }
           
        }
        #endregion
    }
}
