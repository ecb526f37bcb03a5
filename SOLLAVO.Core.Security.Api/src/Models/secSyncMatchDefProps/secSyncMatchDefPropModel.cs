/*
 * Maps the secSyncMatchDefProp business object to and from a UI model, with PropertyMacthName as
 * its display text. Bind from a business object copies present values, keeps the source in
 * BusinessObjectObject, and reads the one linked match definition's key and name.
 * GetBusinessObject builds a new business object and a key-only secSyncMatchDef stub. Bind from
 * another model copies values outright, nulls included, and skips the link fields. Text properties
 * give the UI string access to Bytes and the two dates.
 */
using System;

using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps
{
	// Model used by UI
	public partial class secSyncMatchDefPropModel : ModelBase
	{
		
        #region Members 

        #region HasValueFields

        /// <summary>
        /// Override for BytesText. It is used only while non-empty, and it never updates Bytes.
        /// </summary>
        public string _BytesText = null;

        #endregion HasValueFields

        #endregion Members 

        #region Constructors
    	
		/// <summary>
		/// Values the business object lacks stay null, since Bind copies most of them only when
		/// present.
		/// </summary>
		public secSyncMatchDefPropModel (SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp resultObj)
		{
			Bind(resultObj);
		}

		public secSyncMatchDefPropModel()
		{
		}

        #endregion Constructors 

        #region Overrides

        /// <summary>
        /// Id is the text form of GuidSyncMacthDefProp. Null or empty text clears
        /// GuidSyncMacthDefProp; Guid.Parse throws on malformed text. The getter returns an empty
        /// string when no Guid is set.
        /// </summary>
        public override string Id
        {
            get { return GuidSyncMacthDefProp.ToString(); }
            set { GuidSyncMacthDefProp = string.IsNullOrEmpty(value) ? null : System.Guid.Parse(value); }
        }

        public override string ToString()
        {
            // Returns PropertyMacthName untrimmed. Trimming happens only in GetBusinessObject.
            return PropertyMacthName == null ? "" : PropertyMacthName.ToString();
        }

        #endregion Overrides

        #region Domain properties encapsulation for type secSyncMatchDefProp

        [SystemProperty]
		public System.Guid? GuidSyncMacthDefProp {get; set;}
        
		/// <summary>
		/// The business object's value of this field is also the text secSyncMatchPropertyModel
		/// shows for a link to this object.
		/// </summary>
		public System.String PropertyMacthName {get; set;}
        
		/// <summary>
		/// Fallback key for the secSyncMatchDef stub in GetBusinessObject.
		/// </summary>
		public System.Guid? GuidSyncMatchDef {get; set;}
        
		public System.Int32? Bytes {get; set;}

        /// <summary>
        /// With Bytes 12 and no override this reads "12"; with Bytes unset and no override it reads
        /// "".
        /// </summary>
        public string BytesText
        {
            get
            {
                if (string.IsNullOrEmpty(_BytesText))
                {
                    if ((this.Bytes.HasValue))
                    {
                        return Bytes.ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return this._BytesText;
                }
            }
            set { this._BytesText = value; }
        }
        
		public System.DateTime? CreatedDate {get; set;}

        public string CreatedDateText
        {
            get
            {
                if ((this.CreatedDate.HasValue))
                {
                    // The time part is dropped and the current culture sets the pattern.
                    return CreatedDate.Value.ToShortDateString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Null or empty text leaves CreatedDate unchanged. Unparseable text throws
                // FormatException.
                if (!String.IsNullOrEmpty(value)) CreatedDate = System.Convert.ToDateTime(value);
            }
        }
        
		public System.DateTime? UpdatedDate {get; set;}

        public string UpdatedDateText
        {
            get
            {
                if ((this.UpdatedDate.HasValue))
                {
                    // The "s" pattern keeps the time to the second.
                    return UpdatedDate.Value.ToString("s");
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Same rules as the CreatedDateText setter.
                if (!String.IsNullOrEmpty(value)) UpdatedDate = System.Convert.ToDateTime(value);
            }
        }
        
		public System.Guid? FksecSyncMatchDef {get; set;}

        /// <summary>
        /// Name of the linked match definition, filled by Bind only.
        /// </summary>
        public System.String FksecSyncMatchDefText {get; set;}

        #endregion Domain properties encapsulation for type secSyncMatchDefProp

        #region Update and Produce BusinessObject methods
        
		/// <summary>
		/// Every listed value is overwritten, nulls included. FksecSyncMatchDef, its text and the
		/// BytesText override are not copied.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.Api.Models.secSyncMatchDefProps.secSyncMatchDefPropModel model)
		{
					
			GuidSyncMacthDefProp = model.GuidSyncMacthDefProp;
					
			PropertyMacthName = model.PropertyMacthName;
					
			GuidSyncMatchDef = model.GuidSyncMatchDef;
					
			Bytes = model.Bytes;
					
			CreatedDate = model.CreatedDate;
					
			UpdatedDate = model.UpdatedDate;
			
		}
		
		/// <summary>
		/// Creates a new business object on each call, independent of BusinessObjectObject.
		/// </summary>
		public SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp GetBusinessObject()
		{
			SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp resultObj = new SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp();                     
			
			if ((GuidSyncMacthDefProp.HasValue)) resultObj.GuidSyncMacthDefProp = GuidSyncMacthDefProp.Value;
			
			// Only the copy sent out is trimmed and stripped of tabs, so " a\tb" gives "ab" while
			// PropertyMacthName here stays as typed.
			if (!(PropertyMacthName == null)) resultObj.PropertyMacthName = PropertyMacthName.Trim().Replace("\t", string.Empty);
			
			if ((GuidSyncMatchDef.HasValue)) resultObj.GuidSyncMatchDef = GuidSyncMatchDef;
			
			if ((Bytes.HasValue)) resultObj.Bytes = Bytes;
			
			if ((CreatedDate.HasValue)) if ((CreatedDate.HasValue)) resultObj.CreatedDate = CreatedDate.Value;
			
			if ((UpdatedDate.HasValue)) if ((UpdatedDate.HasValue)) resultObj.UpdatedDate = UpdatedDate.Value;
			
			// With FksecSyncMatchDef empty and GuidSyncMatchDef G, FksecSyncMatchDef becomes G on
			// this model and the stub is keyed G. When both hold different values, the stub uses
			// the Fk value and resultObj.GuidSyncMatchDef keeps the other.
			if (FksecSyncMatchDef.HasValue || GuidSyncMatchDef.HasValue)
			{
				if (GuidSyncMatchDef.HasValue && !FksecSyncMatchDef.HasValue) FksecSyncMatchDef = GuidSyncMatchDef;
				resultObj.secSyncMatchDef = new SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDef(){GuidSyncMatchDef = FksecSyncMatchDef.Value };
			}
			
			
			return resultObj;
		}
		
		/// <summary>
		/// The source goes into BusinessObjectObject. The key is copied even when null, the rest
		/// only when present.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secSyncMatchDefProp businessObject)
		{
			BusinessObjectObject = businessObject;
					
			GuidSyncMacthDefProp = businessObject.GuidSyncMacthDefProp;
					
			// A null name on the source leaves the current PropertyMacthName in place.
			if (!(businessObject.PropertyMacthName == null)) PropertyMacthName = businessObject.PropertyMacthName;
					
			if ((businessObject.GuidSyncMatchDef.HasValue)) GuidSyncMatchDef = businessObject.GuidSyncMatchDef;
					
			if ((businessObject.Bytes.HasValue)) Bytes = businessObject.Bytes;
					
			if ((businessObject.CreatedDate.HasValue)) CreatedDate = businessObject.CreatedDate;
					
			if ((businessObject.UpdatedDate.HasValue)) UpdatedDate = businessObject.UpdatedDate;
				
			
			// Skipped when the link is not loaded, so FksecSyncMatchDef and its text keep earlier
			// values.
			if ((businessObject.secSyncMatchDef != null))
			{
				if ((businessObject.secSyncMatchDef != null))
					FksecSyncMatchDefText = (businessObject.secSyncMatchDef.Name != null) ? businessObject.secSyncMatchDef.Name.ToString() : "";
				else
					FksecSyncMatchDefText = "";
				
                // The key is taken from the linked match definition, not from GuidSyncMatchDef.
                FksecSyncMatchDef = (businessObject.secSyncMatchDef != null) ? businessObject.secSyncMatchDef.GuidSyncMatchDef : new Guid?();      
			}
		}
	    
		#endregion Update and Produce BusinessObject methods
	}
}
