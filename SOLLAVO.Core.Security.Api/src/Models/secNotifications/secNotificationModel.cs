/*
 * Carries a notification between the API and its business object. The constructor or
 * Bind(businessObject) loads it, and GetBusinessObject builds a new object whose text fields are
 * trimmed and stripped of tabs. Two key pairs link the notification to a module and to a priority.
 * For each pair the Fk key wins when set; otherwise the plain key is used and copied into the Fk
 * key. The Fk display texts are filled only when loading from a business object.
 */
using SOLLAVO.Core.Common.Entities.Metadata;

using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secNotifications
{
	public class secNotificationModel : SOLLAVO.Core.Api.Models.ModelBase
	{
		public secNotificationModel(SOLLAVO.Core.Security.BusinessObjects.secNotification resultObj)
		{
			Bind(resultObj);
		}

		public secNotificationModel()
		{
		}
		/// <summary>
		/// A null GuidNotification yields an empty Id. Null or empty text clears GuidNotification;
		/// Guid.Parse throws on malformed text.
		/// </summary>
		public override string Id { get { return GuidNotification.ToString(); } set { GuidNotification = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } }

		/// <summary>
		/// Display text is Title, or empty when Title is null.
		/// </summary>
		public override string ToString()
		{
			if (Title is string)
				return Title.ToString();
			return "";
		}

		[SystemProperty]
		public Guid? GuidNotification { get; set; }
		public Guid? ToUser { get; set; }
		public Guid? GuidNotificationPriority { get; set; }
		public string Title { get; set; }
		public string Body { get; set; }
		public string Priority { get; set; }
		public string Sound { get; set; }
		public string ToCustom { get; set; }
		public Guid? GuidModule { get; set; }
		public string UriActionIOS { get; set; }
		public string UriActionAndroid { get; set; }
		public string UriActionWeb { get; set; }
		public Guid? FksecModule { get; set; }
		public string FksecModuleText { get; set; }
		public Guid? FksecNotificationPriority { get; set; }
		public string FksecNotificationPriorityText { get; set; }

		/// <summary>
		/// Copies the twelve plain fields; the two Fk keys and their display texts keep this
		/// instance's values.
		/// </summary>
		public void Bind(secNotificationModel model)
		{
			GuidNotification = model.GuidNotification;
			ToUser = model.ToUser;
			GuidNotificationPriority = model.GuidNotificationPriority;
			Title = model.Title;
			Body = model.Body;
			Priority = model.Priority;
			Sound = model.Sound;
			ToCustom = model.ToCustom;
			GuidModule = model.GuidModule;
			UriActionIOS = model.UriActionIOS;
			UriActionAndroid = model.UriActionAndroid;
			UriActionWeb = model.UriActionWeb;
		}

		public SOLLAVO.Core.Security.BusinessObjects.secNotification GetBusinessObject()
		{
			var result = new SOLLAVO.Core.Security.BusinessObjects.secNotification();
			
					if(GuidNotification is Guid) result.GuidNotification = GuidNotification.Value; 
			if(ToUser is Guid) result.ToUser = (Guid)ToUser; 
			if(GuidNotificationPriority is Guid) result.GuidNotificationPriority = (Guid)GuidNotificationPriority; 
			// Each text field is trimmed, then its inner tabs are removed, so ' a\tb ' becomes
			// 'ab'; null fields stay unset on the result.
			if(Title is string) result.Title = Title.Trim().Replace("\t", string.Empty);
			if(Body is string) result.Body = Body.Trim().Replace("\t", string.Empty);
			if(Priority is string) result.Priority = Priority.Trim().Replace("\t", string.Empty);
			if(Sound is string) result.Sound = Sound.Trim().Replace("\t", string.Empty);
			if(ToCustom is string) result.ToCustom = ToCustom.Trim().Replace("\t", string.Empty);
			if(GuidModule is Guid) result.GuidModule = (Guid)GuidModule; 
			if(UriActionIOS is string) result.UriActionIOS = UriActionIOS.Trim().Replace("\t", string.Empty);
			if(UriActionAndroid is string) result.UriActionAndroid = UriActionAndroid.Trim().Replace("\t", string.Empty);
			if(UriActionWeb is string) result.UriActionWeb = UriActionWeb.Trim().Replace("\t", string.Empty);
			// Example: GuidModule = A and FksecModule = B give result.GuidModule = A but a
			// result.secModule keyed by B. With FksecModule null, FksecModule is set to A and the
			// link uses A.
			if (FksecModule is Guid || GuidModule is Guid )
			{
				if(GuidModule is Guid && !(FksecModule is Guid)) FksecModule = GuidModule;

				result.secModule = new SOLLAVO.Core.Security.BusinessObjects.secModule(){ GuidModule = (Guid) FksecModule};
			}
			// The priority link follows the same rule independently; the Priority text is carried
			// separately from this key.
			if (FksecNotificationPriority is Guid || GuidNotificationPriority is Guid )
			{
				if(GuidNotificationPriority is Guid && !(FksecNotificationPriority is Guid)) FksecNotificationPriority = GuidNotificationPriority;

				result.secNotificationPriority = new SOLLAVO.Core.Security.BusinessObjects.secNotificationPriority(){ GuidNotificationPriority = (Guid) FksecNotificationPriority};
			}

			return result;
		}

		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secNotification businessObject)
		{
			BusinessObjectObject = businessObject;
			
					GuidNotification = businessObject.GuidNotification;
			// Only non-null source values overwrite, so a model bound twice keeps earlier values
			// wherever the second source has nulls.
			if(!(businessObject.ToUser is null)) ToUser = businessObject.ToUser.Value;
			if(!(businessObject.GuidNotificationPriority is null)) GuidNotificationPriority = businessObject.GuidNotificationPriority.Value;
			if(!(businessObject.Title is null)) Title = businessObject.Title;
			if(!(businessObject.Body is null)) Body = businessObject.Body;
			if(!(businessObject.Priority is null)) Priority = businessObject.Priority;
			if(!(businessObject.Sound is null)) Sound = businessObject.Sound;
			if(!(businessObject.ToCustom is null)) ToCustom = businessObject.ToCustom;
			if(!(businessObject.GuidModule is null)) GuidModule = businessObject.GuidModule.Value;
			if(!(businessObject.UriActionIOS is null)) UriActionIOS = businessObject.UriActionIOS;
			if(!(businessObject.UriActionAndroid is null)) UriActionAndroid = businessObject.UriActionAndroid;
			if(!(businessObject.UriActionWeb is null)) UriActionWeb = businessObject.UriActionWeb;
			if (!(businessObject.secModule is null))
			{
				// Display text for the module link comes from its Name, or is empty when Name is
				// null.
				FksecModuleText = businessObject.secModule.Name is string ? businessObject.secModule.Name.ToString() : "";
				FksecModule = businessObject.secModule.GuidModule;
			}
			if (!(businessObject.secNotificationPriority is null))
			{
				// The priority link takes its display text from the priority's Name in the same
				// way.
				FksecNotificationPriorityText = businessObject.secNotificationPriority.Name is string ? businessObject.secNotificationPriority.Name.ToString() : "";
				FksecNotificationPriority = businessObject.secNotificationPriority.GuidNotificationPriority;
			}
		}
	}
}
