/*
 * Converts a notification priority between the API model and its business object. The model holds
 * only the key and a required Name, which is trimmed and stripped of tabs in both directions.
 */
using SOLLAVO.Core.Common.Entities.Metadata;

using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secNotificationPriorities
{
	public class secNotificationPriorityModel : SOLLAVO.Core.Api.Models.ModelBase
	{
		public secNotificationPriorityModel(SOLLAVO.Core.Security.BusinessObjects.secNotificationPriority resultObj)
		{
			Bind(resultObj);
		}

		public secNotificationPriorityModel()
		{
		}
		/// <summary>
		/// Null or empty text clears GuidNotificationPriority; Guid.Parse throws on malformed text
		/// before anything is stored.
		/// </summary>
		public override string Id { get { return GuidNotificationPriority.ToString(); } set { GuidNotificationPriority = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } }

		/// <summary>
		/// Display text is Name, or empty when Name is null.
		/// </summary>
		public override string ToString()
		{
			if (Name is string)
				return Name.ToString();
			return "";
		}

		[SystemProperty]
		public Guid? GuidNotificationPriority { get; set; }
        [Required]
		public string Name { get; set; }

		/// <summary>
		/// Copies both fields from another model.
		/// </summary>
		public void Bind(secNotificationPriorityModel model)
		{
			GuidNotificationPriority = model.GuidNotificationPriority;
			Name = model.Name;
		}

		public SOLLAVO.Core.Security.BusinessObjects.secNotificationPriority GetBusinessObject()
		{
			var result = new SOLLAVO.Core.Security.BusinessObjects.secNotificationPriority();
			
					if(GuidNotificationPriority is Guid) result.GuidNotificationPriority = GuidNotificationPriority.Value; 
			// A null Name is skipped, leaving the new object's Name at its default.
			if(Name is string) result.Name = Name.Trim().Replace("\t", string.Empty);
			return result;
		}

		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secNotificationPriority businessObject)
		{
			BusinessObjectObject = businessObject;
			
					GuidNotificationPriority = businessObject.GuidNotificationPriority;
			// Name is always assigned: a null source Name becomes an empty string, and ' a\tb '
			// becomes 'ab'.
			Name = (businessObject.Name is string ? businessObject.Name.Trim().Replace("\t", string.Empty) : "");
		}
	}
}
