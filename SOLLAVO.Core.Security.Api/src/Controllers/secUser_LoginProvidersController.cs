/*
 * Exposes create, bulk-create, read, count, update and delete operations for records linking a
 * user to a login provider, and hands each one to the singleton secUser_LoginProvidersBR. Results
 * are wrapped with ResolveApiResponse, and REST and non-REST callers get different response
 * shapes. Read paths run through GetByForShow, which loads business objects and binds them into
 * models. It places those models in a UI model built by GetContextModel, then lets Showing apply
 * layout hooks. The UI model's property metadata comes from GetProperties, which builds the list
 * once and caches it in _properties for the controller instance. Writes convert each incoming
 * model with GetBusinessObject before calling the business layer.
 */
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secUser_LoginProviders;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using SOLLAVO.Core.Data;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// The route tokens expand to the area and the controller name without its Controller suffix,
	/// so actions resolve under SOLLAVOCoreSecurity/secUser_LoginProviders. Every method except
	/// Validations carries ApiExplorerSettings(IgnoreApi = true), which keeps it out of generated
	/// API descriptions.
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secUser_LoginProvidersController : ControllerBase<secUser_LoginProvidersModel>
	{
		#region Virtual Events
		/// <summary>
		/// These UI hooks are overridden with empty bodies, so for this entity they add no behavior
		/// at filter display, export action creation, download, showing or UI settings time.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secUser_LoginProvidersModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secUser_LoginProvidersModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secUser_LoginProvidersModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secUser_LoginProvidersModel>> e) { }

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secUser_LoginProvidersModel>> e) { }

		/// <summary>
		/// Returns the result already held in the event arguments, so this controller adds no
		/// authorization rule of its own.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			return e.ValidResult;
		}
		#endregion

		#region Api Actions
		/// <summary>
		/// Creates the record through the business layer and shapes the reply by ReturnType. A null
		/// ReturnType gives success with no value. The exact string "key" gives only the new Id.
		/// Any other string, including "Key" in another case, gives the whole model.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<secUser_LoginProvidersModel> data, ContextRequest contextRequest)
		{
			var newBusinessObject = secUser_LoginProvidersBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
			if (data.ReturnType != null)
			{
				// The reply model is built from the object Create returned, not from the posted
				// model.
				var modelRes = new secUser_LoginProvidersModel(newBusinessObject);
				if (data.ReturnType == "key")
				{
					return ResolveApiResponse("success", null, null, modelRes.Id);

				}
				else
				{
					return ResolveApiResponse("success", null, null, modelRes
					);
				}
			}
			else
			{
				return ResolveApiResponse("success", null, null, null);
			}
		}

		/// <summary>
		/// Converts every item first, then hands the whole list to the business layer in one
		/// CreateBulk call, and returns no keys. An empty Items list is still passed through. A
		/// null Items throws NullReferenceException in the foreach before anything is created.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secUser_LoginProvidersModel> data, ContextRequest contextRequest)
		{
			var list = new List<secUser_LoginProviders>();
			foreach (var m in data.Items)
			{
				list.Add(m.GetBusinessObject());
			}
			secUser_LoginProvidersBR.Instance.CreateBulk(list, contextRequest);
			return ResolveApiResponse("success", null, null, null);
		}

		/// <summary>
		/// Delegates to GetByJson, which repairs an incomplete context before querying.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			// The context is replaced with GetContextRequest when it is null, lacks a Company or
			// lacks a User. For example, a context with Company set but User null is rebuilt. When
			// the context is null, the left side is already true, so the User read is skipped and
			// cannot throw.
			if (!(contextRequest is not null && contextRequest.Company is not null) || contextRequest.User is null)
			{
				contextRequest = GetContextRequest();
			}

			// Outside REST calls, exceptions propagate to the caller. REST calls turn them into a
			// JSON error object that contains a generic message.
			if (!IsRESTRequest)
			{
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			try
			{
				return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			catch (Exception)
			{
				return Json(new { result = "error", type = "exception", value = "An unexpected error occurred." });
			}


		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			// The filter reaches the business layer exactly as received, without the URL decoding
			// that GetByForShow applies, and the count becomes the response value.
			var count = secUser_LoginProvidersBR.Instance.GetCount(filter, contextRequest);
			return ResolveApiResponse("success", null, null, count);
		}


		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			// Passes dec = true, so id must already be plain Guid text, or the Guid constructor
			// throws FormatException. A record that is not found yields a success response whose
			// value is null.
			var model = GetByKey(id, contextRequest, true);
			return ResolveApiResponse("success", null, null, model);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secUser_LoginProvidersModel> models, ContextRequest contextRequest)
		{
			// Conversion happens before the try block, so a failure in GetBusinessObject escapes
			// to the caller instead of becoming an error response.
			var listBussinessObject = new List<secUser_LoginProviders>();
			foreach (var model in models)
			{
				listBussinessObject.Add(model.GetBusinessObject());
			}

			try
			{
				// All objects go to the business layer in one Delete call. REST callers then get a
				// success envelope, and other callers get the plain text ok.
				secUser_LoginProvidersBR.Instance.Delete(listBussinessObject, contextRequest);

				if (IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}
				return Content("ok");
			}
			catch (Exception ex)
			{
				// On failure, REST callers receive a fixed message, while other callers receive
				// the full exception text serialized as JSON.
				if (IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
				}

				return Json(ex.ToString());
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secUser_LoginProvidersModel> models, ContextRequest contextRequest)
		{
			var listBussinessObject = new List<secUser_LoginProviders>();
			foreach (var model in models)
			{
				listBussinessObject.Add(model.GetBusinessObject());
			}

			try
			{
				// When the request names specific properties, each object is saved with
				// UpdateAgile; otherwise it is saved with the full Update. This check runs inside
				// the try block, so a null context or a null CustomQuery throws
				// NullReferenceException and ends as the error response.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					// Objects are saved one at a time in list order. For example, if the third of
					// five throws, the first two have already been passed to the business layer
					// when the error is reported.
					foreach (var businessObject in listBussinessObject)
					{
						secUser_LoginProvidersBR.Instance.UpdateAgile(businessObject, contextRequest);
					}
				}
				else
				{
					foreach (var businessObject in listBussinessObject)
					{
						secUser_LoginProvidersBR.Instance.Update(businessObject, contextRequest);
					}
				}

				if (IsRESTRequest)
				{
					return ResolveApiResponse("success", null, null, null);
				}
				return Content("ok");
			}
			catch (Exception ex)
			{
				if (IsRESTRequest)
				{
					return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
				}

				return Json(ex.ToString());
			}
		}
		#endregion
		#region Code to Customize
		void Validations(secUser_LoginProvidersModel model)
		{
		}

		/// <summary>
		/// Hands back the given context unchanged and applies no check.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}

		/// <summary>
		/// Loads every record with an empty filter, sorted ascending by UrlProfile, and binds each
		/// one into a fresh model. The ContextRequest built here sets only the custom query, so no
		/// company or user from the current request is attached.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secUser_LoginProvidersModel> GetAll()
		{
			var res = secUser_LoginProvidersBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = secUser_LoginProvidersModel.PropertyNames.UrlProfile, SortDirection = SortDirection.Ascending } });
			var l = new List<secUser_LoginProvidersModel>();
			secUser_LoginProvidersModel item = null;
			foreach (var r in res)
			{
				item = new secUser_LoginProvidersModel();
				item.Bind(r);
				l.Add(item);
			}
			return l;
		}

		/// <summary>
		/// Shorthand for the full overload with no decryption and no id, so only specificProperties
		/// varies.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			return GetProperties(uiModel, false, null, specificProperties);
		}

		/// <summary>
		/// Builds the property metadata behind the UI model. Each field is added only when no
		/// specific properties were asked for, or when its name is in the list. The finished list
		/// is stored in _properties. Once stored, every later call on this controller instance
		/// returns that same list, whatever specificProperties, decripted or id it passes.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			// A null or empty specificProperties means all fields. For example, passing UserName
			// and Email yields just two definitions, with Order 101 and 105.
			var allFields = true;
			if (specificProperties is not null && specificProperties.Length > 0)
				allFields = false;



			var customProperties = new List<CustomProperty>();
			if (_properties == null)
			{
				var properties = new List<PropertyDefinition>();
				var keyString = GetRouteDataOrQueryParam("id");
				if (keyString is not null)
				{
					if (!decripted)
					{
						keyString = Utils.GetPropertyKey(keyString.Replace("-", "/"), "GuidUserLoginProvider");
					}
					else
					{
						if (id != null) keyString = id.Value.ToString();
					}
				}
				bool isRestContextEditOrNew = false;
				if (uiModel.ContextType == UIModelContextTypes.NewRecord || uiModel.ContextType == UIModelContextTypes.EditRecord || uiModel.ContextType == UIModelContextTypes.Update)
					isRestContextEditOrNew = true;

				// Each block starts a fresh customProperties list, so no two definitions share
				// custom entries.
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.UrlProfile))
				{
					customProperties = new List<CustomProperty>();
					// UrlProfile is the only definition marked IsDefaultProperty, and it is also
					// the field GetAll sorts by.
					properties.Add(new PropertyDefinition() { Order = 100, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.UrlProfile, MaxLength = 200, Nullable = true, IsDefaultProperty = true, SortBy = secUser_LoginProvidersModel.PropertyNames.UrlProfile, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.UserName))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 101, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.UserName, MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.UserName, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.FavoriteName))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 102, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.FavoriteName, MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.FavoriteName, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.FirstName))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 103, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.FirstName, MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.FirstName, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.LastName))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 104, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.LastName, MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.LastName, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.Email))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 105, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.Email, MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.Email, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.IsEmailValid))
				{
					customProperties = new List<CustomProperty>();
					// IsEmailValid is the only field carrying the UIDisplayVisibleOnly custom
					// entry.
					customProperties.Add(new CustomProperty() { Name = "UIDisplayVisibleOnly", Value = "true" });
					properties.Add(new PropertyDefinition() { Order = 106, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.IsEmailValid, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.IsEmailValid, TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.GuidUser))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 107, IsForeignKey = true, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.GuidUser, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.GuidUser, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.GuidUserLoginProvider))
				{
					customProperties = new List<CustomProperty>();
					// GuidUserLoginProvider is the record key: it is required, hidden by default
					// and tagged SystemProperties.Id. This matches the PropertyKeyName that
					// GetContextModel sets.
					properties.Add(new PropertyDefinition() { Order = 108, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.GuidUserLoginProvider, MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Id, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.GuidUserLoginProvider, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.GuidLoginProvider))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 109, IsForeignKey = true, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.GuidLoginProvider, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.GuidLoginProvider, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.IdUserProvider))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 110, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.IdUserProvider, MaxLength = 200, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.IdUserProvider, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.Bytes))
				{
					customProperties = new List<CustomProperty>();
					// Bytes, CreatedDate and UpdatedDate are tagged with system properties other
					// than Id, so the NewRecord branch of GetContextModel hides them.
					properties.Add(new PropertyDefinition() { Order = 111, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.Bytes, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.Bytes, SystemProperty = SystemProperties.Bytes, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.CreatedDate))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 112, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.CreatedDate, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.CreatedDate, SystemProperty = SystemProperties.DateCreated, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.UpdatedDate))
				{
					customProperties = new List<CustomProperty>();
					// UpdatedDate also sets IsUpdatedDate, and its Order of 134 is higher than any
					// other entry's in this list.
					properties.Add(new PropertyDefinition() { Order = 134, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.UpdatedDate, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.UpdatedDate, IsUpdatedDate = true, SystemProperty = SystemProperties.DateModified, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.GuidFile))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 114, IsForeignKey = true, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.GuidFile, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.GuidFile, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.AccessToken))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 115, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.AccessToken, MaxLength = 3000, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.AccessToken, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.AvatarUrl))
				{
					customProperties = new List<CustomProperty>();
					properties.Add(new PropertyDefinition() { Order = 116, CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.AvatarUrl, MaxLength = 500, Nullable = true, IsDefaultProperty = false, SortBy = secUser_LoginProvidersModel.PropertyNames.AvatarUrl, TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.secLoginProvider))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secUser_LoginProviders" });
					customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secLoginProvider.GuidLoginProvider" });
					customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secLoginProviders" });
					// The three navigation entries describe combo boxes. Each names GetAll on the
					// related set as its source, a display field and a value key, and sorts
					// through the related display field, here secLoginProvider.Name.
					properties.Add(new PropertyDefinition() { Order = 117, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secLoginProvider", BusinessObjectSet = "secLoginProviders", PropertyNavigationKey = "GuidLoginProvider", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.ComboBox, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidLoginProvider", CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.secLoginProvider, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secLoginProvider.Name", TypeName = "SOLLAVOCoreSecurityModel.secLoginProvider", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secLoginProviders" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.secUser))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secUser_LoginProviders" });
					customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secUser.GuidUser" });
					customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secUsers" });
					properties.Add(new PropertyDefinition() { Order = 118, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secUser", BusinessObjectSet = "secUsers", PropertyNavigationKey = "GuidUser", PropertyNavigationText = "UserName", NavigationPropertyType = NavigationPropertyTypes.ComboBox, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "UserName", GetMethodDisplayValue = "GuidUser", CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.secUser, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secUser.UserName", TypeName = "SOLLAVOCoreSecurityModel.secUser", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secUsers" });
				}
				if (allFields || Enumerable.Contains(specificProperties, secUser_LoginProvidersModel.PropertyNames.secFile))
				{
					customProperties = new List<CustomProperty>();
					customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secUser_LoginProviders" });
					customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secFile.GuidFile" });
					customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secFiles" });
					properties.Add(new PropertyDefinition() { Order = 119, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secFile", BusinessObjectSet = "secFiles", PropertyNavigationKey = "GuidFile", PropertyNavigationText = "FileName", NavigationPropertyType = NavigationPropertyTypes.ComboBox, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "FileName", GetMethodDisplayValue = "GuidFile", CustomProperties = customProperties, PropertyName = secUser_LoginProvidersModel.PropertyNames.secFile, MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secFile.FileName", TypeName = "SOLLAVOCoreSecurityModel.secFile", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secFiles" });
				}
				// Caching the list means later calls share these same PropertyDefinition objects,
				// including any IsHidden changes that GetContextModel or Showing make to them.
				_properties = properties;
				return _properties;
			}
			else
			{
				return _properties;
			}

		}


		/// <summary>
		/// Wraps the UI model in event arguments and lets the layout hook adjust it. It unhides
		/// every property when the API wrapper asks for all fields. It then writes e.UIModel back
		/// through ref, so a model a handler swapped in reaches the caller.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		void Showing(ref UIModel<secUser_LoginProvidersModel> uiModel)
		{
			var e = new MyEventArgs<UIModel<secUser_LoginProvidersModel>> { UIModel = uiModel };
			OnVirtualLayoutSettings(this, e);
			// Each link of the chain is null-checked, so a request without an API wrapper keeps
			// the visibility GetContextModel set.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
			{
				e.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}
			if (e is not null)
			{
				uiModel = e.UIModel;
			}
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secUser_LoginProvidersModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// A non-empty q query value is appended directly to filter with no separator. For
			// example, with a null filter and q equal to "x", filter becomes "x", because
			// concatenating null adds nothing.
			if (Request is not null)
				if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
					filter += Request.Query["q"].ToString();
			// A missing context is replaced by a new one bound to My.Context.CurrentContext, not
			// by GetContextRequest.
			if (contextRequest is null)
			{
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = My.Context.CurrentContext;
			}
			// The combined filter is URL-decoded here before reaching the business layer, while
			// paging, ordering, use mode and extra parameters pass through unchanged.
			var l = secUser_LoginProvidersBR.Instance.GetBy(System.Web.HttpUtility.UrlDecode(filter), pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			secUser_LoginProvidersModel model = null;
			var models = new List<secUser_LoginProvidersModel>();
			foreach (var businessObject in l)
			{
				model = new secUser_LoginProvidersModel();
				model.Bind(businessObject);
				models.Add(model);
			}
			// The UI model is built in ListAll mode, which unhides UrlProfile, UpdatedDate and
			// GuidUserLoginProvider. It receives the bound items before Showing runs.
			var res = GetContextModel(UIModelContextTypes.ListAll, null);
			res.Items = models;
			Showing(ref res);
			return res;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secUser_LoginProvidersModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			// Runs the whole show pipeline, Showing included, and keeps only the items, so the
			// layout hooks execute even when just the list is wanted.
			var l = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return l.Items;
		}

		/// <summary>
		/// These two overloads fill the missing includes or context with null. The full overload
		/// then replaces a null context with GetContextRequest.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secUser_LoginProvidersModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			return GetByKey(id, null, contextRequest, dec);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected secUser_LoginProvidersModel GetByKey(string id, string includes, bool dec)
		{
			return GetByKey(id, includes, null, dec);
		}

		/// <summary>
		/// Parses the key text into a Guid and loads the record with the current use mode and
		/// includes. It binds the record into a model marked IsNew = false. A record that is not
		/// found returns null instead of a model.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secUser_LoginProvidersModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
			secUser_LoginProvidersModel model = null;
			ControllerEventArgs<secUser_LoginProvidersModel> e = null;
			// Dashes become slashes before key decoding, but only the dec = false path uses the
			// result. A null id throws NullReferenceException at this point.
			var keyString = id.Replace("-", "/");
			bool cancel = false;
			secUser_LoginProvidersModel item = null;
			if (e is not null)
			{
				cancel = e.Cancel;
				item = e.Item;
			}
			if (!cancel && item == null)
			{
				var key = Guid.Empty;
				// With dec set, id must be standard Guid text, or the Guid constructor throws
				// FormatException. Otherwise the text first goes through Utils.GetPropertyKey, and
				// its result is parsed.
				if (dec)
				{
					key = new Guid(id);
				}
				else
				{
					key = new Guid(Utils.GetPropertyKey(keyString, null));
				}
				model = new secUser_LoginProvidersModel();
				if (contextRequest is null)
				{
					contextRequest = GetContextRequest();
				}
				var l = secUser_LoginProvidersBR.Instance.GetByKey(key, GetUseMode(), contextRequest, includes);

				if (l is not null)
					model.Bind(l);
				else
					return null;
			}
			else
			{
				model = item;
			}
			model.IsNew = false;
			return model;
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secUser_LoginProvidersModel> GetContextModel(UIModelContextTypes formMode, secUser_LoginProvidersModel model)
		{
			return GetContextModel(formMode, model, false, null);
		}

		/// <summary>
		/// Builds a UI model for one form mode from fixed module and entity identifiers, the
		/// property list from GetProperties, and a default sort of UpdatedDate descending. It then
		/// adjusts visibility for the mode and finally calls SetDefaultProperties.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		UIModel<secUser_LoginProvidersModel> GetContextModel(UIModelContextTypes formMode, secUser_LoginProvidersModel model, bool decript, Guid? id)
		{
			var uiModel = new UIModel<secUser_LoginProvidersModel>(true, "secUser_LoginProviders");
			uiModel.UseMode = GetUseMode();
			uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
			uiModel.ContextType = formMode;
			uiModel.Id = "secUser_LoginProviders";
			uiModel.ModuleKey = "SOLLAVOCoreSecurity";
			uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
			uiModel.EntityKey = "secUser_LoginProviders";
			uiModel.EntitySetName = "secUser_LoginProviders";
			uiModel.AreaAction = "SOLLAVOCoreSecurity";
			uiModel.ControllerAction = "secUser_LoginProviders";
			uiModel.HeaderPartialView = $"Header{uiModel.Id}";
			uiModel.PropertyKeyName = "GuidUserLoginProvider";
			uiModel.Properties = GetProperties(uiModel, decript, id);
			uiModel.SortBy = "UpdatedDate";
			uiModel.SortDirection = UIModelSortDirection.Descending;
			switch (formMode)
			{
				case UIModelContextTypes.NewRecord:
					// In NewRecord mode, properties that are not foreign keys and not named Id are
					// unhidden first. Then every system property except the key is hidden with
					// SetHide. So Bytes, CreatedDate and UpdatedDate end up hidden, while
					// GuidUser, GuidLoginProvider and GuidFile keep the visibility they were
					// defined with.
					uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
					uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
					break;
				case UIModelContextTypes.EditRecord:
					// In EditRecord mode, a property with no SystemProperty passes the != Id test,
					// because a null nullable compares unequal. Ordinary fields and the non-key
					// system fields are therefore unhidden, while the key and the foreign keys
					// keep their flags.
					uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
					if (model != null)
					{
					}
					break;
				case UIModelContextTypes.FilterResult:
					break;
				case UIModelContextTypes.Update:
					break;
				case UIModelContextTypes.ListAll:
					// Find returns null when GetProperties left a field out, so each unhide is
					// guarded; in list view these three columns are shown.
					if (uiModel.Properties.Find(p => p.PropertyName == secUser_LoginProvidersModel.PropertyNames.UrlProfile) != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == secUser_LoginProvidersModel.PropertyNames.UrlProfile).IsHidden = false;
					}
					if (uiModel.Properties.Find(p => p.PropertyName == secUser_LoginProvidersModel.PropertyNames.UpdatedDate) != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == secUser_LoginProvidersModel.PropertyNames.UpdatedDate).IsHidden = false;
					}
					if (uiModel.Properties.Find(p => p.PropertyName == secUser_LoginProvidersModel.PropertyNames.GuidUserLoginProvider) != null)
					{
						uiModel.Properties.Find(p => p.PropertyName == secUser_LoginProvidersModel.PropertyNames.GuidUserLoginProvider).IsHidden = false;
					}

					break;
				case UIModelContextTypes.Details:
					break;
			}

			SetDefaultProperties(uiModel);

			return uiModel;
		}
		#endregion

		/// <summary>
		/// Holds the metadata once GetProperties has built it. Null means it has not been built
		/// yet, and it lasts as long as this controller instance.
		/// </summary>
		private List<PropertyDefinition> _properties = null;
	}
}
