/*
 * Carries a user device record between the API and its business object. The constructor or
 * Bind(businessObject) fills the model from a loaded object, and GetBusinessObject builds a new
 * object from the model's values. Text fields are trimmed and stripped of tabs on the way out. The
 * FksecModuleUser key decides which related user the outgoing object points at.
 */
using SOLLAVO.Core.Common.Entities.Metadata;

using System;

namespace SOLLAVO.Core.Security.Api.Models.secModuleUserDevices
{
	public class secModuleUserDeviceModel : SOLLAVO.Core.Api.Models.ModelBase
	{
		public secModuleUserDeviceModel(SOLLAVO.Core.Security.BusinessObjects.secModuleUserDevice resultObj)
		{
			Bind(resultObj);
		}

		public secModuleUserDeviceModel()
		{
		}
		/// <summary>
		/// Reading Id when GuidModuleUserDevice is null gives an empty string. Null or empty text
		/// clears GuidModuleUserDevice; Guid.Parse throws on malformed text.
		/// </summary>
		public override string Id { get { return GuidModuleUserDevice.ToString(); } set { GuidModuleUserDevice = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } }

		/// <summary>
		/// Display text is the OS value, or an empty string when OS is null.
		/// </summary>
		public override string ToString()
		{
			if (OS is string)
				return OS.ToString();
			return "";
		}

		[SystemProperty]
		public Guid? GuidModuleUserDevice { get; set; }
		public Guid? GuidModuleUser { get; set; }
		public string OS { get; set; }
		public string AppFirebaseNotificationToken { get; set; }
		public string DeviceID { get; set; }
		public Guid? FksecModuleUser { get; set; }
		public string FksecModuleUserText { get; set; }

		/// <summary>
		/// Copies the five plain fields from another model; FksecModuleUser and FksecModuleUserText
		/// keep this instance's values.
		/// </summary>
		public void Bind(secModuleUserDeviceModel model)
		{
			GuidModuleUserDevice = model.GuidModuleUserDevice;
			GuidModuleUser = model.GuidModuleUser;
			OS = model.OS;
			AppFirebaseNotificationToken = model.AppFirebaseNotificationToken;
			DeviceID = model.DeviceID;
		}

		public SOLLAVO.Core.Security.BusinessObjects.secModuleUserDevice GetBusinessObject()
		{
			var result = new SOLLAVO.Core.Security.BusinessObjects.secModuleUserDevice();
			
					if(GuidModuleUserDevice is Guid) result.GuidModuleUserDevice = GuidModuleUserDevice.Value; 
			if(GuidModuleUser is Guid) result.GuidModuleUser = (Guid)GuidModuleUser; 
			// Trim runs before the tab removal, so ' a\tb ' becomes 'ab'; a null OS leaves the
			// result's OS unset.
			if(OS is string) result.OS = OS.Trim().Replace("\t", string.Empty);
			if(AppFirebaseNotificationToken is string) result.AppFirebaseNotificationToken = AppFirebaseNotificationToken.Trim().Replace("\t", string.Empty);
			if(DeviceID is string) result.DeviceID = DeviceID.Trim().Replace("\t", string.Empty);
			// A related user is attached when either key is set; FksecModuleUser wins when both
			// are present, and when only GuidModuleUser is set it is also written into
			// FksecModuleUser on this model.
			if (FksecModuleUser is Guid || GuidModuleUser is Guid )
			{
				if(GuidModuleUser is Guid && !(FksecModuleUser is Guid)) FksecModuleUser = GuidModuleUser;

				result.secModuleUser = new SOLLAVO.Core.Security.BusinessObjects.secModuleUser(){ GuidModuleUser = (Guid) FksecModuleUser};
			}

			return result;
		}

		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secModuleUserDevice businessObject)
		{
			BusinessObjectObject = businessObject;
			
					GuidModuleUserDevice = businessObject.GuidModuleUserDevice;
			// Null source values are skipped, so a model bound a second time keeps its earlier
			// values for those fields.
			if(!(businessObject.GuidModuleUser is null)) GuidModuleUser = businessObject.GuidModuleUser.Value;
			if(!(businessObject.OS is null)) OS = businessObject.OS;
			if(!(businessObject.AppFirebaseNotificationToken is null)) AppFirebaseNotificationToken = businessObject.AppFirebaseNotificationToken;
			if(!(businessObject.DeviceID is null)) DeviceID = businessObject.DeviceID;
			if (!(businessObject.secModuleUser is null))
			{
				FksecModuleUserText = businessObject.secModuleUser.AppNotificationToken is string ? businessObject.secModuleUser.AppNotificationToken.ToString() : "";
				FksecModuleUser = businessObject.secModuleUser.GuidModuleUser;
			}
		}
	}
}
