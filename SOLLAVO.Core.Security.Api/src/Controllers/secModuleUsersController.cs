/*
 * Exposes module-user records over HTTP. It converts API models to business objects and hands them
 * to the singleton secModuleUsersBR for create, bulk create, read, count, update and delete. Reads
 * come back from the business layer through secModuleUserModel.Bind. List reads are wrapped in a
 * UIModel built by GetContextModel, which takes its field metadata from GetProperties and then
 * sets visibility for the form mode. GetProperties builds the field list once per controller
 * instance and caches it in _properties, so the first call fixes the fields that every later call
 * sees. Update and delete answer through ResolveApiResponse for REST requests and through plain
 * Content or Json otherwise, and they turn exceptions into one generic message.
 */
#pragma warning disable 1591
#pragma warning disable 649
#pragma warning disable 169
#pragma warning disable 108
#pragma warning disable 1701
using System;
using System.Collections.Generic;
using System.Linq;
namespace SOLLAVO.Core.Security.Api.Controllers{
    /// <summary>
    /// ASP.NET Core drops the "Controller" suffix, so the route template resolves to
    /// "SOLLAVOCoreSecurity/secModuleUsers". That is the same area and controller pair that
    /// GetContextModel writes into AreaAction and ControllerAction.
    /// </summary>
    [Microsoft.AspNetCore.Mvc.Area("SOLLAVOCoreSecurity")]
    [Microsoft.AspNetCore.Mvc.Route("[area]/[controller]")]
    [Microsoft.AspNetCore.Mvc.ApiController]
    public class secModuleUsersController : SOLLAVO.Core.Api.Controllers.ControllerBase<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel>
    {
        /// <summary>
        /// ApiExplorerSettings(IgnoreApi = true) keeps each marked member out of API description
        /// output. This hook and the next four have empty bodies, so the filter, export, download,
        /// show and UI-settings events add nothing for this entity.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel>> e)
        {
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel>> e)
        {
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel>> e)
        {
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel>> e)
        {
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel>> e)
        {
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            // Returns the value already in e.ValidResult unchanged, so this entity adds no
            // authorization rule of its own.
            return e.ValidResult;
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel>  data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // GetBusinessObject converts the posted model, and the business layer returns the
            // created object r. r is turned back into an API model only when the caller asked for
            // something in return.
            var r = SOLLAVO.Core.Security.BR.secModuleUsersBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                var m = new SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel(r);
                // ReturnType is compared with ==, which is an ordinal, case-sensitive match. "key"
                // returns only m.Id, while "Key" or any other non-null text returns the whole
                // model.
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, m.Id);
                else
                    return ResolveApiResponse("success", null, null, m);
            }
            // A null ReturnType gives a success response with no payload, even though the record
            // was created.
            return ResolveApiResponse("success", null, null, null);
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel>  data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Every item is converted before the single CreateBulk call, so if a conversion
            // throws, nothing reaches the business layer. data.Items must be non-null for the loop
            // to run.
            var businessObjects = new List<SOLLAVO.Core.Security.BusinessObjects.secModuleUser>();
            foreach (var item in data.Items)
            {
                businessObjects.Add(item.GetBusinessObject());
            }
            SOLLAVO.Core.Security.BR.secModuleUsersBR.Instance.CreateBulk(businessObjects, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter,pageSize,page,orderBy,orderDir,contextRequest,extraParams);
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected Microsoft.AspNetCore.Mvc.ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // A context missing its company or its user is dropped entirely and replaced by
            // GetContextRequest(), even when its other fields were set.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }
            // Outside REST, any exception from GetByJsonBase reaches the caller. Only REST
            // requests get the JSON error envelope below, with response_status set to "error".
            if(!IsRESTRequest)
                return GetByJsonBase(filter,pageSize,page,orderBy,orderDir,contextRequest,extraParams);
            else
            {
                try
                {
                    return GetByJsonBase(filter,pageSize,page,orderBy,orderDir,contextRequest,extraParams);
                }
                catch(Exception)
                {
                    // A generic error message goes into
                    // response_error.
                    return Json(new { response_status = "error", response_error_type = "exception", response_error = "An error occurred while processing the request."});
                }
            }
        }

        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // filter reaches GetCount exactly as received. It does not get the URL decoding and
            // "q" appending that GetByForShow applies, so a count can differ from a list read with
            // the same query string.
            var r = SOLLAVO.Core.Security.BR.secModuleUsersBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, r);
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // dec is true here, so id must already be a plain Guid string. A key that is not found
            // gives a success response whose payload is null.
            var result = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, result);
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The conversion runs outside the try below, so an exception from GetBusinessObject
            // escapes instead of turning into the generic error.
            var list = new List<SOLLAVO.Core.Security.BusinessObjects.secModuleUser>();
            foreach(var model in models)
            {
                list.Add(model.GetBusinessObject());
            }
            try
            {
                // The whole list goes to Delete in a single call.
                SOLLAVO.Core.Security.BR.secModuleUsersBR.Instance.Delete(list, contextRequest);
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                // Callers outside REST get the plain text "ok" on success and a JSON string on
                // failure, not the ResolveApiResponse envelope.
                return Content("ok");
            }
            catch(Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                return Json("An error occurred while processing the request.");
            }
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            var list = new List<SOLLAVO.Core.Security.BusinessObjects.secModuleUser>();
            foreach(var model in models)
            {
                list.Add(model.GetBusinessObject());
            }
            try
            {
                // A non-empty SpecificProperties list selects UpdateAgile for every item,
                // otherwise Update is used; the choice is made once for the whole batch.
                // contextRequest and its CustomQuery must be set. If either is null, the
                // dereference throws inside the try and the caller sees the generic error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Items are sent one at a time. An exception stops the loop, so items after
                    // the failing one are never sent, while items before it have already been
                    // passed on.
                    foreach (var item in list)
                    {
                        SOLLAVO.Core.Security.BR.secModuleUsersBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (var item in list)
                    {
                        SOLLAVO.Core.Security.BR.secModuleUsersBR.Instance.Update(item, contextRequest);
                    }
                }
                
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                return Content("ok");
            }
            catch(Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                return Json("An error occurred while processing the request.");
            }
        }
        SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel> e = null;
        private void Validations(SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel model)
        {
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns its argument unchanged.
            return context;
        }
        
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        
        public List<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel> GetAll()
        {
			// Builds a new ContextRequest carrying only a CustomQuery instead of using the current
			// request's context. It passes an empty filter and sorts by AppNotificationToken
			// descending, then binds each result into a fresh model.
			var businessObjects = SOLLAVO.Core.Security.BR.secModuleUsersBR.Instance.GetBy("", new SOLLAVO.Core.My.ContextRequest() { CustomQuery = new SOLLAVO.Core.My.CustomQuery() { OrderBy = "AppNotificationToken",  SortDirection = SOLLAVO.Core.Data.SortDirection.Descending} });
			var apiModels = new List<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel>();
			SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel apiModel = null;
			 foreach (var item in businessObjects) 
			{
					apiModel = new SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel();
					apiModel.Bind(item);
					apiModels.Add(apiModel);
			}
			return apiModels;
        }
        /// <summary>
        /// Per-instance cache. The first GetProperties call fills it, and later calls return it as
        /// is.
        /// </summary>
        private List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;
        
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
        {
            // Forwards with decripted false and a null id, so the route key is treated as an
            // encoded value.
            return GetProperties(uiModel, false, null, specificProperties);
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // Any non-empty specificProperties array switches from all fields to only the named
            // fields; a null or empty array means all fields.
            bool getAllProperties = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                getAllProperties = false;
            }
            List<SOLLAVO.Core.Api.Models.CustomProperty> customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
            // Only the first call builds the list, and later calls return the cached list whatever
            // names they pass. Example: a first call with "GuidUser" caches a one-element list,
            // and a later call with no names still gets only that element.
            if(_properties == null)
            {
                var properties = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();
                var routeKey = GetRouteDataOrQueryParam("id");
                if(routeKey != null)
                {
                    if(!decripted)
                        routeKey = SOLLAVO.Core.Entities.Utils.GetPropertyKey(routeKey.Replace("-", "/"), "GuidModuleUser");
                    else
                    {
                        if (id.HasValue) 
                            routeKey = id.Value.ToString();
                    }
                }
                // includeProperty is reset to getAllProperties before each block. Each property is
                // included either when no specific list was given or when its name is in that
                // list. The name match is exact and case-sensitive, because Contains is a LINQ
                // sequence match on strings.
                bool includeProperty = true;
                includeProperty = getAllProperties;
                if (includeProperty || specificProperties.Contains("GuidModuleUser"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // The key field is required, hidden by default and marked as the Tenant system
                    // property. GetContextModel relies on that mark to keep it hidden in Edit
                    // mode.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidModuleUser",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Tenant,
                        IsDefaultProperty = false,
                        SortBy = "GuidModuleUser",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                includeProperty = getAllProperties;
                if (includeProperty || specificProperties.Contains("GuidModule"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // GuidModule and GuidUser are flagged IsForeignKey, so the Filter and Edit
                    // rules in GetContextModel do not unhide them. The secModule and secUser
                    // entries below show the related records instead.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 101,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidModule",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                includeProperty = getAllProperties;
                if (includeProperty || specificProperties.Contains("GuidUser"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 102,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidUser",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidUser",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                includeProperty = getAllProperties;
                if (includeProperty || specificProperties.Contains("AppNotificationToken"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // AppNotificationToken is the only field here marked IsDefaultProperty and the
                    // only one with a non-zero MaxLength, 300. GetAll also sorts by it.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = "AppNotificationToken",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "AppNotificationToken",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                includeProperty = getAllProperties;
                if (includeProperty || specificProperties.Contains("NewNotifications"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "NewNotifications",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "NewNotifications",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                includeProperty = getAllProperties;
                if (includeProperty || specificProperties.Contains("TotalNotifications"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 105,
                        CustomProperties = customProperties,
                        PropertyName = "TotalNotifications",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TotalNotifications",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                includeProperty = getAllProperties;
                if (includeProperty || specificProperties.Contains("secModule"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // Fk holds this entity set's name, FiltrablePropertyPathName gives the path
                    // used when filtering on the related module, and BusinessObjectSetName names
                    // the target set. The module is chosen by GuidModule, shown by Name, and
                    // loaded through the target's GetAll with no parameters.
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secModuleUsers" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "BusinessObjectSetName", Value = "secModules" });
                    // SortBy "secModule.Name" makes this column sort by the displayed module name
                    // rather than by the key.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 106,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModule",
                        BusinessObjectSet = "secModules",
                        PropertyNavigationKey = "GuidModule",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.Normal,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidModule",
                        CustomProperties = customProperties,
                        PropertyName = "secModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModule.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secModules"
                    });
                }
                includeProperty = getAllProperties;
                if (includeProperty || specificProperties.Contains("secUser"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // Follows the same pattern as secModule for the related user: the key is
                    // GuidUser, the display text is UserName, and sorting goes by
                    // secUser.UserName.
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secModuleUsers" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secUser.GuidUser" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "BusinessObjectSetName", Value = "secUsers" });
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 107,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secUser",
                        BusinessObjectSet = "secUsers",
                        PropertyNavigationKey = "GuidUser",
                        PropertyNavigationText = "UserName",
                        NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.Normal,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "UserName",
                        GetMethodDisplayValue = "GuidUser",
                        CustomProperties = customProperties,
                        PropertyName = "secUser",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secUser.UserName",
                        TypeName = "SOLLAVOCoreSecurityModel.secUser",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secUsers"
                    });
                }
                includeProperty = getAllProperties;
                if (includeProperty || specificProperties.Contains("secModuleUserDevices"))
                {
                    customProperties = new List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // In the one-to-many device collection, Fk holds the singular "secModuleUser".
                    // No navigation key, display text or GetMethod is set, and sorting goes by
                    // secModuleUserDevices.OS.
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secModuleUser" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModuleUserDevices.GuidModuleUserDevice" });
                    customProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "BusinessObjectSetName", Value = "secModuleUserDevices" });
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition()
                    {
                        Order = 108,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModuleUserDevice",
                        BusinessObjectSet = "secModuleUserDevices",
                        CustomProperties = customProperties,
                        PropertyName = "secModuleUserDevices",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModuleUserDevices.OS",
                        TypeName = "SOLLAVOCoreSecurityModel.secModuleUserDevice",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secModuleUserDevices"
                    });
                }
                // The list is cached before it is returned. The IsHidden changes made later by
                // GetContextModel and Showing therefore land on these same objects for every later
                // call in this instance.
                _properties = properties;
                return _properties;
            }
            else
            {
                return _properties;
            }
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel> uiModel)
        {
             // Wraps the model in event args so that OnVirtualLayoutSettings can adjust it or swap
             // in a different model.
             var customEvent = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel>>(){ UIModel = uiModel };
             OnVirtualLayoutSettings(this, customEvent);
            // When ApiWrapper.AllFields is set on the request context, every property becomes
            // visible after the layout hook. This overrides both the hook and the mode rules from
            // GetContextModel.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
                customEvent.UIModel.Properties.ForEach(p => p.IsHidden = false); 
             if (customEvent != null) 
                 uiModel = customEvent.UIModel;
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        
        protected override SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
			// The caller's filter is URL-decoded, then the "q" query value is appended directly
			// to it with no separator.
			filter = System.Web.HttpUtility.UrlDecode(filter);
			// Example: the filter "a%3D1" decodes to "a=1", and a q value of "x" then makes it
			// "a=1x".
			if (Request != null)
				if(!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();
			
			// Only a null context is replaced here, by one that carries just the current context.
			// A context missing a company or a user is passed on unchanged, unlike in GetByJson.
			if(contextRequest == null)
			{
				contextRequest = new SOLLAVO.Core.My.ContextRequest();
				contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
			}
			// Paging, ordering and extraParams go straight through to the business layer together
			// with the combined filter.
			var businessObjects = SOLLAVO.Core.Security.BR.secModuleUsersBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
			SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel apiModel = null;
			var apiModels = new List<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel>();
			foreach (var item in businessObjects) 
			{
					apiModel = new SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel();
					apiModel.Bind(item);
					apiModels.Add(apiModel);
			}
			// The All mode unhides AppNotificationToken and GuidModuleUser before Showing runs the
			// layout hook on the filled model.
			var uiModel = GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes.All, null);
			uiModel.Items = apiModels;
			Showing(ref uiModel);
			return uiModel;
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        
        protected override List<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
			// Returns only the items. They have gone through the same filter handling and the same
			// Showing pass as in GetByForShow.
			var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
			return uiModel.Items;
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        
        protected SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
			// The two short overloads fill the missing includes or context with null. The full
			// overload then replaces a null context through GetContextRequest.
			return GetByKey(id, null, contextRequest, dec);
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        
        protected SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel GetByKey(string id, string includes, bool dec)
        {
			return GetByKey(id, includes, null, dec);
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
			SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel businessObject = null;

			SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel> e = null;
			// Example: "ab-cd" becomes "ab/cd". This converted text is used only when dec is
			// false, as input to GetPropertyKey.
			string decId = id.Replace("-", "/");

			var returnValues = false;
			SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel item = null;
			if (e != null)
			{
			        returnValues = e.Cancel;
			        item = e.Item;
			}
			if (!returnValues && item == null)
			{
                Guid entityId = Guid.Empty;
                // When dec is true, id must be in a format that new Guid(string) accepts, or a
                // FormatException propagates. When dec is false, the same applies to the text
                // GetPropertyKey returns.
                if (dec)
                {
                    entityId = new Guid(id);
                }
                else
                {
                    entityId = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(decId, null));
                }

			    businessObject = new SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
			    // includes passes through to the business layer. A null result makes the method
			    // return null rather than an empty model.
			    var c = SOLLAVO.Core.Security.BR.secModuleUsersBR.Instance.GetByKey(entityId, GetUseMode(), contextRequest, includes);
			    if (c != null)
                    businessObject.Bind(c);
                else
                    return null;
			}
			else
			{
				businessObject = item;
			}
			// Models returned from here are marked as existing records so they are not treated as
			// new.
			businessObject.IsNew = false;
			return businessObject;
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        
        protected override SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode,  SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel model)
        {
            // This public override always passes decript false and a null id.
            return GetContextModel(formMode, model, false, null);
        }
        [Microsoft.AspNetCore.Mvc.ApiExplorerSettings(IgnoreApi = true)]
        private SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode,  SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel model, bool decript, Guid? id)
        {
            // Builds the screen model for one mode. The identifiers set here must match the route
            // area "SOLLAVOCoreSecurity" and controller "secModuleUsers" for generated screens to
            // call back into this controller.
            var uiModel = new SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secModuleUsers.secModuleUserModel>(true, "secModuleUsers");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secModuleUser";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secModuleUser";
            uiModel.EntitySetName = "secModuleUsers";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secModuleUsers";
            uiModel.PropertyKeyName = "GuidModuleUser";
            // The properties come from the per-instance cache, so the visibility changes in the
            // switch stay on the shared objects for later calls.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            switch (formMode)
            {
                case SOLLAVO.Core.Api.UIModelContextTypes.Filter:
                    // Filter mode unhides every field that is not named "Id" and is not a foreign
                    // key. It then hides, through SetHide, any field whose system property is set
                    // to something other than Tenant.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Tenant).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Edit:
                    // Edit mode unhides fields that are not Tenant, not foreign keys and not named
                    // "Id". GuidModuleUser, being the Tenant key, therefore keeps the IsHidden
                    // true it got in GetProperties.
                    uiModel.Properties.Where(p => p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Tenant && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
				    break;
                // The two partial-edit modes change no visibility here.
                case SOLLAVO.Core.Api.UIModelContextTypes.PartialEditAll: break;
                case SOLLAVO.Core.Api.UIModelContextTypes.PartialEditCheck: break;
                case SOLLAVO.Core.Api.UIModelContextTypes.All:
				    // Find returns null when the cached list lacks the field, for example when the
				    // list was built for specific properties. Each lookup is therefore checked
				    // before IsHidden is set.
				    if(uiModel.Properties.Find(p => p.PropertyName == "AppNotificationToken") != null)
				    {
					    uiModel.Properties.Find(p => p.PropertyName == "AppNotificationToken").IsHidden = false;
				    }
				    if(uiModel.Properties.Find(p => p.PropertyName == "GuidModuleUser") != null)
				    {
					    uiModel.Properties.Find(p => p.PropertyName == "GuidModuleUser").IsHidden = false;
				    }
                    break;
            }
            // SetDefaultProperties runs last, after the mode rules have set visibility.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
    }
}
