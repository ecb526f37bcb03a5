/*
 * Serves message notification records as an ASP.NET Core API under the SOLLAVOCoreSecurity area by
 * overriding the hooks of a generic ControllerBase. Writes convert incoming models to business
 * objects with GetBusinessObject and pass them to the secMessageNotificationsBR singleton. The
 * outcome is then wrapped with ResolveApiResponse for REST calls, or with Content/Json otherwise.
 * Reads go the other way: business objects from the BR layer are bound into new models, and list
 * reads are wrapped in a UIModel built by GetContextModel. That UIModel's property metadata comes
 * from GetProperties, which caches it in the _properties field for the life of the controller
 * instance. The event hooks are empty, and authorization returns the base result unchanged.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using System;
using System.Collections.Generic;
using System.Web;
using System.Linq;

using Newtonsoft.Json;

using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;

using SOLLAVO.Core.Security.Api.Models.secMessageNotifications;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;

namespace SOLLAVO.Core.Security.Api.Controllers
{

	/// <summary>
	/// The route template resolves to "SOLLAVOCoreSecurity/secMessageNotifications", because
	/// ASP.NET Core drops the "Controller" suffix for [controller]. ApiController requires this
	/// attribute routing.
	/// </summary>
	[Area("SOLLAVOCoreSecurity")]
	[Route("[area]/[controller]")]
	[ApiController]
	public class secMessageNotificationsController : ControllerBase<secMessageNotificationModel>
	{

		#region Events management

		/// <summary>
		/// Empty override, so this entity adds nothing when the filter is shown. IgnoreApi keeps
		/// this and the other hooks out of generated API descriptions.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualFilterShowing(Object sender, MyEventArgs<UIModel<secMessageNotificationModel>> e)
		{

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(Object sender, MyEventArgs<UIModel<secMessageNotificationModel>> e)
		{

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(Object sender, MyEventArgs<ContextActionModel<secMessageNotificationModel>> e)
		{

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(Object sender, MyEventArgs<UIModel<secMessageNotificationModel>> e)
		{

		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(Object sender, MyEventArgs<UIModel<secMessageNotificationModel>> e)
		{

		}

		/// <summary>
		/// Adds no rule of its own: whatever verdict is already in the event args is passed back as
		/// is.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
		{
			return e.ValidResult;
		}

		#endregion

		#region API

		#region ApiWrapper Generics

		/// <summary>
		/// Creates one record. ReturnType picks the payload: null returns only the status, "key"
		/// returns the new Id, and any other non-null string returns the whole model. For example,
		/// ReturnType "key" yields a success response whose payload is model.Id.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<secMessageNotificationModel> data, ContextRequest contextRequest)
		{
			// The model built below comes from the business object returned by Create, so the
			// response shows the record as Create returned it, not just what the client sent.
			secMessageNotification businessObject = secMessageNotificationsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

			if (data.ReturnType != null)
			{
				secMessageNotificationModel model = new secMessageNotificationModel(businessObject);

				if (data.ReturnType == "key")
				{
					return ResolveApiResponse("success", null, null, model.Id);
				}
				else
				{
					return ResolveApiResponse("success", null, null, model);
				}
			}
			else
			{
				return ResolveApiResponse("success", null, null);
			}
		}

		/// <summary>
		/// Every model is converted first, and then the whole list goes to CreateBulk in one call.
		/// No payload is returned, and nothing here catches exceptions, so a failure propagates to
		/// the caller.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secMessageNotificationModel> data, ContextRequest contextRequest)
		{
			List<secMessageNotification> businessObjects = new List<secMessageNotification>();

			foreach (secMessageNotificationModel model in data.Items)
			{
				businessObjects.Add(model.GetBusinessObject());
			}

			secMessageNotificationsBR.Instance.CreateBulk(businessObjects, contextRequest);

			return ResolveApiResponse("success", null, null);
		}

		/// <summary>
		/// Forwards unchanged to GetByJson below.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
			return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
		}

		[ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
		{
            // A context missing either its company or its user is replaced as a whole by
            // GetContextRequest, not patched field by field.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null){
				contextRequest = GetContextRequest();
            }

			// Non-REST callers get any exception thrown by GetByJsonBase. REST callers get a fixed
			// JSON error object with a generic message instead, so exception details never reach
			// the response.
			if (!IsRESTRequest)
			{
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			}
			else
			{
				try
				{
					return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
				}
				catch (Exception)
				{
					return Json(new { type = "error", message = "exception", messageDetail = "An unexpected error occurred." });
				}
			}
		}

		/// <summary>
		/// The filter string goes to the BR layer as received. The count becomes the payload of a
		/// success response.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
		{
			int count = secMessageNotificationsBR.Instance.GetCount(filter, contextRequest);

			return ResolveApiResponse("success", null, null, count);
		}

		/// <summary>
		/// Passes dec = true, so id must already be a plain GUID string. When no record matches,
		/// GetByKey returns null and the success response carries a null payload.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
		{
			secMessageNotificationModel model = GetByKey(id, contextRequest, true);

			return ResolveApiResponse("success", null, null, model);
		}

		/// <summary>
		/// All models are converted before the single Delete call. Any exception from Delete is
		/// caught and answered with a generic error. REST callers then get an error response, while
		/// others get the message as JSON.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secMessageNotificationModel> models, ContextRequest contextRequest)
		{
			List<secMessageNotification> businessObjects = new List<secMessageNotification>();

			foreach (secMessageNotificationModel model in models)
			{
				businessObjects.Add(model.GetBusinessObject());
			}

            try
            {
                // On success, REST callers get a success response and others get the plain text
                // "ok".
                secMessageNotificationsBR.Instance.Delete(businessObjects, contextRequest);
                if (IsRESTRequest) return ResolveApiResponse("success", null, null);
                else return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest) return ResolveApiResponse("error", "exception", "An unexpected error occurred.");
                else return Json("An unexpected error occurred.");
            }
		}

		/// <summary>
		/// Updates records one call per object. If any call throws, the loop stops, the remaining
		/// objects are not sent, and a generic error is returned.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secMessageNotificationModel> models, ContextRequest contextRequest)
		{
			List<secMessageNotification> businessObjects = new List<secMessageNotification>();

			foreach (secMessageNotificationModel model in models)
			{
				businessObjects.Add(model.GetBusinessObject());
			}

			try
			{
				// When the request names specific properties, UpdateAgile is used for each object;
				// otherwise the full Update is used. For example, a request with
				// SpecificProperties = {"ActionKey"} takes the UpdateAgile path.
				if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
				{
					foreach (secMessageNotification businessObject in businessObjects)
					{
						secMessageNotificationsBR.Instance.UpdateAgile(businessObject, contextRequest);
					}
				}
				else
				{
					foreach (secMessageNotification businessObject in businessObjects)
					{
						secMessageNotificationsBR.Instance.Update(businessObject, contextRequest);
					}
				}

				if (IsRESTRequest) return ResolveApiResponse("success", null, null);
				else return Content("ok");
			}
			catch (Exception)
			{
				if (IsRESTRequest) return ResolveApiResponse("error", "exception", "An unexpected error occurred.");
				else return Json("An unexpected error occurred.");
			}
		}

		#endregion
		
		
		private void Validations(secMessageNotificationModel model)
		{

		}

		#region Authorization

		/// <summary>
		/// Returns its argument unchanged, so this controller adds no authorization of its own
		/// here.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
			return context;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Loads every record with an empty filter, ordered by ActionKey descending. It uses a new
		/// ContextRequest that carries none of the current request's company or user data.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		public List<secMessageNotificationModel> GetAll()
		{
			List <secMessageNotification> businessObjects = secMessageNotificationsBR.Instance.GetBy("", new ContextRequest() {CustomQuery = new CustomQuery() {OrderBy = "ActionKey", SortDirection = SortDirection.Descending }});
			List<secMessageNotificationModel> models = new List<secMessageNotificationModel>();
			secMessageNotificationModel model = null;

			// Each business object is bound into a new model, so the returned list shares no model
			// instances with earlier calls.
			foreach (secMessageNotification businessObject in businessObjects)
			{
				model = new secMessageNotificationModel();
				model.Bind(businessObject);
				models.Add(model);
			}

			return models;
		}
		
		
		#region Getting Model Properties

		/// <summary>
		/// Holds the property definitions built on the first GetProperties call. Every later call
		/// on the same controller instance returns this same list, whatever uiModel or
		/// specificProperties it passes. Changes made to these definitions, such as the IsHidden
		/// flags set in GetContextModel, are therefore seen by later callers.
		/// </summary>
		private List<PropertyDefinition> _properties = null;
		
		/// <summary>
		/// Short form that asks for undecrypted keys and no explicit id.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
			return GetProperties(uiModel, false, null, specificProperties);
		}

		/// <summary>
		/// Builds the definitions only while _properties is null; after that the cached list is
		/// returned.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
			bool allProperties = true;
			// A null or empty specificProperties means every definition is built.
			if (specificProperties != null && specificProperties.Length > 0) allProperties = false;
			List<CustomProperty> customProperties = new List<CustomProperty>();

			if (_properties == null)
			{
				List<PropertyDefinition> properties = new List<PropertyDefinition>();

				string queryId = GetRouteDataOrQueryParam("id");
				if (queryId != null)
				{
					if (!decripted) queryId = Utils.GetPropertyKey(queryId.Replace("-", "/"), "GuidMessageNotification");
					else { if (id.HasValue) queryId = id.Value.ToString(); }
				}

				bool forList = true;
				bool isForRelatedEdit = false;
				if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.ResultList || uiModel.ContextType == UIModelContextTypes.EmbededSelector) isForRelatedEdit = true;
				
// Each block adds one definition, either when all properties are wanted or when its name is in
// specificProperties. Each block gets its own new CustomProperty list, so no two definitions share
// one. GuidMessageNotification is the required, hidden identifier, and Bytes, CreatedDate and
// UpdatedDate are tagged as system properties. secBusinessObject and secModule are combo-box
// navigations filled by GetAll, showing Name and keyed by their GUID foreign keys.
// secMessageNotificationTemplates is a one-to-many navigation. Order runs from 100 to 115, except
// UpdatedDate at 128. For example, a first call with {"ActionKey"} yields only the Order 102
// definition.
forList = allProperties;if (forList || specificProperties.Contains("GuidMessageNotification")){customProperties = new List<CustomProperty>();properties.Add(new PropertyDefinition() { Order = 100, CustomProperties = customProperties, PropertyName = "GuidMessageNotification", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Identifier, IsDefaultProperty = false, SortBy = "GuidMessageNotification", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });}forList = allProperties;if (forList || specificProperties.Contains("GuidBusinessObject")){customProperties = new List<CustomProperty>();properties.Add(new PropertyDefinition() { Order = 101, IsForeignKey= true, CustomProperties = customProperties, PropertyName = "GuidBusinessObject", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidBusinessObject", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });}forList = allProperties;if (forList || specificProperties.Contains("ActionKey")){customProperties = new List<CustomProperty>();properties.Add(new PropertyDefinition() { Order = 102, CustomProperties = customProperties, PropertyName = "ActionKey", MaxLength = 100, Nullable = true, IsDefaultProperty = true, SortBy = "ActionKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });}forList = allProperties;if (forList || specificProperties.Contains("TitleMessage")){customProperties = new List<CustomProperty>();properties.Add(new PropertyDefinition() { Order = 103, CustomProperties = customProperties, PropertyName = "TitleMessage", MaxLength = 200, Nullable = true, IsDefaultProperty = false, SortBy = "TitleMessage", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });}forList = allProperties;if (forList || specificProperties.Contains("Description")){customProperties = new List<CustomProperty>();properties.Add(new PropertyDefinition() { Order = 104, CustomProperties = customProperties, PropertyName = "Description", MaxLength = 500, Nullable = true, IsDefaultProperty = false, SortBy = "Description", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });}forList = allProperties;if (forList || specificProperties.Contains("GuidModule")){customProperties = new List<CustomProperty>();properties.Add(new PropertyDefinition() { Order = 105, IsForeignKey= true, CustomProperties = customProperties, PropertyName = "GuidModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidModule", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });}forList = allProperties;if (forList || specificProperties.Contains("TitleMessage_EN")){customProperties = new List<CustomProperty>();properties.Add(new PropertyDefinition() { Order = 106, CustomProperties = customProperties, PropertyName = "TitleMessage_EN", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "TitleMessage_EN", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });}forList = allProperties;if (forList || specificProperties.Contains("TitleMessage_RU")){customProperties = new List<CustomProperty>();properties.Add(new PropertyDefinition() { Order = 107, CustomProperties = customProperties, PropertyName = "TitleMessage_RU", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "TitleMessage_RU", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });}forList = allProperties;if (forList || specificProperties.Contains("Description_EN")){customProperties = new List<CustomProperty>();properties.Add(new PropertyDefinition() { Order = 108, CustomProperties = customProperties, PropertyName = "Description_EN", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "Description_EN", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });}forList = allProperties;if (forList || specificProperties.Contains("Description_RU")){customProperties = new List<CustomProperty>();properties.Add(new PropertyDefinition() { Order = 109, CustomProperties = customProperties, PropertyName = "Description_RU", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "Description_RU", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });}forList = allProperties;if (forList || specificProperties.Contains("Bytes")){customProperties = new List<CustomProperty>();properties.Add(new PropertyDefinition() { Order = 110, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.VersionNumber, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });}forList = allProperties;if (forList || specificProperties.Contains("CreatedDate")){customProperties = new List<CustomProperty>();properties.Add(new PropertyDefinition() { Order = 111, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });}forList = allProperties;if (forList || specificProperties.Contains("UpdatedDate")){customProperties = new List<CustomProperty>();properties.Add(new PropertyDefinition() { Order = 128, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });}forList = allProperties;if (forList || specificProperties.Contains("secBusinessObject")){customProperties = new List<CustomProperty>();customProperties.Add(new CustomProperty { Name = "Fk", Value = "secMessageNotifications" });customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject" });customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });properties.Add(new PropertyDefinition() { Order = 113, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secBusinessObject", BusinessObjectSet = "secBusinessObjects", PropertyNavigationKey = "GuidBusinessObject", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.ComboBox, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidBusinessObject", CustomProperties = customProperties, PropertyName = "secBusinessObject", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secBusinessObject.Name", TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secBusinessObjects" });}forList = allProperties;if (forList || specificProperties.Contains("secModule")){customProperties = new List<CustomProperty>();customProperties.Add(new CustomProperty { Name = "Fk", Value = "secMessageNotifications" });customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secModules" });properties.Add(new PropertyDefinition() { Order = 114, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secModule", BusinessObjectSet = "secModules", PropertyNavigationKey = "GuidModule", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.ComboBox, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidModule", CustomProperties = customProperties, PropertyName = "secModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secModule.Name", TypeName = "SOLLAVOCoreSecurityModel.secModule", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secModules" });}forList = allProperties;if (forList || specificProperties.Contains("secMessageNotificationTemplates")){customProperties = new List<CustomProperty>();customProperties.Add(new CustomProperty { Name = "Fk", Value = "secMessageNotification" });customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secMessageNotificationTemplates.GuidMessageTemplate" });customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secMessageNotificationTemplates" });properties.Add(new PropertyDefinition() { Order = 115, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secMessageNotificationTemplate", BusinessObjectSet = "secMessageNotificationTemplates", CustomProperties = customProperties, PropertyName = "secMessageNotificationTemplates", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secMessageNotificationTemplates.FromEmail", TypeName = "SOLLAVOCoreSecurityModel.secMessageNotificationTemplate", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secMessageNotificationTemplates" });}

				// Caches whatever subset was just built. For example, if the first call asked only
				// for "ActionKey", later calls get that one-entry list even when they want every
				// property.
				_properties = properties;

				return _properties;
			}
			else
			{
				return _properties;
			}
		}		
		
		#endregion
		
		#region Getting Model

        ControllerEventArgs<secMessageNotificationModel> e = null;

		/// <summary>
		/// Gives OnVirtualLayoutSettings a chance to adjust the model. When the request's
		/// ApiWrapper sets AllFields, every property is then unhidden.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secMessageNotificationModel> uiModel)
		{
			MyEventArgs<UIModel<secMessageNotificationModel>> args = new MyEventArgs<UIModel<secMessageNotificationModel>> { UIModel = uiModel };
			OnVirtualLayoutSettings(this, args);

			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
			{
				args.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}

			if (args != null)
			{
				// Writing back through ref means a hook that replaced args.UIModel with a new
				// object is honoured by the caller.
				uiModel = args.UIModel;
			}
		}

		/// <summary>
		/// Builds the multi-record view: it decodes the filter, loads a page of business objects,
		/// binds them to models, and wraps them in a MultiRecordVM UIModel.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secMessageNotificationModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
            // Undoes URL encoding, so for example "a%3D1" becomes "a=1".
            filter = HttpUtility.UrlDecode(filter);
            // A non-empty "q" query value is appended directly with no separator. For example,
            // filter "a=1" with q "x" becomes "a=1x".
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            // A missing context is replaced by one holding only My.Context.CurrentContext. Unlike
            // GetByJson, a context that exists but lacks a company or user is kept as given.
            if (contextRequest == null){
				contextRequest = new ContextRequest();
				contextRequest.CurrentContext = My.Context.CurrentContext;
			}
			List<secMessageNotification> businessObjects = secMessageNotificationsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			
			secMessageNotificationModel model = null;
			List<secMessageNotificationModel> models = new List<secMessageNotificationModel>();

			foreach (secMessageNotification businessObject in businessObjects)
			{
				model = new secMessageNotificationModel();
				model.Bind(businessObject);
				models.Add(model);
			}

            // GetContextModel gives the view its property visibility, and Items is set before
            // Showing so the layout hook sees the loaded rows.
            UIModel<secMessageNotificationModel> uiModel = GetContextModel(UIModelContextTypes.MultiRecordVM, null);
            uiModel.Items = models;
            Showing(ref uiModel);
				
			return uiModel;
		}

		/// <summary>
		/// Same query as GetByForShow, returning only the bound models without the UI wrapper.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secMessageNotificationModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
		{
			UIModel<secMessageNotificationModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

			return uiModel.Items;
		}

		/// <summary>
		/// Looks up by key without includes, using the given context.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secMessageNotificationModel GetByKey(string id, ContextRequest contextRequest, bool dec)
		{
			return GetByKey(id, null, contextRequest, dec);
		}

		/// <summary>
		/// Looks up by key with includes. The context is filled in later from GetContextRequest.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secMessageNotificationModel GetByKey(string id, string includes, bool dec)
		{
			return GetByKey(id, includes, null, dec);
		}

		/// <summary>
		/// Resolves the id to a Guid, loads the record through the BR layer, and returns null when
		/// nothing is found. A found record is returned as a bound model marked as existing.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected secMessageNotificationModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
		{
			secMessageNotificationModel model = null;
			ControllerEventArgs<secMessageNotificationModel> args = null;
			// Each '-' in the id becomes '/' before the non-decrypted path hands it to
			// Utils.GetPropertyKey. The same replacement is used for the route id in
			// GetProperties.
			string keyPropertyName = id.Replace("-", "/");

			bool cancel = false;
			secMessageNotificationModel modelFrom = null;

			if (args != null)
			{
				cancel = args.Cancel;
              	modelFrom = args.Item;
			}
			  
			if (!cancel && modelFrom == null)
			{
				Guid valueKey = Guid.Empty;
				// With dec the id is parsed straight into a Guid, and the Guid constructor throws
				// if the string is not in a GUID format. Without dec, the string returned by
				// Utils.GetPropertyKey is what gets parsed.
				if (dec)
				{
					valueKey = new Guid(id);
				}
				else
				{
					valueKey = new Guid(Utils.GetPropertyKey(keyPropertyName));
				}

				model = new secMessageNotificationModel();

				// The context is only resolved once a lookup is actually needed.
				if (contextRequest == null)
				{
					contextRequest = GetContextRequest();
				}
				secMessageNotification businessObject = secMessageNotificationsBR.Instance.GetByKey(valueKey, GetUseMode(), contextRequest, includes);

				if (businessObject != null) model.Bind(businessObject); else return null;
			}
			else
			{
				model = modelFrom;
			}
			// Loaded records are flagged as not new, so callers treat them as existing rather than
			// as a create.
			model.IsNew = false;

			return model;
		}

		/// <summary>
		/// Short form without decryption or an explicit id.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secMessageNotificationModel> GetContextModel(UIModelContextTypes formMode, secMessageNotificationModel model)
		{
			return GetContextModel(formMode, model, false, null);
		}

		/// <summary>
		/// Sets the fixed entity, module, area and key names, and a default sort of UpdatedDate
		/// descending. It then takes the shared definition list from GetProperties and changes
		/// visibility by form mode before SetDefaultProperties runs last.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<secMessageNotificationModel> GetContextModel(UIModelContextTypes formMode, secMessageNotificationModel model, bool decript, Guid? id) {
		    UIModel<secMessageNotificationModel> uiModel = new UIModel<secMessageNotificationModel>(true, "secMessageNotifications");
		    uiModel.UseMode = GetUseMode();
		    uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp();
            uiModel.ContextType = formMode;
            uiModel.Id = "secMessageNotification";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secMessageNotification";
            uiModel.EntitySetName = "secMessageNotifications";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secMessageNotifications";
            uiModel.PropertyKeyName = "GuidMessageNotification";
		    uiModel.Properties = GetProperties(uiModel, decript, id);
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;

		    switch (formMode) {
		        case UIModelContextTypes.ResultList:
		            // ResultList unhides every non-foreign-key property except one named "Id",
		            // then hides system properties other than the identifier. As a result,
		            // CreatedDate, UpdatedDate and Bytes end up hidden while
		            // GuidMessageNotification is shown.
		            uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
		            uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Identifier).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
		            break;
		        case UIModelContextTypes.Edit:
		            // Edit unhides everything except the identifier, foreign keys and "Id", so
		            // GuidMessageNotification keeps its IsHidden = true from the definitions.
		            uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Identifier && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
		            if (model != null)
		            {

		            }
		            break;
		        case UIModelContextTypes.EditOnSelector:
		            break;
		        case UIModelContextTypes.EmbededSelector:
		            break;
		        case UIModelContextTypes.MultiRecordVM:
		            // Each Find is checked for null because the cached list may hold only a subset
		            // of the definitions. In that case a missing ActionKey, UpdatedDate or
		            // GuidMessageNotification is simply skipped.
		            if (uiModel.Properties.Find(p => p.PropertyName == "ActionKey") != null){
 						uiModel.Properties.Find(p => p.PropertyName == "ActionKey").IsHidden = false;
					}
		            if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null){
 						uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
					}
		            if (uiModel.Properties.Find(p => p.PropertyName == "GuidMessageNotification") != null)
		            {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidMessageNotification").IsHidden = false;
                    }
		            break;
		        case UIModelContextTypes.TreeViewMobile:
		            break;
		    }

		    // Runs after the mode-specific visibility changes, so it works on the already adjusted
		    // properties.
		    SetDefaultProperties(uiModel);

		    return uiModel;
		}

		#endregion

		#endregion

		#endregion

	}

}
