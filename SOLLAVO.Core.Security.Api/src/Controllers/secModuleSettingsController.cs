/*
 * Exposes the module-setting records of the security area as an API controller: incoming models
 * are turned into business objects and handed to the secModuleSettingsBR singleton for create,
 * bulk create, update, delete, count and keyed or filtered reads, and results are wrapped through
 * ResolveApiResponse. Filtered reads go from GetBy to GetByForShow to the business layer's GetBy.
 * Each result is bound into a model and placed in a UI model built by GetContextModel, which takes
 * field definitions from GetProperties and sets their visibility by form mode. GetProperties
 * caches its list in the _properties field, so the first call on an instance fixes the definitions
 * that every later call returns. Writes report failures in a different shape depending on
 * IsRESTRequest.
 */
using SOLLAVO.Core.Api.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The route template resolves to SOLLAVOCoreSecurity/secModuleSettings, because ASP.NET Core
    /// drops the Controller suffix from the class name when filling in [controller].
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secModuleSettingsController : ControllerBase<Models.secModuleSettings.secModuleSettingModel>
    {
        #region Public methods

        /// <summary>
        /// These event hooks are overridden with empty bodies, so nothing is added for this entity
        /// when they fire; IgnoreApi keeps them, like every member marked this way here, out of the
        /// API description.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, Core.Api.MyEventArgs<Core.Api.Models.UIModel<Models.secModuleSettings.secModuleSettingModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, Core.Api.MyEventArgs<Core.Api.Models.UIModel<Models.secModuleSettings.secModuleSettingModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, Core.Api.MyEventArgs<Core.Api.ContextActionModel<Models.secModuleSettings.secModuleSettingModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, Core.Api.MyEventArgs<Core.Api.Models.UIModel<Models.secModuleSettings.secModuleSettingModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, Core.Api.MyEventArgs<Core.Api.Models.UIModel<Models.secModuleSettings.secModuleSettingModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(Core.Api.AuthorizationEventArgs e)
        {
            // Passes the base authorization outcome through unchanged, including a null result.
            return e.ValidResult;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(Core.Entities.ApiWrapperCreate<Models.secModuleSettings.secModuleSettingModel> data, Core.My.ContextRequest contextRequest)
        {

            // The model is converted to a business object and stored first; the returned object is
            // wrapped in a model only when the caller asked for something back.
            var p = BR.secModuleSettingsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                var m = new Models.secModuleSettings.secModuleSettingModel(p);
                // The comparison is exact and case-sensitive, so ReturnType "key" returns only the
                // Id, while "Key" or any other non-null text returns the whole model.
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, m.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, m);
                }
            }
            // With no ReturnType the call still reports success but carries no data.
            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(Core.Entities.ApiWrapperCreate<Models.secModuleSettings.secModuleSettingModel> data, Core.My.ContextRequest contextRequest)
        {
            // Every incoming item is converted before anything is stored, and then the whole list
            // goes to the business layer in one CreateBulk call.
            var p = new List<BusinessObjects.secModuleSetting>();
            foreach (var m in data.Items)
            {
                p.Add(m.GetBusinessObject());
            }
            BR.secModuleSettingsBR.Instance.CreateBulk(p, contextRequest);

            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy,
                                                               string orderDir, Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The public override only forwards to GetByJson, which holds the context and error
            // handling.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy,
                                                              string orderDir, Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // A context missing any of its three parts is replaced as a whole by
            // GetContextRequest, so a caller-supplied context with only a User is discarded.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            // For non-REST requests exceptions from GetByJsonBase propagate to the caller; only
            // REST requests get them turned into a JSON error.
            if (!IsRESTRequest)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            else
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    // The exception itself is dropped, so the caller sees only the fixed result,
                    // message and data fields.
                    return Json(new { result= "error", message= "exception", data= "An error occurred while processing the request." });
                }
            }
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, Core.My.ContextRequest contextRequest)
        {
            // The filter text goes to the business layer as given, and the resulting count is
            // returned as the response data.
            var cnt = BR.secModuleSettingsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, cnt);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, Core.My.ContextRequest contextRequest)
        {
            // dec is true here, so id must already be plain Guid text; GetByKey returns null when
            // no record matches, and that null is sent as the data of a success response.
            var p = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, p);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<Models.secModuleSettings.secModuleSettingModel> models, Core.My.ContextRequest contextRequest)
        {
            // Conversion runs before the try block, so an exception while building a business
            // object is not caught by the handler below.
            var p = new List<BusinessObjects.secModuleSetting>();
            foreach (var m in models)
            {
                p.Add(m.GetBusinessObject());
            }
            try
            {
                // All objects are deleted in one call; "ok" as plain content is returned only to
                // non-REST callers.
                BR.secModuleSettingsBR.Instance.Delete(p, contextRequest);
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                // REST callers get the error wrapped by ResolveApiResponse, and other callers get
                // a generic error message as a bare JSON string.
                if (IsRESTRequest)                
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);                
                else
                    return Json("An error occurred while processing the request.");
            }

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<Models.secModuleSettings.secModuleSettingModel> models, Core.My.ContextRequest contextRequest)
        {
            var p = new List<BusinessObjects.secModuleSetting>();
            foreach (var m in models)
            {
                p.Add(m.GetBusinessObject());
            }
            try
            {
                // contextRequest and its CustomQuery are dereferenced here, so both must be set;
                // when the request names specific properties, every object goes through
                // UpdateAgile instead of Update.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Objects are updated one at a time, so if one call throws, the calls already
                    // made for earlier objects in the list are not undone by this method.
                    foreach (var m in p)
                    {
                        BR.secModuleSettingsBR.Instance.UpdateAgile(m, contextRequest);
                    }
                }
                else
                {
                    foreach (var m in p)
                    {
                        BR.secModuleSettingsBR.Instance.Update(m, contextRequest);
                    }
                }

                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                // Any failure in either update loop lands here and returns the same fixed message
                // for that request type.
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");               
            }
        }
        private void Validations(Models.secModuleSettings.secModuleSettingModel model)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns its argument unchanged.
            return context;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<Models.secModuleSettings.secModuleSettingModel> GetAll()
        {
            // Reads with an empty filter and a new ContextRequest that sets only a CustomQuery
            // ordering by ValueString ascending, so no Company or User from the current request is
            // passed on.
            var list = BR.secModuleSettingsBR.Instance.GetBy("", new Core.My.ContextRequest() { CustomQuery = new Core.My.CustomQuery() { OrderBy = "ValueString", SortDirection = Core.Data.SortDirection.ASCENDING} });
            var model = new List<Models.secModuleSettings.secModuleSettingModel>();
            Models.secModuleSettings.secModuleSettingModel m = null;
            foreach (var l in list)
            {
                // A fresh model is created and bound for each business object, so no model
                // instance is shared between list entries.
                m = new Models.secModuleSettings.secModuleSettingModel();
                m.Bind(l);
                model.Add(m);
            }
            return model;
        }





        #endregion

        #region Overrides

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<Core.Api.Models.PropertyDefinition> GetProperties(Core.Api.Models.UIModel uiModel, params string[] specificProperties)
        {
            // The short overload asks for encoded-key handling (decripted false) and no explicit
            // id.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<Core.Api.Models.PropertyDefinition> GetProperties(Core.Api.Models.UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // An empty or null specificProperties means every definition is built; for example
            // {"ValueString"} sets all to false, and only the ValueString definition is added.
            var all = true;
            if (specificProperties != null && specificProperties.Length > 0)
                all = false;
            var cps = new List<Core.Api.Models.CustomProperty>();
            // The cache is checked before specificProperties is looked at, so once _properties is
            // set, later calls return the same list whatever properties they name.
            if (_properties == null)
            {
                var properties = new List<Core.Api.Models.PropertyDefinition>();
                // The route or query value "id" is read; when not decripted, dashes become slashes
                // and the result goes through GetPropertyKey for GuidModuleSetting, and when
                // decripted, an explicit id replaces it.
                var _pkName = GetRouteDataOrQueryParam("id");
                if (_pkName != null)
                {
                    if (!decripted)
                    {
                        _pkName = Core.Entities.Utils.GetPropertyKey(_pkName.Replace("-", "/"), "GuidModuleSetting");
                    }
                    else
                    {
                        if (id != null) _pkName = id.Value.ToString();
                    }
                }

                if (all || specificProperties.Contains("GuidModuleSetting"))
                {
                    cps = new List<Core.Api.Models.CustomProperty>();

                    // The key field is required, starts hidden and carries the Id system tag,
                    // which GetContextModel uses to keep it visible in Add mode but hidden in Edit
                    // mode.
                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 100, CustomProperties = cps, PropertyName = "GuidModuleSetting", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = Core.Api.Models.SystemProperties.Id, IsDefaultProperty = false, SortBy = "GuidModuleSetting", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("GuidModule"))
                {
                    cps = new List<Core.Api.Models.CustomProperty>();

                    // Foreign-key fields are marked IsForeignKey, which keeps the Add and Edit
                    // branches of GetContextModel from unhiding them.
                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 101, IsForeignKey = true, CustomProperties = cps, PropertyName = "GuidModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidModule", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("GuidSetting"))
                {
                    cps = new List<Core.Api.Models.CustomProperty>();

                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 102, IsForeignKey = true, CustomProperties = cps, PropertyName = "GuidSetting", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidSetting", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("GuidSettingVaueDefault"))
                {
                    cps = new List<Core.Api.Models.CustomProperty>();

                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 103, IsForeignKey = true, CustomProperties = cps, PropertyName = "GuidSettingVaueDefault", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidSettingVaueDefault", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("Bytes"))
                {
                    cps = new List<Core.Api.Models.CustomProperty>();

                    // Bytes, CreatedDate and UpdatedDate carry system tags other than Id, so Add
                    // mode hides them through SetHide.
                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 104, CustomProperties = cps, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = Core.Api.Models.SystemProperties.Bytes, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("CreatedDate"))
                {
                    cps = new List<Core.Api.Models.CustomProperty>();

                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 105, CustomProperties = cps, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = Core.Api.Models.SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("UpdatedDate"))
                {
                    cps = new List<Core.Api.Models.CustomProperty>();

                    // Order 120 puts UpdatedDate after the other scalar fields (100 to 110) and
                    // the navigation fields (111 to 113); it is also the default sort field set in
                    // GetContextModel.
                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 120, CustomProperties = cps, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = Core.Api.Models.SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("ValueInt"))
                {
                    cps = new List<Core.Api.Models.CustomProperty>();

                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 107, CustomProperties = cps, PropertyName = "ValueInt", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ValueInt", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("ValueBoolean"))
                {
                    cps = new List<Core.Api.Models.CustomProperty>();

                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 108, CustomProperties = cps, PropertyName = "ValueBoolean", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ValueBoolean", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("ValueDecimal"))
                {
                    cps = new List<Core.Api.Models.CustomProperty>();

                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 109, CustomProperties = cps, PropertyName = "ValueDecimal", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ValueDecimal", TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("ValueString"))
                {
                    cps = new List<Core.Api.Models.CustomProperty>();

                    // ValueString is the only definition with IsDefaultProperty true and the only
                    // one with a length limit, 4000; GetAll also sorts by it.
                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 110, CustomProperties = cps, PropertyName = "ValueString", MaxLength = 4000, Nullable = true, IsDefaultProperty = true, SortBy = "ValueString", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("secModule"))
                {
                    /* Navigation property*/
                    cps = new List<Core.Api.Models.CustomProperty>();
                    // Each navigation property carries three custom entries: the set name of this
                    // entity, the path used to filter by the related key, and the related set
                    // name.
                    cps.Add(new Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secModuleSettings" });
                    cps.Add(new Core.Api.Models.CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                    cps.Add(new Core.Api.Models.CustomProperty() { Name = "BusinessObjectSetName", Value = "secModules" });


                    // Declared many-to-one, with choices loaded by a method named GetAll on the
                    // secModules set, shown by Name and valued by GuidModule; sorting on this
                    // column goes by secModule.Name.
                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 111, ModuleKey= "SOLLAVOCoreSecurity", BusinessObjectKey= "secModule", BusinessObjectSet= "secModules", PropertyNavigationKey = "GuidModule", PropertyNavigationText = "Name", NavigationPropertyType = Core.Api.Models.NavigationPropertyTypes.ManyToOne, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidModule", CustomProperties = cps, PropertyName = "secModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secModule.Name", TypeName = "SOLLAVOCoreSecurityModel.secModule", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secModules" });
                }

                if (all || specificProperties.Contains("secSetting"))
                {
                    /* Navigation property*/
                    cps = new List<Core.Api.Models.CustomProperty>();
                    cps.Add(new Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secModuleSettings" });
                    cps.Add(new Core.Api.Models.CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secSetting.GuidSetting" });
                    cps.Add(new Core.Api.Models.CustomProperty() { Name = "BusinessObjectSetName", Value = "secSettings" });


                    // Same pattern as secModule, keyed by GuidSetting and sorted by
                    // secSetting.Name.
                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 112, ModuleKey= "SOLLAVOCoreSecurity", BusinessObjectKey= "secSetting", BusinessObjectSet= "secSettings", PropertyNavigationKey = "GuidSetting", PropertyNavigationText = "Name", NavigationPropertyType = Core.Api.Models.NavigationPropertyTypes.ManyToOne, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidSetting", CustomProperties = cps, PropertyName = "secSetting", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secSetting.Name", TypeName = "SOLLAVOCoreSecurityModel.secSetting", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secSettings" });
                }

                if (all || specificProperties.Contains("secSettingValue"))
                {
                    /* Navigation property*/
                    cps = new List<Core.Api.Models.CustomProperty>();
                    cps.Add(new Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secModuleSettings" });
                    cps.Add(new Core.Api.Models.CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secSettingValue.GuidSettingVaue" });
                    cps.Add(new Core.Api.Models.CustomProperty() { Name = "BusinessObjectSetName", Value = "secSettingValues" });


                    // This navigation is keyed and filtered by GuidSettingVaue and shown by Title,
                    // while the scalar column on this entity is GuidSettingVaueDefault; names are
                    // used exactly as spelled.
                    properties.Add(new Core.Api.Models.PropertyDefinition(){ Order = 113, ModuleKey= "SOLLAVOCoreSecurity", BusinessObjectKey= "secSettingValue", BusinessObjectSet= "secSettingValues", PropertyNavigationKey = "GuidSettingVaue", PropertyNavigationText = "Title", NavigationPropertyType = Core.Api.Models.NavigationPropertyTypes.ManyToOne, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidSettingVaue", CustomProperties = cps, PropertyName = "secSettingValue", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secSettingValue.Title", TypeName = "SOLLAVOCoreSecurityModel.secSettingValue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secSettingValues" });
                }


				// The first built list, even a partial one, becomes the cached result for this
				// instance.
				_properties = properties;
                return _properties;
            }
            else
                return _properties;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        void Showing(ref Core.Api.Models.UIModel<Models.secModuleSettings.secModuleSettingModel> uiModel)
        {
            // The UI model is handed to the layout hook, which may change it before the AllFields
            // check runs.
            var customEventArgs = new Core.Api.MyEventArgs<Core.Api.Models.UIModel<Models.secModuleSettings.secModuleSettingModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, customEventArgs);
            
			// When the request wrapper asks for all fields, every property is unhidden, overriding
			// the visibility chosen by form mode.
			if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
                customEventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);

            // The ref parameter lets the caller receive the UI model held by the event arguments,
            // which a hook may have replaced.
            if (customEventArgs != null)
                uiModel = customEventArgs.UIModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Core.Api.Models.UIModel<Models.secModuleSettings.secModuleSettingModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // Request can be null when the method runs outside an HTTP request, so the q value is
            // appended only when one exists.
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

			// A null context is replaced by a new one carrying only the current context; unlike
			// GetByJson, this does not call GetContextRequest.
			if (contextRequest == null)
            {
                contextRequest = new Core.My.ContextRequest();
                contextRequest.CurrentContext = Core.My.Context.CurrentContext;
            }
            
            // Paging, ordering and the use mode from GetUseMode are all applied in the business
            // layer, and this method only binds what comes back.
            var list = BR.secModuleSettingsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            
            Models.secModuleSettings.secModuleSettingModel m = null;
            var mlist = new List<Models.secModuleSettings.secModuleSettingModel>();
            foreach (var l in list)
            {
                m = new Models.secModuleSettings.secModuleSettingModel();
                m.Bind(l);
                mlist.Add(m);
            }
            // The list form mode makes GetContextModel unhide UpdatedDate, ValueString and
            // GuidModuleSetting before the items are attached.
            var uiModel = GetContextModel(Core.Api.UIModelContextTypes.List, null);
            uiModel.Items = mlist;
            // Showing runs last, so layout hooks and the AllFields option see the populated items.
            Showing(ref uiModel);
            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<Models.secModuleSettings.secModuleSettingModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // Builds the full UI model and returns only its items, so the layout hook still runs
            // for plain list reads.
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secModuleSettings.secModuleSettingModel GetByKey(string id, Core.My.ContextRequest contextRequest, bool dec)
        {
            // Keyed lookup without includes.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secModuleSettings.secModuleSettingModel GetByKey(string id, string includes, bool dec)
        {
            // Keyed lookup without a context; GetContextRequest supplies one later.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secModuleSettings.secModuleSettingModel GetByKey(string id, string includes, Core.My.ContextRequest contextRequest, bool dec)
        {
            Models.secModuleSettings.secModuleSettingModel m = null;
            Core.Api.ControllerEventArgs<Models.secModuleSettings.secModuleSettingModel> e = null;            

            // Dashes in an encoded key are turned into slashes before it is passed to
            // GetPropertyKey.
            var _pkFieldName = id.Replace("-", "/");
            var cancel = false;
            Models.secModuleSettings.secModuleSettingModel item = null;
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }

            if (!cancel && item == null)
            {
                var _id = Guid.Empty;
                // With dec true the id is parsed directly, so standard Guid text with dashes
                // works; otherwise the slash form is decoded by GetPropertyKey first.
                if (dec)
                {
                    _id = new Guid(id);
                }
                else
                {
                    // The Guid constructor throws FormatException when the decoded text is not a
                    // valid Guid.
                    _id = new Guid(Core.Entities.Utils.GetPropertyKey(_pkFieldName, null));

                }
                m = new Models.secModuleSettings.secModuleSettingModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                // includes goes to the business layer as given; when no record is found the method
                // returns null instead of an empty model.
                var l = BR.secModuleSettingsBR.Instance.GetByKey(_id, GetUseMode(), contextRequest, includes);
                if (l != null)
                    m.Bind(l);
                else
                    return null;
            }
            else
            {
                m = item;
            }
            // A model read from storage is marked as not new.
            m.IsNew = false;
            return m;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Core.Api.Models.UIModel<Models.secModuleSettings.secModuleSettingModel> GetContextModel(Core.Api.UIModelContextTypes formMode, Models.secModuleSettings.secModuleSettingModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        Core.Api.Models.UIModel<Models.secModuleSettings.secModuleSettingModel> GetContextModel(Core.Api.UIModelContextTypes formMode, Models.secModuleSettings.secModuleSettingModel model, bool decript, Guid? id)
        {
            // The set name and key property name here must match the names used in GetProperties
            // so the UI model can locate the key field.
            var uiModel = new Core.Api.Models.UIModel<Models.secModuleSettings.secModuleSettingModel>(true, "secModuleSettings");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secModuleSetting";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secModuleSetting";
            uiModel.EntitySetName = "secModuleSettings";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secModuleSettings";
            uiModel.PropertyKeyName = "GuidModuleSetting";
            // The definitions come from the per-instance cache, so the IsHidden changes below
            // write to the same PropertyDefinition objects and carry over to later calls on this
            // instance.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // Lists default to the newest update first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = Core.Api.UIModelSortDirection.Descending;
            
            switch (formMode)
            {
                case Core.Api.UIModelContextTypes.Add:
                    // For Add, non-foreign-key fields are unhidden; then fields with a system tag
                    // other than Id are hidden again, leaving GuidModuleSetting visible while
                    // Bytes, CreatedDate and UpdatedDate end up hidden.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != Core.Api.Models.SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case Core.Api.UIModelContextTypes.Edit:
                    // For Edit, the Id-tagged key field and the foreign keys keep their current
                    // state and every other field is unhidden.
                    uiModel.Properties.Where(p => p.SystemProperty != Core.Api.Models.SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;
                case Core.Api.UIModelContextTypes.New:
                    break;
                case Core.Api.UIModelContextTypes.AddEditDelete:
                    break;
                case Core.Api.UIModelContextTypes.List:
                    // Each field is unhidden only if the list contains it, since a partial
                    // definition list may lack it.
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    { 
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "ValueString") != null)
                    { 
                        uiModel.Properties.Find(p => p.PropertyName == "ValueString").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidModuleSetting") != null)
                    { 
                        uiModel.Properties.Find(p => p.PropertyName == "GuidModuleSetting").IsHidden = false;
                    }


                    break;
                case Core.Api.UIModelContextTypes.Details:
                    break;
            }
            // Defaults are applied after visibility has been set for the form mode.
            SetDefaultProperties(uiModel);

            return uiModel;
        }
        #endregion

        private Core.Api.ControllerEventArgs<Models.secModuleSettings.secModuleSettingModel> e = null;
        /// <summary>
        /// Cached property definitions, filled on the first GetProperties call and reused for the
        /// life of the controller instance.
        /// </summary>
        private List<Core.Api.Models.PropertyDefinition> _properties = null;
    }
}
