/*
 * Exposes role, module, business object and permission records through REST-style operations. Each
 * write turns incoming view models into business objects with GetBusinessObject and passes them to
 * secRoleModuleObjectPermissionsBR.Instance. The result is wrapped by ResolveApiResponse, Content
 * or Json, depending on whether the request is a REST request. Reads run from GetBy through
 * GetByForShow: business objects are loaded, each is bound into a new model, and the models are
 * wrapped in a UIModel built by GetContextModel. GetContextModel takes its field descriptions from
 * GetProperties, which builds them on the first call and keeps them in _properties for later calls
 * on the same instance. One record is identified by four Guids, and GetByKey reads them out of the
 * id string.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secRoleModuleObjectPermissions;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;
namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The [controller] route token is the class name without its Controller suffix, so routes are
    /// the area name followed by that name. The generic argument of ControllerBase ties the base
    /// class's actions to secRoleModuleObjectPermissionModel.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secRoleModuleObjectPermissionsController : ControllerBase<secRoleModuleObjectPermissionModel>
    {
        private ControllerEventArgs<secRoleModuleObjectPermissionModel> e = null;

        /// <summary>
        /// The virtual UI hooks below are overridden with empty bodies, so filter, export,
        /// download, show and UI-settings events add nothing for this entity. IgnoreApi keeps each
        /// of these members out of generated API descriptions.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(System.Object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secRoleModuleObjectPermissionModel>> e)
        {
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(System.Object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secRoleModuleObjectPermissionModel>> e)
        {
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(System.Object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<secRoleModuleObjectPermissionModel>> e)
        {
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(System.Object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secRoleModuleObjectPermissionModel>> e)
        {
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(System.Object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secRoleModuleObjectPermissionModel>> e)
        {
        }
        /// <summary>
        /// Returns the verdict already placed in ValidResult, so this controller adds no rule of
        /// its own; a null result stays null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        /// <summary>
        /// Creates one record from data.Item. With a null ReturnType the response carries only the
        /// status. With "key" it carries the Id of a model built from the created business object
        /// r. Any other non-null value returns that whole model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secRoleModuleObjectPermissionModel> data, ContextRequest contextRequest)
        {
            var r = secRoleModuleObjectPermissionsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                var model = new secRoleModuleObjectPermissionModel(r);
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, model.Id);
                else
                    return ResolveApiResponse("success", null, null, model);
            }
            return ResolveApiResponse("success");
        }
        /// <summary>
        /// Every item is converted before the single CreateBulk call, so if GetBusinessObject
        /// throws for any item, nothing reaches the business layer. data.Items is iterated directly
        /// and must not be null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secRoleModuleObjectPermissionModel> data, ContextRequest contextRequest)
        {
            var r = new List<secRoleModuleObjectPermission>();
            foreach (var item in data.Items)
            {
                r.Add(item.GetBusinessObject());
            }
            secRoleModuleObjectPermissionsBR.Instance.CreateBulk(r, contextRequest);
            return ResolveApiResponse("success");
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }
        /// <summary>
        /// A context that lacks a company or a user, or that is null, is replaced by
        /// GetContextRequest, so callers may pass null here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();
            // For REST requests, exceptions are turned into a JSON error body that carries a
            // generic message. Other requests let the exception propagate.
            if (!this.IsRESTRequest)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            else
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception)
                {
                    return Json(new { Status = "error", ErrorCode = "exception", Message = "An unexpected error occurred." });
                }
            }
        }
        /// <summary>
        /// Only the count of records matching filter is returned, as the data of a success
        /// response.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            var r = secRoleModuleObjectPermissionsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, r);
        }
        /// <summary>
        /// dec is passed as true, so GetByKey reads id as the plain pipe-separated key. When no
        /// record matches, GetByKey returns null and the success response carries null data.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            var r = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, r);
        }

        /// <summary>
        /// The models are converted outside the try block, so an exception from GetBusinessObject
        /// escapes instead of becoming an error response. Delete gets the whole list in one call.
        /// On failure, REST callers get a generic message, and other callers get the exception's
        /// ToString text as JSON.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secRoleModuleObjectPermissionModel> models, ContextRequest contextRequest)
        {
            var objs = new List<secRoleModuleObjectPermission>();
            foreach (var m in models)
            {
                objs.Add(m.GetBusinessObject());
            }
            try
            {
                secRoleModuleObjectPermissionsBR.Instance.Delete(objs, contextRequest);
                if (this.IsRESTRequest)
                    return ResolveApiResponse("success");
                else
                    return Content("ok");
            }
            catch (Exception ex)
            {
                if (this.IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                else
                    return Json(ex.ToString());
            }
        }

        /// <summary>
        /// Objects are updated one call at a time. If an exception is thrown part-way, the earlier
        /// objects have already been passed to the business layer while the response still reports
        /// an error. Non-REST callers get the same "ok" or exception-text responses as in delete.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secRoleModuleObjectPermissionModel> models, ContextRequest contextRequest)
        {
            var objs = new List<secRoleModuleObjectPermission>();
            foreach (var m in models)
            {
                objs.Add(m.GetBusinessObject());
            }
            try
            {
                // A non-empty SpecificProperties list selects UpdateAgile for every object,
                // otherwise Update is used. contextRequest, CustomQuery and SpecificProperties are
                // dereferenced without checks, so a null among them throws inside the try and
                // comes back as an error response.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var o in objs)
                    {
                        secRoleModuleObjectPermissionsBR.Instance.UpdateAgile(o, contextRequest);
                    }
                }
                else
                {
                    foreach (var o in objs)
                    {
                        secRoleModuleObjectPermissionsBR.Instance.Update(o, contextRequest);
                    }
                }
                if (this.IsRESTRequest)
                    return ResolveApiResponse("success");
                else
                    return Content("ok");
            }
            catch (Exception ex)
            {
                if (this.IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                else
                    return Json(ex.ToString());
            }
        }
        private void Validations(secRoleModuleObjectPermissionModel model)
        {
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        public Object Authorization(object context)
        {
            return context;
        }
        /// <summary>
        /// Loads every record with an empty filter, sorted by Bytes descending, and binds each into
        /// a new model. The context it builds carries only the custom query, with no company or
        /// user set.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secRoleModuleObjectPermissionModel> GetAll()
        {
            var r = secRoleModuleObjectPermissionsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Bytes", SortDirection = SortDirection.Descending } });
            var l = new List<secRoleModuleObjectPermissionModel>();
            secRoleModuleObjectPermissionModel model = null;
            foreach (var bm in r)
            {
                model = new secRoleModuleObjectPermissionModel();
                model.Bind(bm);
                l.Add(model);
            }
            return l;
        }

        /// <summary>
        /// Delegates with decripted false and no id, so a route or query "id" is treated as an
        /// encoded key.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }
        /// <summary>
        /// Definitions are built only when _properties is null. After that the stored list is
        /// returned as is, whatever uiModel, decripted, id or specificProperties are passed. On the
        /// first build, a non-empty specificProperties limits the list to the named properties,
        /// while null or empty adds all thirteen.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            bool checkAll = true;
            if (specificProperties != null && specificProperties.Length > 0)
                checkAll = false;

            // l is replaced with a fresh list before each definition, so every definition owns its
            // own CustomProperties list.
            var l = new List<CustomProperty>();
            if (_properties == null)
            {
                _properties = new List<PropertyDefinition>();

                // An encoded id has each "-" turned back into "/" before GetPropertyKey extracts
                // its GuidModule part. With decripted true, a non-null id argument replaces it.
                var guidModule = GetRouteDataOrQueryParam("id");
                if (guidModule != null)
                {
                    if (!decripted)
                        guidModule = SOLLAVO.Core.Entities.Utils.GetPropertyKey(guidModule.Replace("-", "/"), "GuidModule");
                    else
                    {
                        if (id.HasValue) guidModule = id.Value.ToString();
                    }
                }

                bool includeProperty = true;

                bool frmData = false;
                if (uiModel.ContextType == UIModelContextTypes.Show || uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Edit)
                    frmData = true;
                // includeProperty is reset to checkAll before each property. Each block
                // below therefore adds its property either when everything is wanted or when its
                // own name appears in specificProperties.
                includeProperty = checkAll;
                // When specificProperties is null, checkAll is true and the || short-circuits, so
                // Contains is never called on null. Order values are not in the order the
                // definitions are added: IsAllowed 100, CreatedDate 102, the four key Guids 103 to
                // 106, CreatedBy 107, UpdatedBy 108, Bytes 109, the four lookups 110 to 113 and
                // UpdatedDate 115.
                if (includeProperty || specificProperties.Contains("IsAllowed"))
                {
                    l = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 100, CustomProperties = l, PropertyName = "IsAllowed", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "IsAllowed", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = checkAll;
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    l = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 115, CustomProperties = l, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = checkAll;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    l = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 102, CustomProperties = l, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = checkAll;
                if (includeProperty || specificProperties.Contains("GuidModule"))
                {
                    l = new List<CustomProperty>();
                    // The four key Guids are required foreign keys, hidden by default. The List
                    // case of GetContextModel unhides them. The Create case unhides only
                    // non-foreign-key properties, so there they keep IsHidden from this
                    // definition.
                    _properties.Add(new PropertyDefinition() { Order = 103, IsForeignKey = true, CustomProperties = l, PropertyName = "GuidModule", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.GuidModule, IsDefaultProperty = false, SortBy = "GuidModule", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = checkAll;
                if (includeProperty || specificProperties.Contains("GuidBusinessObject"))
                {
                    l = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 104, IsForeignKey = true, CustomProperties = l, PropertyName = "GuidBusinessObject", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.GuidModule, IsDefaultProperty = false, SortBy = "GuidBusinessObject", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = checkAll;
                if (includeProperty || specificProperties.Contains("GuidRole"))
                {
                    l = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 105, IsForeignKey = true, CustomProperties = l, PropertyName = "GuidRole", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.GuidModule, IsDefaultProperty = false, SortBy = "GuidRole", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = checkAll;
                if (includeProperty || specificProperties.Contains("GuidPermission"))
                {
                    l = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 106, IsForeignKey = true, CustomProperties = l, PropertyName = "GuidPermission", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.GuidModule, IsDefaultProperty = false, SortBy = "GuidPermission", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = checkAll;
                if (includeProperty || specificProperties.Contains("CreatedBy"))
                {
                    l = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 107, CustomProperties = l, PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedBy", SystemProperty = SystemProperties.CreatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = checkAll;
                if (includeProperty || specificProperties.Contains("UpdatedBy"))
                {
                    l = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition() { Order = 108, CustomProperties = l, PropertyName = "UpdatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedBy", SystemProperty = SystemProperties.UpdatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = checkAll;
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    l = new List<CustomProperty>();
                    // Bytes is the only definition here marked with IsDefaultProperty true.
                    _properties.Add(new PropertyDefinition() { Order = 109, CustomProperties = l, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = true, SortBy = "Bytes", SystemProperty = SystemProperties.Bytes, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                includeProperty = checkAll;
                // Each of the four lookups pairs a navigation property with one key Guid.
                // PropertyNavigationKey names that Guid, and the FiltrablePropertyPathName custom
                // property joins the navigation name and the key, as in
                // secBusinessObject.GuidBusinessObject. GetMethodName is GetAll with no
                // parameters.
                if (includeProperty || specificProperties.Contains("secBusinessObject"))
                {
                    l = new List<CustomProperty>();
                    l.Add(new CustomProperty { Name = "UILookUp", Value = "true" });
                    l.Add(new CustomProperty { Name = "Fk", Value = "secRoleModuleObjectPermissions" });
                    l.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject" });
                    l.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });
                    _properties.Add(new PropertyDefinition() { Order = 110, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secBusinessObject", BusinessObjectSet = "secBusinessObjects", PropertyNavigationKey = "GuidBusinessObject", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.FromUI, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidBusinessObject", CustomProperties = l, PropertyName = "secBusinessObject", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secBusinessObject.Name", TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secBusinessObjects" });
                }
                includeProperty = checkAll;
                if (includeProperty || specificProperties.Contains("secModule"))
                {
                    l = new List<CustomProperty>();
                    l.Add(new CustomProperty { Name = "UILookUp", Value = "true" });
                    l.Add(new CustomProperty { Name = "Fk", Value = "secRoleModuleObjectPermissions" });
                    l.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                    l.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secModules" });
                    _properties.Add(new PropertyDefinition() { Order = 111, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secModule", BusinessObjectSet = "secModules", PropertyNavigationKey = "GuidModule", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.FromUI, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidModule", CustomProperties = l, PropertyName = "secModule", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secModule.Name", TypeName = "SOLLAVOCoreSecurityModel.secModule", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secModules" });
                }
                includeProperty = checkAll;
                // Unlike the other three lookups, the role lookup shows, sorts by and displays
                // RoleName rather than Name.
                if (includeProperty || specificProperties.Contains("secRole"))
                {
                    l = new List<CustomProperty>();
                    l.Add(new CustomProperty { Name = "UILookUp", Value = "true" });
                    l.Add(new CustomProperty { Name = "Fk", Value = "secRoleModuleObjectPermissions" });
                    l.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secRole.GuidRole" });
                    l.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secRoles" });
                    _properties.Add(new PropertyDefinition() { Order = 112, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secRole", BusinessObjectSet = "secRoles", PropertyNavigationKey = "GuidRole", PropertyNavigationText = "RoleName", NavigationPropertyType = NavigationPropertyTypes.FromUI, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "RoleName", GetMethodDisplayValue = "GuidRole", CustomProperties = l, PropertyName = "secRole", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secRole.RoleName", TypeName = "SOLLAVOCoreSecurityModel.secRole", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secRoles" });
                }
                includeProperty = checkAll;
                if (includeProperty || specificProperties.Contains("secPermission"))
                {
                    l = new List<CustomProperty>();
                    l.Add(new CustomProperty { Name = "UILookUp", Value = "true" });
                    l.Add(new CustomProperty { Name = "Fk", Value = "secRoleModuleObjectPermissions" });
                    l.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secPermission.GuidPermission" });
                    l.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secPermissions" });
                    _properties.Add(new PropertyDefinition() { Order = 113, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secPermission", BusinessObjectSet = "secPermissions", PropertyNavigationKey = "GuidPermission", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.FromUI, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidPermission", CustomProperties = l, PropertyName = "secPermission", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secPermission.Name", TypeName = "SOLLAVOCoreSecurityModel.secPermission", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secPermissions" });
                }
                // The freshly built list is returned and also kept in _properties, so callers that
                // change its definitions change the stored copy.
                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        /// <summary>
        /// OnVirtualLayoutSettings can adjust or replace the UI model through the event args. When
        /// the request's ApiWrapper asks for AllFields, every property is then unhidden. The final
        /// assignment copies e.UIModel back through the ref parameter, so a replacement made by the
        /// hook reaches the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secRoleModuleObjectPermissionModel> uiModel)
        {
            MyEventArgs<UIModel<secRoleModuleObjectPermissionModel>> e = new MyEventArgs<UIModel<secRoleModuleObjectPermissionModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, e);
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                e.UIModel.Properties.ForEach((p) => p.IsHidden = false);
            }
            if (e != null) uiModel = e.UIModel;
            return;
        }
        /// <summary>
        /// Builds a List-mode UI model, so GetContextModel's List case unhides UpdatedDate, Bytes
        /// and the four key Guids before Showing runs the layout hook.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<secRoleModuleObjectPermissionModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The query value "q" is appended straight onto filter with no separator. For example,
            // filter "A" and q "B" give "AB".
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

            // A null context becomes a new ContextRequest that holds only the current context,
            // with no company or user filled in here.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            // UrlDecode runs after q is appended, so both parts of the combined filter are decoded
            // together.
            var businessModels = secRoleModuleObjectPermissionsBR.Instance.GetBy(System.Web.HttpUtility.UrlDecode(filter), pageSize: pageSize, page: page, orderBy: orderBy, orderDir: orderDir, useMode: GetUseMode(), contextRequest: contextRequest, extraParams: extraParams);

            secRoleModuleObjectPermissionModel model = null;
            List<secRoleModuleObjectPermissionModel> models = new List<secRoleModuleObjectPermissionModel>();
            UIModel<secRoleModuleObjectPermissionModel> uiModel = null;
            foreach (var bmodel in businessModels)
            {
                model = new secRoleModuleObjectPermissionModel();
                model.Bind(bmodel);
                models.Add(model);
            }
            uiModel = GetContextModel(UIModelContextTypes.List, null);
            uiModel.Items = models;
            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Takes the full UI-model path, including property setup and the layout hook, and keeps
        /// only the items.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secRoleModuleObjectPermissionModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }
        /// <summary>
        /// These two overloads fill in either no includes or no context. The four-argument GetByKey
        /// fetches a context itself when it is given null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secRoleModuleObjectPermissionModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secRoleModuleObjectPermissionModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }
        /// <summary>
        /// Returns null when the business layer finds no record for the four Guids. Otherwise it
        /// returns the bound model with IsNew cleared.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secRoleModuleObjectPermissionModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secRoleModuleObjectPermissionModel r = null;
            ControllerEventArgs<secRoleModuleObjectPermissionModel> e = null;
            // With dec false, each "-" in id is turned back into "/" before GetPropertyKey reads
            // each part. keys is not read when dec is true.
            var keys = id.Replace("-", "/");
            bool cancel = false; secRoleModuleObjectPermissionModel entity = null;
            if (e != null)
            {
                cancel = e.Cancel;
                entity = e.Item;
            }
            if (!cancel && entity == null)
            {
                Guid GuidModule = Guid.Empty;
				// With dec true, id is the plain key, "module|business object|role|permission" as
				// the business object's Key gives it, and each of the four key parts is taken by its
				// place; new Guid throws FormatException on a part that is not a Guid string.
				if (dec)
				{
                	GuidModule = new Guid(id.Split('|')[0]);
				}
				else
				{
                	// GetPropertyKey is called here with the key string and the property name, as in
                	// GetProperties.
                	GuidModule = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(keys, "GuidModule"));
				}
                Guid GuidBusinessObject = Guid.Empty;
				if (dec)
				{
                	GuidBusinessObject = new Guid(id.Split('|')[1]);
				}
				else
				{
                	GuidBusinessObject = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(keys, "GuidBusinessObject"));
				}
                Guid GuidRole = Guid.Empty;
				if (dec)
				{
                	GuidRole = new Guid(id.Split('|')[2]);
				}
				else
				{
                	GuidRole = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(keys, "GuidRole"));
				}
                Guid GuidPermission = Guid.Empty;
				if (dec)
				{
                	// A plain key with fewer than four parts throws IndexOutOfRangeException at
                	// the first missing index. For example, "a|b|c" fails here at index 3, once
                	// its first three parts have parsed.
                	GuidPermission = new Guid(id.Split('|')[3]);
				}
				else
				{
                	GuidPermission = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(keys, "GuidPermission"));
				}

                r = new Models.secRoleModuleObjectPermissions.secRoleModuleObjectPermissionModel();

                // The context is fetched only after all four Guids have parsed, so a malformed id
                // throws before any context work.
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                var bm = secRoleModuleObjectPermissionsBR.Instance.GetByKey(GuidModule, GuidBusinessObject, GuidRole, GuidPermission, GetUseMode(), contextRequest, includes: includes);

                if (bm != null)
                    r.Bind(bm);
                else
                    return null;
            }
            else
            {
                r = entity;
            }
            // Clearing IsNew marks the model as an existing record, not one to be created.
            r.IsNew = false;
            return r;
        }

        /// <summary>
        /// This overload passes decript false and no id, so GetProperties treats any route "id" as
        /// an encoded key.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secRoleModuleObjectPermissionModel> GetContextModel(UIModelContextTypes formMode, secRoleModuleObjectPermissionModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }
        /// <summary>
        /// Sets the fixed identity of the UI model, takes definitions from GetProperties and sorts
        /// by UpdatedDate descending, then adjusts visibility by form mode. Because Properties is
        /// the list stored in _properties, the IsHidden changes below alter those shared
        /// definitions and persist for later calls on the same controller instance.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secRoleModuleObjectPermissionModel> GetContextModel(UIModelContextTypes formMode, secRoleModuleObjectPermissionModel model, bool decript, Guid? id)
        {
            var uiModel = new UIModel<secRoleModuleObjectPermissionModel>(true, "secRoleModuleObjectPermissions");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secRoleModuleObjectPermission";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secRoleModuleObjectPermission";
            uiModel.EntitySetName = "secRoleModuleObjectPermissions";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secRoleModuleObjectPermissions";
            uiModel.HeaderPartialView = "Header" + uiModel.Id;
            // Only GuidModule is named as the key property, although GetByKey needs all four Guids
            // to find a record.
            uiModel.PropertyKeyName = "GuidModule";
            uiModel.Properties = GetProperties(uiModel, decript, id);
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;
            switch (formMode)
            {
                case UIModelContextTypes.Create:
                    // Create unhides every non-key property except Id, then hides system
                    // properties through SetHide. The four key Guids are tagged
                    // SystemProperties.GuidModule, so SetHide skips them, and they stay hidden
                    // from their definitions.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.GuidModule).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Edit:
                    // Edit unhides properties that are neither foreign keys, tagged GuidModule nor
                    // named Id. System properties such as CreatedDate and UpdatedBy are unhidden
                    // here, unlike in Create. A null SystemProperty compares as unequal to
                    // GuidModule, so untagged properties pass that test.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.GuidModule && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                // Copy, Show and Authorize leave visibility as it already stands in the shared
                // definitions.
                case UIModelContextTypes.Copy:
                    break;
                case UIModelContextTypes.Show:
                    break;
                case UIModelContextTypes.List:
                    // The Find guard matters because a first build limited by specificProperties
                    // may have left some of these properties out.
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "Bytes") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Bytes").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidModule") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidModule").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidBusinessObject") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidBusinessObject").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidRole") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidRole").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidPermission") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidPermission").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.Authorize:
                    break;
            }
            // SetDefaultProperties runs after the per-mode visibility changes, so it sees the
            // adjusted definitions.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
        /// <summary>
        /// Cache of property definitions for this controller instance. It is null until
        /// GetProperties first runs, then reused, and its definitions are changed by
        /// GetContextModel and Showing.
        /// </summary>
        private List<PropertyDefinition> _properties = null;
    }
}
