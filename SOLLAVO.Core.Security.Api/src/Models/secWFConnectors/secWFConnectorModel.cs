/*
 * Carries one secWFConnector record, made of its own key plus a From and a To activity key,
 * between the API layer and the business object. Bind(businessObject) fills the model and keeps
 * the record on the base model, and Bind(model) copies the three keys from another model.
 * GetBusinessObject builds a fresh record with key-only secWFActivity references for both ends.
 * The Fk* properties pair each end's key with the activity's Title as display text.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLLAVO.Core.Common.Entities.Metadata;

namespace SOLLAVO.Core.Security.Api.Models.secWFConnectors
{
    public class secWFConnectorModel : SOLLAVO.Core.Api.Models.ModelBase
    {
        
        #region Constructors
        
        /// <summary>
        /// Uses the business-object overload of Bind; a null resultObj throws
        /// NullReferenceException when its key is read.
        /// </summary>
        public secWFConnectorModel( SOLLAVO.Core.Security.BusinessObjects.secWFConnector resultObj )
        {
            Bind( resultObj );
        }

        public secWFConnectorModel()
        {
        }
        #endregion
        /// <summary>
        /// Returns an empty string while GuidWFConnector is null. Null or empty text clears
        /// GuidWFConnector; Guid.Parse throws on malformed text.
        /// </summary>
        public override string Id 
        { 
            get 
            { 
                return GuidWFConnector.ToString(); 
            } 
            set 
            { 
                GuidWFConnector = string.IsNullOrEmpty( value ) ? null : Guid.Parse( value ); 
            } 
        }

        /// <summary>
        /// Prints the key, or "" when it is null, so the string form matches Id.
        /// </summary>
        public override string ToString ()
        {
            return GuidWFConnector.ToString();
        }

        #region Properties

        [SystemProperty]
        public Guid? GuidWFConnector { get; set; }        
        
        public Guid? GuidWFActivityFrom { get; set; }        
        
        public Guid? GuidWFActivityTo { get; set; }        
        #endregion

        #region Foreign Properties
        
        /// <summary>
        /// Key and Title text of each end. Bind(businessObject) fills them from the loaded
        /// activities, while GetBusinessObject reads only the keys.
        /// </summary>
        public Guid? FksecWFActivityFrom {get; set;}
        public string FksecWFActivityFromText {get; set;}
        
        public Guid? FksecWFActivityTo {get; set;}
        public string FksecWFActivityToText {get; set;}
        
        #endregion

        #region BindEntity

        /// <summary>
        /// Overwrites the three keys with model's values, nulls included; the Fk* properties and
        /// the base record reference are left untouched.
        /// </summary>
        public void Bind(secWFConnectorModel model)
        {
            this.GuidWFConnector = model.GuidWFConnector;
            this.GuidWFActivityFrom = model.GuidWFActivityFrom;
            this.GuidWFActivityTo = model.GuidWFActivityTo;
        }
        
        /// <summary>
        /// Copies only keys that are set into a new business object and never updates the record
        /// kept by Bind.
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secWFConnector GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secWFConnector result = new SOLLAVO.Core.Security.BusinessObjects.secWFConnector();
            if ( GuidWFConnector.HasValue )
                result.GuidWFConnector = GuidWFConnector.Value;
            if ( GuidWFActivityFrom.HasValue )
                result.GuidWFActivityFrom = GuidWFActivityFrom.Value;
            if ( GuidWFActivityTo.HasValue )
                result.GuidWFActivityTo = GuidWFActivityTo.Value;
            // When only GuidWFActivityFrom is set, it is copied into FksecWFActivityFrom, changing
            // this model. When both are set, the Fk value becomes the stub's GuidWFActivity. The
            // To end follows the same rule.
            if ( FksecWFActivityFrom.HasValue || GuidWFActivityFrom.HasValue )
            {
                if ( GuidWFActivityFrom.HasValue && !FksecWFActivityFrom.HasValue )
                    FksecWFActivityFrom = GuidWFActivityFrom; 
                result.secWFActivityFrom = new SOLLAVO.Core.Security.BusinessObjects.secWFActivity(){GuidWFActivity = FksecWFActivityFrom.Value};
            }
            if ( FksecWFActivityTo.HasValue || GuidWFActivityTo.HasValue )
            {
                if ( GuidWFActivityTo.HasValue && !FksecWFActivityTo.HasValue )
                    FksecWFActivityTo = GuidWFActivityTo; 
                result.secWFActivityTo = new SOLLAVO.Core.Security.BusinessObjects.secWFActivity(){GuidWFActivity = FksecWFActivityTo.Value};
            }
            return result;
            
        }
        
        
        /// <summary>
        /// Unlike Bind(model), null activity keys on the record leave this model's current values
        /// in place; only GuidWFConnector is copied unconditionally.
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secWFConnector businessObject)
        {
            base.BusinessObjectObject = businessObject;
            this.GuidWFConnector = businessObject.GuidWFConnector;
            if ( businessObject.GuidWFActivityFrom.HasValue )
                this.GuidWFActivityFrom = businessObject.GuidWFActivityFrom.Value;
            if ( businessObject.GuidWFActivityTo.HasValue )
                this.GuidWFActivityTo = businessObject.GuidWFActivityTo.Value;
            // Both ends take their display text from Title, or "" when it is null; a missing
            // activity leaves that end's Fk values unchanged.
            if ( businessObject.secWFActivityFrom != null )
            {
                this.FksecWFActivityFromText = businessObject.secWFActivityFrom.Title != null ? businessObject.secWFActivityFrom.Title.ToString() : "";
                this.FksecWFActivityFrom = businessObject.secWFActivityFrom.GuidWFActivity;
            }
            if ( businessObject.secWFActivityTo != null )
            {
                this.FksecWFActivityToText = businessObject.secWFActivityTo.Title != null ? businessObject.secWFActivityTo.Title.ToString() : "";
                this.FksecWFActivityTo = businessObject.secWFActivityTo.GuidWFActivity;
            }
        }
        #endregion
    }
}
