/*
 * Maps a module user record between the API and its business object: Bind(businessObject) loads it
 * and GetBusinessObject builds a fresh object from the model. Two foreign key pairs, FksecModule
 * and FksecUser, pick the module and user the outgoing object refers to. Their display texts are
 * filled only on load. The notification counts have text views in which override text, when set,
 * hides the number.
 */
using SOLLAVO.Core.Common.Entities.Metadata;

using System;

namespace SOLLAVO.Core.Security.Api.Models.secModuleUsers
{
	public class secModuleUserModel : SOLLAVO.Core.Api.Models.ModelBase
	{
		public secModuleUserModel(SOLLAVO.Core.Security.BusinessObjects.secModuleUser resultObj)
		{
			Bind(resultObj);
		}

		public secModuleUserModel()
		{
		}
		/// <summary>
		/// Reading Id gives an empty string when GuidModuleUser is null. Null or empty text clears
		/// GuidModuleUser; Guid.Parse throws on malformed text.
		/// </summary>
		public override string Id { get { return GuidModuleUser.ToString(); } set { GuidModuleUser = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } }

		public override string ToString()
		{
			if (AppNotificationToken is string)
				return AppNotificationToken.ToString();
			return "";
		}

		[SystemProperty]
		public Guid? GuidModuleUser { get; set; }
		public Guid? GuidModule { get; set; }
		public Guid? GuidUser { get; set; }
		public string AppNotificationToken { get; set; }
		/// <summary>
		/// Override text for NewNotificationsText; while it is null or empty the getter falls back
		/// to the count.
		/// </summary>
		public string _NewNotificationsText  =  null;

		public int? NewNotifications { get; set; }
		/// <summary>
		/// Example: NewNotifications = 3 with no override reads "3"; setting the text to "many"
		/// reads "many" whatever the count; with neither set the result is empty.
		/// </summary>
		public string NewNotificationsText
		{
			get
			{
				if (string.IsNullOrEmpty(_NewNotificationsText))
				{
					if (NewNotifications.HasValue)
						return NewNotifications.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _NewNotificationsText;
				}
			}
			set { _NewNotificationsText = value; }
		}
		/// <summary>
		/// Same override rule as _NewNotificationsText, applied to TotalNotifications.
		/// </summary>
		public string _TotalNotificationsText  =  null;

		public int? TotalNotifications { get; set; }
		public string TotalNotificationsText
		{
			get
			{
				if (string.IsNullOrEmpty(_TotalNotificationsText))
				{
					if (TotalNotifications.HasValue)
						return TotalNotifications.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _TotalNotificationsText;
				}
			}
			set { _TotalNotificationsText = value; }
		}
		public Guid? FksecModule { get; set; }
		public string FksecModuleText { get; set; }
		public Guid? FksecUser { get; set; }
		public string FksecUserText { get; set; }

		/// <summary>
		/// Copies the six plain fields only; the Fk keys and their display texts stay as they were
		/// on this instance.
		/// </summary>
		public void Bind(secModuleUserModel model)
		{
			GuidModuleUser = model.GuidModuleUser;
			GuidModule = model.GuidModule;
			GuidUser = model.GuidUser;
			AppNotificationToken = model.AppNotificationToken;
			NewNotifications = model.NewNotifications;
			TotalNotifications = model.TotalNotifications;
		}

		public SOLLAVO.Core.Security.BusinessObjects.secModuleUser GetBusinessObject()
		{
			var result = new SOLLAVO.Core.Security.BusinessObjects.secModuleUser();
			
					if(GuidModuleUser is Guid) result.GuidModuleUser = GuidModuleUser.Value; 
			if(GuidModule is Guid) result.GuidModule = (Guid)GuidModule; 
			if(GuidUser is Guid) result.GuidUser = (Guid)GuidUser; 
			// Trims, then removes inner tabs, so ' a\tb ' becomes 'ab'.
			if(AppNotificationToken is string) result.AppNotificationToken = AppNotificationToken.Trim().Replace("\t", string.Empty);
			if(NewNotifications is int) result.NewNotifications = (int)NewNotifications; 
			if(TotalNotifications is int) result.TotalNotifications = (int)TotalNotifications; 
			// Each link is built from its Fk key when set, otherwise from the plain key, which is
			// then copied into the Fk key on this model. With GuidModule = A and FksecModule null,
			// both end as A and result.secModule carries A.
			if (FksecModule is Guid || GuidModule is Guid )
			{
				if(GuidModule is Guid && !(FksecModule is Guid)) FksecModule = GuidModule;

				result.secModule = new SOLLAVO.Core.Security.BusinessObjects.secModule(){ GuidModule = (Guid) FksecModule};
			}
			// The user link follows the same rule, independently of the module link.
			if (FksecUser is Guid || GuidUser is Guid )
			{
				if(GuidUser is Guid && !(FksecUser is Guid)) FksecUser = GuidUser;

				result.secUser = new SOLLAVO.Core.Security.BusinessObjects.secUser(){ GuidUser = (Guid) FksecUser};
			}

			return result;
		}

		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secModuleUser businessObject)
		{
			BusinessObjectObject = businessObject;
			
					GuidModuleUser = businessObject.GuidModuleUser;
			// Only non-null source values overwrite, so earlier values on a reused model survive a
			// null.
			if(!(businessObject.GuidModule is null)) GuidModule = businessObject.GuidModule.Value;
			if(!(businessObject.GuidUser is null)) GuidUser = businessObject.GuidUser.Value;
			if(!(businessObject.AppNotificationToken is null)) AppNotificationToken = businessObject.AppNotificationToken;
			if(!(businessObject.NewNotifications is null)) NewNotifications = businessObject.NewNotifications.Value;
			if(!(businessObject.TotalNotifications is null)) TotalNotifications = businessObject.TotalNotifications.Value;
			if (!(businessObject.secModule is null))
			{
				// FksecModuleText is the related module's Name, or empty when that Name is null.
				FksecModuleText = businessObject.secModule.Name is string ? businessObject.secModule.Name.ToString() : "";
				FksecModule = businessObject.secModule.GuidModule;
			}
			if (!(businessObject.secUser is null))
			{
				// FksecUserText is taken from the related user's UserName in the same way.
				FksecUserText = businessObject.secUser.UserName is string ? businessObject.secUser.UserName.ToString() : "";
				FksecUser = businessObject.secUser.GuidUser;
			}
		}
	}
}
