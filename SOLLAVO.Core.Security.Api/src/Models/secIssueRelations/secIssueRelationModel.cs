/*
 * Maps a secIssueRelation entity, which links an issue to another issue with a status, to and from
 * a flat model with nullable fields. Bind(secIssueRelation) fills the model from an entity and
 * keeps that entity in BusinessObjectObject. It also reads the titles and keys of both issues and
 * of the status into the Fk pairs. GetBusinessObject builds a new entity from the set fields,
 * turning those keys into reference objects that carry only a key. Bind(secIssueRelationModel)
 * copies the data fields from another model.
 */
namespace SOLLAVO.Core.Security.Api.Models.secIssueRelations
{
	using System;
	using Newtonsoft.Json;	
	using System.ComponentModel.DataAnnotations;
	using SOLLAVO.Core.Api.Models;
	using SOLLAVO.Core.Common.Entities;
	using SOLLAVO.Core.Common.Entities.Metadata;
	using SOLLAVO.Core.Security.BusinessObjects;

	public class secIssueRelationModel : ModelBase
	{
		/// <summary>
		/// Text overrides that win over the formatted IsDeleted and Bytes values while not null or
		/// empty.
		/// </summary>
		public string _IsDeletedText = null;
		public string _BytesText = null;

		public secIssueRelationModel(secIssueRelation resultObj)
		{
			Bind(resultObj);
		}

		public secIssueRelationModel()
		{
		}
	
