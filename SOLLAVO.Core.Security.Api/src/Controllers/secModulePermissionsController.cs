/*
 * Serves create, read, update, delete and count requests for module-permission records, each keyed
 * by a module Guid and a permission Guid, under the SOLLAVOCoreSecurity area. The base-class Api
 * hooks turn incoming models into business objects with GetBusinessObject and hand them to the
 * secModulePermissionsBR singleton, while reads bind the returned business objects back into
 * secModulePermissionModel instances. List reads go through GetByForShow, which wraps the results
 * in a UIModel built by GetContextModel from the property definitions that GetProperties creates
 * once and keeps in _properties. Single reads split the composite key in GetByKey, either by place
 * from a "module|permission" string or by property name through _Utils.GetPropertyKey. Errors are
 * answered differently for REST and non-REST requests, as chosen by IsRESTRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Security.Api.Controllers;
using SOLLAVO.Core.Security.Api.Models.secModulePermissions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Newtonsoft.Json;
using System.Net;
using System.Web;
using SOLLAVO.Core.Api.Models;
using _Utils = SOLLAVO.Core.Entities.Utils;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// The route template resolves to "SOLLAVOCoreSecurity/secModulePermissions", because ASP.NET
	/// Core fills [area] from the Area attribute and drops the "Controller" suffix for
	/// [controller].
	/// </summary>
	[ApiController]
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    public class secModulePermissionsController : ControllerBase<secModulePermissionModel>
	{
        /// <summary>
        /// These five hook overrides have empty bodies, so no extra work is done for the filter,
        /// export-action, download, showing and UI-settings events of this entity. IgnoreApi keeps
        /// them out of the generated API description.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secModulePermissionModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secModulePermissionModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<secModulePermissionModel>> e) { }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secModulePermissionModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secModulePermissionModel>> e) { }

        /// <summary>
        /// Adds no rule of its own and returns whatever validity result the base authorization step
        /// already placed in the event arguments.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        #region Api
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secModulePermissionModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The BR returns the stored business object, which is wrapped in a new model only when
            // the caller asked for something back.
            var item = SOLLAVO.Core.Security.BR.secModulePermissionsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // A null ReturnType gives a success response with no data. "key" returns only the
            // created model's Id, and any other value returns the whole created model.
            if (data.ReturnType != null)
            {
                secModulePermissionModel itemCreated = new secModulePermissionModel(item);

                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, itemCreated.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, itemCreated);
                }
            }
            else
            {
                return ResolveApiResponse("success", null, null, null);
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secModulePermissionModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Each API model is converted first, and all of them are then passed to the BR in one
            // CreateBulk call. data.Items must not be null, or the foreach throws before anything
            // is created.
            List<SOLLAVO.Core.Security.BusinessObjects.secModulePermission> list = new List<SOLLAVO.Core.Security.BusinessObjects.secModulePermission>();
            foreach (var ele in data.Items)
            {
                list.Add(ele.GetBusinessObject());
            }
            SOLLAVO.Core.Security.BR.secModulePermissionsBR.Instance.CreateBulk(list, contextRequest);
                        
            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // Adds nothing of its own and only forwards the base hook to GetByJson.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // The caller's context is replaced with the current one when it has no company or no
            // user. A context that has a company but a null user is also replaced.
            if (!(contextRequest != null && contextRequest.Company != null) || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // For non-REST requests any exception from GetByJsonBase propagates to the caller.
            // Only REST requests get the JSON error object below.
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
                    // The error message is a generic text; exception details are not returned.
                    return Json(new { result = "error", error = "exception", message = "An unexpected error occurred." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The filter reaches the BR exactly as received, without the URL decoding that
            // GetByForShow applies.
            var count = SOLLAVO.Core.Security.BR.secModulePermissionsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // dec is true here, so id must be the plain "module|permission" form. When no record
            // matches, GetByKey returns null and the success response carries null data.
            var model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secModulePermissionModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Every model is converted before the try block, so a failure in GetBusinessObject is
            // not caught by the handler below.
            List<SOLLAVO.Core.Security.BusinessObjects.secModulePermission> list = new List<SOLLAVO.Core.Security.BusinessObjects.secModulePermission>();
            foreach (var ele in models)
            {
                list.Add(ele.GetBusinessObject());
            }

            try
            {
                // Deletion is done as one call for the whole list. Failures are reported as a
                // success-shaped error response for REST requests and as a generic error text
                // for other requests.
                SOLLAVO.Core.Security.BR.secModulePermissionsBR.Instance.Delete(list, contextRequest);

                // A successful delete is answered with the standard success wrapper for REST
                // callers and with the plain text "ok" for others.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return Content("ok");
                }
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                }
                else
                {
                    return Json("An unexpected error occurred.");
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secModulePermissionModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // As with delete, all conversions happen before the try block and outside its error
            // handling.
            List<SOLLAVO.Core.Security.BusinessObjects.secModulePermission> list = new List<SOLLAVO.Core.Security.BusinessObjects.secModulePermission>();
            foreach (var ele in models)
            {
                list.Add(ele.GetBusinessObject());
            }

            try
            {
                // When the request names specific properties, each item goes through UpdateAgile.
                // Otherwise the full Update is used. contextRequest and its CustomQuery must not
                // be null, or this check throws outside any REST-specific handling.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Items are updated one BR call at a time in list order. If one throws, the
                    // loop stops, and the items before it have already been passed to the BR.
                    foreach (SOLLAVO.Core.Security.BusinessObjects.secModulePermission o in list)
                    {
                        SOLLAVO.Core.Security.BR.secModulePermissionsBR.Instance.UpdateAgile(o, contextRequest);
                    }
                }
                else
                {
                    foreach (SOLLAVO.Core.Security.BusinessObjects.secModulePermission o in list)
                    {
                        SOLLAVO.Core.Security.BR.secModulePermissionsBR.Instance.Update(o, contextRequest);
                    }
                }

                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return Content("ok");
                }
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                }
                else
                {
                    return Json("An unexpected error occurred.");
                }
            }
        }
        #endregion

        private void Validations(secModulePermissionModel model)
        {
            
        }

        #region Controller Actions
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        #region Combos

        #region GetAll
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secModulePermissionModel> GetAll()
        {
            List<SOLLAVO.Core.Security.Api.Models.secModulePermissions.secModulePermissionModel> list = new List<secModulePermissionModel>();
            // Reads every record with an empty filter, sorted by GuidModule ascending. It builds a
            // fresh ContextRequest rather than using the current request's context.
            List<SOLLAVO.Core.Security.BusinessObjects.secModulePermission> collection = SOLLAVO.Core.Security.BR.secModulePermissionsBR.Instance.GetBy("", new SOLLAVO.Core.My.ContextRequest() { CustomQuery = new SOLLAVO.Core.My.CustomQuery() { OrderBy = "GuidModule", SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending } });
            secModulePermissionModel model = null;
            foreach (var bo in collection)
            {
                // A new model is created per business object, so each list entry is a separate
                // instance.
                model = new secModulePermissionModel();
                model.Bind(bo);
                list.Add(model);
            }
            return list;
        }
        #endregion

        #endregion
        #endregion

        #region Methods

        #region GetProperties
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
		{
            // Forwards with decripted false and no id, so any key in the route or query is treated
            // as the encoded form.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
		{
            // all stays true when specificProperties is null or empty, and then every definition
            // below is added.
            bool all = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                all = false;
            }

            List<CustomProperty> _customProperties = new List<CustomProperty>();
            // The list is built only on the first call and kept in _properties. Every later call
            // on this controller instance returns that same list, whatever specificProperties,
            // decripted or id are passed.
            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();

                // An encoded id has each "-" turned back into "/" before the GuidModule part is
                // read by name. With decripted true, a supplied id replaces the raw string.
                string strid = GetRouteDataOrQueryParam("id");
                if (strid != null)
                {
                    if (!decripted)
                    {
                        strid = _Utils.GetPropertyKey(strid.Replace("-", "/"), "GuidModule");
                    }
                    else
                    {
                        if (id.HasValue) strid = id.Value.ToString();
                    }
                }

                // Each definition gets its own CustomProperties list, so custom properties added
                // for one property never show up on another.
                if (all || specificProperties.Contains("GuidModule"))
                {
                    _customProperties = new List<CustomProperty>();
                    // Order values run from 100 to 104 in the order the definitions are added.
                    // GuidModule is the only definition marked as the default property.
                    properties.Add(new PropertyDefinition { Order = 100, IsForeignKey = true, CustomProperties = _customProperties, PropertyName = "GuidModule", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Id, IsDefaultProperty = true, SortBy = "GuidModule", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("GuidPermission"))
                {
                    _customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 101, IsForeignKey = true, CustomProperties = _customProperties, PropertyName = "GuidPermission", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Id, IsDefaultProperty = false, SortBy = "GuidPermission", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("GuidModulePermission"))
                {
                    _customProperties = new List<CustomProperty>();
                    // GuidModulePermission is the one Guid definition not flagged as a foreign key
                    // and with no system property, which matters for the visibility rules in
                    // GetContextModel.
                    properties.Add(new PropertyDefinition { Order = 102, CustomProperties = _customProperties, PropertyName = "GuidModulePermission", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "GuidModulePermission", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                if (all || specificProperties.Contains("secModule"))
                {
                    _customProperties = new List<CustomProperty>();
                    _customProperties.Add(new CustomProperty { Name = "Fk", Value = "secModulePermissions" });
                    _customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                    _customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secModules" });
                    // The navigation definitions describe a lookup that calls GetAll, shows Name
                    // and stores GuidModule. Sorting goes by the related module's Name.
                    properties.Add(new PropertyDefinition { Order = 103, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secModule", BusinessObjectSet = "secModules", PropertyNavigationKey = "GuidModule", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.FK, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidModule", CustomProperties = _customProperties, PropertyName = "secModule", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secModule.Name", TypeName = "SOLLAVOCoreSecurityModel.secModule", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secModules" });
                }

                if (all || specificProperties.Contains("secPermission"))
                {
                    _customProperties = new List<CustomProperty>();
                    _customProperties.Add(new CustomProperty { Name = "Fk", Value = "secModulePermissions" });
                    _customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secPermission.GuidPermission" });
                    _customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secPermissions" });
                    // Built the same way as the module lookup, but it points at secPermissions and
                    // stores GuidPermission.
                    properties.Add(new PropertyDefinition { Order = 104, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secPermission", BusinessObjectSet = "secPermissions", PropertyNavigationKey = "GuidPermission", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.FK, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidPermission", CustomProperties = _customProperties, PropertyName = "secPermission", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secPermission.Name", TypeName = "SOLLAVOCoreSecurityModel.secPermission", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secPermissions" });
                }

                _properties = properties;
                return _properties;
            }
			else return _properties;
        }
        #endregion

        #region Showing
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secModulePermissionModel> uiModel)
        {
            // The UIModel is placed in event arguments so OnVirtualLayoutSettings can change its
            // layout or replace it before the result is copied back.
            var ea = new SOLLAVO.Core.Api.MyEventArgs<UIModel<secModulePermissionModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, ea);
            
            // When the API wrapper asks for all fields, every property is shown, overriding the
            // hidden flags set in GetContextModel and the layout hook.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                ea.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (ea != null)
            {
                // The ref parameter receives whatever UIModel the layout hook left in the event
                // arguments, so a replaced model reaches the caller.
                uiModel = ea.UIModel;
            }
        }
        #endregion

        #region GetByForShow
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secModulePermissionModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The "q" query value is appended directly to filter with no separator. The combined
            // filter is URL-decoded once, when it is passed to the BR below.
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            // A missing context is built from SOLLAVO.Core.My.Context.CurrentContext alone, with
            // no company or user copied in as GetByJson does.
            if (contextRequest == null)
            {
                contextRequest = new SOLLAVO.Core.My.ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            // The BR receives paging, sorting and the use mode from GetUseMode along with the
            // decoded filter. For example, a filter of "x%3D1" reaches the BR as "x=1".
            List<SOLLAVO.Core.Security.BusinessObjects.secModulePermission> list = SOLLAVO.Core.Security.BR.secModulePermissionsBR.Instance.GetBy(HttpUtility.UrlDecode(filter), pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secModulePermissionModel model = null;
            List<secModulePermissionModel> models = new List<secModulePermissionModel>();
            foreach (var bo in list)
            {
                model = new secModulePermissionModel();
                model.Bind(bo);
                models.Add(model);
            }

            // The results are always wrapped in an Index-context UIModel, so GuidModule and
            // GuidPermission are shown in it.
            UIModel<secModulePermissionModel> uiModel = GetContextModel(UIModelContextTypes.Index, null);
            uiModel.Items = models;
            Showing(ref uiModel);
            return uiModel;
        }
        #endregion

        #region GetBy
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secModulePermissionModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // Goes through the full UI pipeline, including the layout hook, and then returns only
            // the bound items.
            UIModel<secModulePermissionModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }
        #endregion

        #region GetByKey
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModulePermissionModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            // Forwards with no includes, so only the base record is loaded.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModulePermissionModel GetByKey(string id, string includes, bool dec)
        {
            // Forwards with a null context, so the current request context is used further down.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModulePermissionModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            secModulePermissionModel model = null;
            SOLLAVO.Core.Api.ControllerEventArgs<secModulePermissionModel> e = null;

            // strId is used only for the encoded path, where "-" marks are turned back into "/"
            // before _Utils.GetPropertyKey reads the parts.
            string strId = id.Replace("-", "/");
            bool cancel = false;
            secModulePermissionModel item = null;
            // e is a local that is set to null just above, so cancel stays false and item stays
            // null, and the lookup branch below runs.
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }

            if (!cancel && item == null)
            {
                Guid _guidModule = Guid.Empty;
                // When dec is true, the id is the plain key, "module|permission" as the business
                // object's Key gives it, and each part is taken by its place. new Guid throws
                // FormatException if a part is not a valid Guid string.
                if (dec)
                {
                    _guidModule = new Guid(id.Split('|')[0]);
                }
                else
                {
                    // Each key part is read by its own property name. Whatever
                    // _Utils.GetPropertyKey returns, it must parse as a Guid or the constructor throws.
                    _guidModule = new Guid(_Utils.GetPropertyKey(strId, "GuidModule"));
                }

                Guid _guidPermission = Guid.Empty;
                if (dec)
                {
                    // The id must contain a "|". Without one, Split returns a single element and
                    // index 1 throws IndexOutOfRangeException. For example, "a|b" gives "a" for
                    // the module part and "b" for the permission part.
                    _guidPermission = new Guid(id.Split('|')[1]);
                }
                else
                {
                    _guidPermission = new Guid(_Utils.GetPropertyKey(strId, "GuidPermission"));
                }

                model = new secModulePermissionModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                // The BR looks up the record by both key parts. includes is passed through so
                // related data can be loaded along with it.
                var bo = SOLLAVO.Core.Security.BR.secModulePermissionsBR.Instance.GetByKey(_guidModule, _guidPermission, GetUseMode(), contextRequest, includes);
                // A missing record makes the method return null rather than an empty model.
                if (bo != null)
                    model.Bind(bo);
                else
                    return null;
            }
            else
            {
                model = item;
            }
            // Marks the model as an existing record, so later UI use treats it as an edit rather
            // than a new entry.
            model.IsNew = false;
            return model;
        }
        #endregion

        #region GetContextModel
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secModulePermissionModel> GetContextModel(UIModelContextTypes formMode, secModulePermissionModel model)
        {
            // Forwards with decript false and no id, matching the defaults that GetProperties
            // uses.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secModulePermissionModel> GetContextModel(UIModelContextTypes formMode, secModulePermissionModel model, bool decript, Guid? id)
        {
            // The UIModel is filled with fixed area, entity and controller names. GuidModule is
            // named as the key property even though the record's key also includes GuidPermission.
            UIModel<secModulePermissionModel> uiModel = new UIModel<secModulePermissionModel>(true, "secModulePermissions");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secModulePermission";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secModulePermission";
            uiModel.EntitySetName = "secModulePermissions";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secModulePermissions";
            uiModel.PropertyKeyName = "GuidModule";
            // The property list is the shared cached list from GetProperties, so the IsHidden
            // changes below alter the same definition objects on every later call on this
            // instance.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            switch (formMode)
            {
                case UIModelContextTypes.Edit:
                    // In Edit mode, the non-foreign-key properties GuidModulePermission, secModule
                    // and secPermission are shown. GuidModule and GuidPermission keep their hidden
                    // flag because they are foreign keys.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    //No edit fields
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.New:
                    // In New mode the shown properties are GuidModulePermission, secModule and
                    // secPermission. The two key Guids stay hidden because they are both system Id
                    // properties and foreign keys.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;
                case UIModelContextTypes.Show:
                    break;
                case UIModelContextTypes.Filters:
                    break;
                case UIModelContextTypes.Index:
                    // In Index mode, the two key Guids that are hidden by default are made
                    // visible. Each lookup is guarded, so a definition left out by
                    // specificProperties is skipped without an error.
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidModule") != null)
                    { uiModel.Properties.Find(p => p.PropertyName == "GuidModule").IsHidden = false; }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidModule") != null)
                    { uiModel.Properties.Find(p => p.PropertyName == "GuidModule").IsHidden = false; }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidPermission") != null)
                    { uiModel.Properties.Find(p => p.PropertyName == "GuidPermission").IsHidden = false; }
                    break;
                case UIModelContextTypes.List:
                    break;
            }
            // SetDefaultProperties runs after the mode-specific visibility changes, so it sees the
            // final hidden flags.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
        #endregion

        #endregion

        private SOLLAVO.Core.Api.ControllerEventArgs<secModulePermissionModel> e = null;
        /// <summary>
        /// Holds the property definitions built by the first GetProperties call on this controller
        /// instance. Nothing shown here resets it.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        public secModulePermissionsController() : base() { }
	}
}