		/// <summary>
		/// Reading with no GuidIssueRelation gives an empty string. Null or empty text clears the
		/// key, and Guid.Parse throws on malformed text.
		/// </summary>
		public override string Id
		{
			get { return GuidIssueRelation.ToString(); }
			set { GuidIssueRelation = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
		}

		/// <summary>
		/// Shows Bytes as text, for example "128", or an empty string when Bytes is null.
		/// </summary>
		public override string ToString()
		{
			if (Bytes != null)
				return (Bytes).ToString();
			else
				return "";
		}
	
		[SystemProperty]
        	public Guid? GuidIssueRelation { get; set; } 
            
        	public DateTime? CreatedDate { get; set; } 
            
		/// <summary>
		/// Reads as a short date without the time. Null or empty text leaves CreatedDate unchanged,
		/// and Convert.ToDateTime throws on unparsable text.
		/// </summary>
		public String CreatedDateText
		{
				get
				{
					if(CreatedDate.HasValue)
						return CreatedDate.Value.ToShortDateString();
					else
						return String.Empty;
				}

				set
				{
					if(!string.IsNullOrEmpty(value))
						CreatedDate = Convert.ToDateTime(value);
				}
		}
	
		public Guid? CreatedBy { get; set; }
    
        	public Boolean? IsDeleted { get; set; } 
            
		/// <summary>
		/// Without an override this reads "True" or "False", or empty; setting text never changes
		/// IsDeleted.
		/// </summary>
		public String IsDeletedText
		{
				get
				{
					if(string.IsNullOrEmpty(_IsDeletedText))
					{
						if(IsDeleted.HasValue)
							return IsDeleted.ToString();
						else
							return String.Empty;
					}
					else
					{
						return _IsDeletedText;
					}
				}

				set
				{
					_IsDeletedText = value;
				}
		}
	
		public Guid? GuidIssue { get; set; }
	
		public Guid? GuidIssueOther { get; set; }
	
		public Guid? GuidStatus { get; set; }
    
        	public Int32? Bytes { get; set; } 
            
		/// <summary>
		/// The stored text wins while non-empty; otherwise Bytes is formatted. Setting never
		/// updates Bytes.
		/// </summary>
		public String BytesText
		{
				get
				{
					if(string.IsNullOrEmpty(_BytesText))
					{
						if(Bytes.HasValue)
							return Bytes.ToString();
						else
							return String.Empty;
					}
					else
					{
						return _BytesText;
					}
				}

				set
				{
					_BytesText = value;
				}
		}

        	public DateTime? UpdatedDate { get; set; } 
            
		/// <summary>
		/// The sortable "s" pattern keeps the time; null or empty text is ignored.
		/// </summary>
		public String UpdatedDateText
		{
				get
				{
					if(UpdatedDate.HasValue)
						return UpdatedDate.Value.ToString("s");
					else
						return String.Empty;
				}

				set
				{
					if(!string.IsNullOrEmpty(value))
						UpdatedDate = Convert.ToDateTime(value);
				}
		}
	
		public Guid? FksecIssue { get; set; } 
	
		public String FksecIssueText {get;set;}
	
		public Guid? FksecIssueOther { get; set; } 
	
		public String FksecIssueOtherText {get;set;}
	
		public Guid? FksecReusableStatus { get; set; } 
	
		public String FksecReusableStatusText {get;set;}
	
		/// <summary>
		/// Copies the nine data properties; the Fk keys, their text and the overrides keep this
		/// model's own values.
		/// </summary>
		public void Bind(secIssueRelationModel model)
		{
			GuidIssueRelation = model.GuidIssueRelation;
			CreatedDate = model.CreatedDate;
			CreatedBy = model.CreatedBy;
			IsDeleted = model.IsDeleted;
			GuidIssue = model.GuidIssue;
			GuidIssueOther = model.GuidIssueOther;
			GuidStatus = model.GuidStatus;
			Bytes = model.Bytes;
			UpdatedDate = model.UpdatedDate;
		}

		/// <summary>
		/// Only fields that have a value are copied, so unset ones keep the entity's defaults.
		/// </summary>
		public secIssueRelation GetBusinessObject()
        {
            secIssueRelation result = new secIssueRelation();
			if(GuidIssueRelation.HasValue)				
				result.GuidIssueRelation = GuidIssueRelation.Value;			
			
			if(CreatedDate.HasValue)
				if(CreatedDate.HasValue)
					result.CreatedDate = CreatedDate.Value;
			if(CreatedBy.HasValue)
				result.CreatedBy = CreatedBy.Value;
			if(IsDeleted.HasValue)
				result.IsDeleted = IsDeleted.Value;
			if(GuidIssue.HasValue)
				result.GuidIssue = GuidIssue.Value;
			if(GuidIssueOther.HasValue)
				result.GuidIssueOther = GuidIssueOther.Value;
			if(GuidStatus.HasValue)
				result.GuidStatus = GuidStatus.Value;
			if(Bytes.HasValue)
				result.Bytes = Bytes.Value;
			if(UpdatedDate.HasValue)
				if(UpdatedDate.HasValue)
					result.UpdatedDate = UpdatedDate.Value;
				// Runs on every call, not only when UpdatedDate is set. FksecIssue wins over
				// GuidIssue and is filled from it when only GuidIssue is set, which changes the
				// model. Example: GuidIssue = A and FksecIssue = B give result.GuidIssue A but a
				// secIssue keyed B.
				if (FksecIssue.HasValue || GuidIssue.HasValue)
				{	if (GuidIssue.HasValue && !FksecIssue.HasValue)
						FksecIssue = GuidIssue;

					result.secIssue = new SOLLAVO.Core.Security.BusinessObjects.secIssue()
					{
						GuidIssue = FksecIssue.Value
					};
				}

				// The other issue is also a secIssue, stored in secIssueOther; FksecIssueOther
				// wins over GuidIssueOther in the same way.
				if (FksecIssueOther.HasValue || GuidIssueOther.HasValue)
				{	if (GuidIssueOther.HasValue && !FksecIssueOther.HasValue)
						FksecIssueOther = GuidIssueOther;

					result.secIssueOther = new SOLLAVO.Core.Security.BusinessObjects.secIssue()
					{
						GuidIssue = FksecIssueOther.Value
					};
				}

				// The status key becomes the GuidReusableCatalogValue of a
				// secReusableCatalogValue; FksecReusableStatus wins over GuidStatus.
				if (FksecReusableStatus.HasValue || GuidStatus.HasValue)
				{	if (GuidStatus.HasValue && !FksecReusableStatus.HasValue)
						FksecReusableStatus = GuidStatus;

					result.secReusableStatus = new SOLLAVO.Core.Security.BusinessObjects.secReusableCatalogValue()
					{
						GuidReusableCatalogValue = FksecReusableStatus.Value
					};
				}

            return result;
        }

        /// <summary>
        /// A null value on the entity leaves the model's current value in place; only
        /// GuidIssueRelation is copied unconditionally.
        /// </summary>
        public void Bind(secIssueRelation businessObject)
        {
            this.BusinessObjectObject = businessObject;			
			GuidIssueRelation = businessObject.GuidIssueRelation;
			if(businessObject.CreatedDate.HasValue)
				CreatedDate = businessObject.CreatedDate.Value;
			if(businessObject.CreatedBy.HasValue)
				CreatedBy = businessObject.CreatedBy.Value;
			if(businessObject.IsDeleted.HasValue)
				IsDeleted = businessObject.IsDeleted.Value;
			if(businessObject.GuidIssue.HasValue)
				GuidIssue = businessObject.GuidIssue.Value;
			if(businessObject.GuidIssueOther.HasValue)
				GuidIssueOther = businessObject.GuidIssueOther.Value;
			if(businessObject.GuidStatus.HasValue)
				GuidStatus = businessObject.GuidStatus.Value;
			if(businessObject.Bytes.HasValue)
				Bytes = businessObject.Bytes.Value;
			if(businessObject.UpdatedDate.HasValue)
				UpdatedDate = businessObject.UpdatedDate.Value;
						// Each linked object that is present gives its key to the Fk property and
						// its title to the text, or an empty string when the title is null.
						if(businessObject.secIssue != null)
			{
				FksecIssueText = businessObject.secIssue.Title != null ? (businessObject.secIssue.Title).ToString() : "";
				FksecIssue = businessObject.secIssue.GuidIssue;
			}

			if(businessObject.secIssueOther != null)
			{
				FksecIssueOtherText = businessObject.secIssueOther.Title != null ? (businessObject.secIssueOther.Title).ToString() : "";
				FksecIssueOther = businessObject.secIssueOther.GuidIssue;
			}

			if(businessObject.secReusableStatus != null)
			{
				FksecReusableStatusText = businessObject.secReusableStatus.Title != null ? (businessObject.secReusableStatus.Title).ToString() : "";
				FksecReusableStatus = businessObject.secReusableStatus.GuidReusableCatalogValue;
			}

		
		}
	}
}
