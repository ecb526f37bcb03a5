/*
 * Serves role data permission records over the SOLLAVO core API base controller. Each record ties
 * a role, a data column and a permission, all Guids, with an optional Int32 Bytes value. Reads go
 * through secRoleDataPermissionsBR and bind each business object into a new
 * secRoleDataPermissionModel; list reads are then wrapped in a UIModel built by GetContextModel,
 * whose property definitions come from GetProperties and are kept in _properties after the first
 * build. Single-record reads take a composite key from the route or a plain pipe-separated string.
 * Writes turn every model into a business object before calling the business rules; REST callers
 * get a ResolveApiResponse result, while other callers get plain content or JSON.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Data;
using System.Web;
using SOLLAVO.Core.Security.BusinessObjects;


namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Token replacement turns the route template into SOLLAVOCoreSecurity/secRoleDataPermissions,
    /// built from the area name and the class name without its Controller suffix.
    /// </summary>
    [ApiController]
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    public class secRoleDataPermissionsController : ControllerBase<secRoleDataPermissionModel>
    {
       /// <summary>
       /// Sets the FilterCondition of a property in Controller
       /// </summary>
       /// <param name="sender">Controller that rises the event</param>
       /// <param name="e">event args</param>
       [ApiExplorerSettings(IgnoreApi = true)]
       protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secRoleDataPermissionModel>> e)
       {
         
                }

       /// <summary>
       /// Virtual method for apply actions to exportable data.
       /// </summary>
       /// <param name="sender">The object who send the method</param>
       /// <param name="e">Event args with UIModel</param>
       [ApiExplorerSettings(IgnoreApi = true)]
       protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secRoleDataPermissionModel>> e)
       {
        
                 }

       /// <summary>
       /// Virtual method for apply actions to exportable data
       /// </summary>
       /// <param name="sender">The object who send the method</param>
       /// <param name="e">Event args with UIModel, data to show, context type and page size</param>
       [ApiExplorerSettings(IgnoreApi = true)]
       protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secRoleDataPermissionModel>> e)
       {
        
                }

      /// <summary>
       /// Virtual method that change UIModel behaviour before return it to Presenter.
       /// </summary>
       /// <param name="sender">The object who send the method</param>
       /// <param name="e">Event args with UIModel, data that return a search</param>
       [ApiExplorerSettings(IgnoreApi = true)]
       protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secRoleDataPermissionModel>> e)
       {
        
                }

       /// <summary>
       /// Virtual method that change UIModel settings before return it to Presenter.
       /// </summary>
       /// <param name="sender">The object who send the method</param>
       /// <param name="e">Event args with UIModel</param>
       [ApiExplorerSettings(IgnoreApi = true)]
       protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secRoleDataPermissionModel>> e)
       {
        
                }        

       /// <summary>
       /// Virtual method that check the authorization result on each Api RESR Call.
       /// </summary>
       /// <param name="e">Event args AuthorizationArgs</param>
       /// <returns>Return if user have the correct permissions to call the endpoint</returns>
       [ApiExplorerSettings(IgnoreApi = true)]
       protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
       {
            // Passes through whatever result the base authorization check computed, so this
            // controller neither grants nor denies anything on its own.
            return e.ValidResult;
       }

        /// <summary>
        /// Creates one record, and ReturnType picks the response payload: null gives a success with
        /// no data, "key" gives only the new model's Id, and any other value, such as "full", gives
        /// the whole model built from the business object that Create returned.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secRoleDataPermissionModel> data, ContextRequest contextRequest)
        {
            var bo = SOLLAVO.Core.Security.BR.secRoleDataPermissionsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                // The model is built from the object Create returned, not from the request item,
                // so values the business rules set on create show up in the response.
                var model = new secRoleDataPermissionModel(bo);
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
                return ResolveApiResponse("success", null, null, null);
            }
        }

        /// <summary>
        /// Every item is converted before the single CreateBulk call, so a conversion failure stops
        /// the request before anything is sent to the business rules. Exceptions are not caught
        /// here and go to the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secRoleDataPermissionModel> data, ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secRoleDataPermission> bos = new List<SOLLAVO.Core.Security.BusinessObjects.secRoleDataPermission>();
            foreach (var item in data.Items)
            {
                bos.Add(item.GetBusinessObject());
            }

            SOLLAVO.Core.Security.BR.secRoleDataPermissionsBR.Instance.CreateBulk(bos, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Sends the base API entry point to the local GetByJson, which adds context recovery
            // and REST error handling.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context missing its company or user counts as absent and is swapped for the
            // controller's own GetContextRequest result.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // Only REST requests have their exceptions caught. For other callers an exception from
            // GetByJsonBase propagates unchanged.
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
                catch (Exception ex)
                {
                    // The error body is an anonymous object with status "error", error "exception"
                    // and the exception message. It is built directly rather than through
                    // ResolveApiResponse.
                    return Json(new { status = "error", error = "exception", exception = ex.Message });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {

            // The filter goes to GetCount exactly as received. GetByForShow URL-decodes its
            // filter, but no decoding happens here.
            int resultSet = SOLLAVO.Core.Security.BR.secRoleDataPermissionsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, resultSet);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {

            // true means the id is the plain key (role|data column|permission), not a route key. A
            // missing entry returns a null model in a success response.
            var model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);

        }

        /// <summary>
        /// The models are converted to business objects outside the try block, so a failure while
        /// converting is not turned into an error response. A single Delete call then receives the
        /// whole list.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secRoleDataPermissionModel> models, ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secRoleDataPermission> bos = new List<SOLLAVO.Core.Security.BusinessObjects.secRoleDataPermission>();
            foreach (var model in models)
            {
                bos.Add(model.GetBusinessObject());
            }

            try
            {
                SOLLAVO.Core.Security.BR.secRoleDataPermissionsBR.Instance.Delete(bos, contextRequest);
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return Content("ok");
                }
            }
            catch (Exception ex)
            {
                // REST callers get an error envelope holding the exception message. Other callers
                // get the bare message serialized as JSON.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", ex.Message, null);
                }
                else
                {
                    return Json(ex.Message);
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secRoleDataPermissionModel> models, ContextRequest contextRequest)
        {

            List<SOLLAVO.Core.Security.BusinessObjects.secRoleDataPermission> bos = new List<SOLLAVO.Core.Security.BusinessObjects.secRoleDataPermission>();
            foreach (var model in models)
            {
                bos.Add(model.GetBusinessObject());
            }

            try
            {
                // A non-empty SpecificProperties list sends each item through UpdateAgile.
                // Otherwise each item goes through a full Update. The choice is made once for the
                // whole batch, and this check runs inside the try, so a failure here is reported
                // like an update failure.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                   // Items are updated one at a time in list order, so when a later item throws,
                   // the earlier ones have already been handed to the business rules, and the
                   // response carries only the exception message.
                   foreach (var bo in bos)
                   {
                      SOLLAVO.Core.Security.BR.secRoleDataPermissionsBR.Instance.UpdateAgile(bo, contextRequest);
                   }
                    
                }
                else
                {
                    foreach (var bo in bos)
                    {
                        SOLLAVO.Core.Security.BR.secRoleDataPermissionsBR.Instance.Update(bo, contextRequest);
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
            catch (Exception ex)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", ex.Message, null);
                }
                else
                {
                    return Json(ex.Message);
                }
            }
        }



        //Validation en Controller
        void Validations(secRoleDataPermissionModel model)
        {
            #region Custom Code - Validations
            #endregion
        }


        [ApiExplorerSettings(IgnoreApi = true)]
             public object Authorization(object context) 
          { 
                      // Returns its argument unchanged.
                      return context;
           }
        

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel> GetAll()
        {
            // Reads every record with an empty filter, sorted by Bytes ascending. The
            // ContextRequest here carries only the custom query and has no company or user set.
            List<SOLLAVO.Core.Security.BusinessObjects.secRoleDataPermission> bos = SOLLAVO.Core.Security.BR.secRoleDataPermissionsBR.Instance.GetBy("", new ContextRequest {CustomQuery = new CustomQuery { OrderBy = "Bytes", SortDirection = SortDirection.Ascending }});
            List<SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel> models = new List<SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel>();

            SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel model = null;
            foreach (SOLLAVO.Core.Security.BusinessObjects.secRoleDataPermission bo in bos)
            {
                model = new SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel();
                model.Bind(bo);

                models.Add(model);
            }
            return models;

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Overload used when no key data is at hand: decripted false and id null.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // An empty specificProperties array counts the same as null, so all seven definitions
            // are built. For example, passing {"Bytes"} builds only the Bytes definition.
            bool all = true;
            if (specificProperties != null)
            {
                if (specificProperties.Length > 0)
                {
                    all = false;
                }
            }
            List<CustomProperty> customProperties = new List<CustomProperty>();

            // The list is built once per controller instance. Later calls return the cached
            // _properties whatever uiModel, decripted, id or specificProperties they pass, so a
            // filtered first call also limits every later call.
            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();
                var routeId = GetRouteDataOrQueryParam("id");
                if (routeId != null)
                {
                    if (!decripted)
                        routeId = SOLLAVO.Core.Entities.Utils.GetPropertyKey(routeId.Replace("-", "/"), "GuidRole");
                    else
                    {
                        if (id != null)
                            routeId = id.ToString();
                    }
                }

                bool includeProperty = true;
                bool itIsRelatedProperty = false;
                if (uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Delete) itIsRelatedProperty = true;
                includeProperty = all;
                // When specificProperties is null, all is true and the Contains test is
                // short-circuited, so the null array is never searched. This holds for every block
                // below.
                if (includeProperty || specificProperties.Contains("GuidRole"))
                {
                    customProperties = new List<CustomProperty>();
                    #region CustomProperties

                    #endregion CustomProperties
                    // The first two key Guids are marked IsForeignKey and hidden by default.
                    // GetContextModel relies on that flag when it decides what to show in Create
                    // and Edit.
                    properties.Add(new PropertyDefinition { Order = 100, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidRole", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Foreign, IsDefaultProperty = false, SortBy = "GuidRole", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("GuidDataColumn"))
                {
                    customProperties = new List<CustomProperty>();
                    #region CustomProperties

                    #endregion CustomProperties
                    properties.Add(new PropertyDefinition { Order = 101, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "GuidDataColumn", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Foreign, IsDefaultProperty = false, SortBy = "GuidDataColumn", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("GuidPermission"))
                {
                    customProperties = new List<CustomProperty>();
                    #region CustomProperties

                    #endregion CustomProperties
                    // GuidPermission is hidden and has SystemProperty Foreign but is not marked
                    // IsForeignKey. In Edit the unhide step therefore shows it while the other two
                    // key Guids stay hidden, and the Foreign test keeps SetHide off it. In Create
                    // the Foreign test keeps it hidden.
                    properties.Add(new PropertyDefinition { Order = 102, CustomProperties = customProperties, PropertyName = "GuidPermission", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Foreign, IsDefaultProperty = false, SortBy = "GuidPermission", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();
                    #region CustomProperties

                    #endregion CustomProperties
                    // Bytes is the only definition marked as the default property, and its
                    // SystemProperty is None rather than unset, which matters to the Edit branch
                    // of GetContextModel.
                    properties.Add(new PropertyDefinition { Order = 103, Nullable = true, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, IsDefaultProperty = true, SystemProperty = SystemProperties.None, SortBy = "Bytes", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    #region CustomProperties

                    #endregion CustomProperties
                    properties.Add(new PropertyDefinition { Order = 104, Nullable = true, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    #region CustomProperties

                    #endregion CustomProperties
                    // Order 113 is higher than the navigation entries 106 and 107, which are added
                    // after this one. Order values and list position therefore differ.
                    properties.Add(new PropertyDefinition { Order = 113, Nullable = true, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("secDataColumn"))
                {
                    customProperties = new List<CustomProperty>();
                    #region CustomProperties

                    // These custom entries name the owning set, the path used to filter by the
                    // column key, and the set the column rows come from.
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secRoleDataPermissions" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secDataColumn.GuidDataColumn" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secDataColumns" });
                    #endregion CustomProperties
                    // Describes the data column as a catalog lookup. Entries come from a GetAll
                    // method with no parameters, TableName is shown and GuidDataColumn is stored,
                    // and sorting goes through secDataColumn.TableName.
                    properties.Add(new PropertyDefinition { Order = 106, ModuleKey = "SOLLAVOCoreSecurity", PathName = "SOLLAVOCoreSecurity/secDataColumns", BusinessObjectKey = "secDataColumn", BusinessObjectSet = "secDataColumns", PropertyNavigationKey = "GuidDataColumn", PropertyNavigationText = "TableName", NavigationPropertyType = NavigationPropertyTypes.CatalogWithBusinessClass, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "TableName", GetMethodDisplayValue = "GuidDataColumn", CustomProperties = customProperties, PropertyName = "secDataColumn", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secDataColumn.TableName", TypeName = "SOLLAVOCoreSecurityModel.secDataColumn", IsNavigationProperty = true, IsNavigationPropertyMany = false });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("secRole"))
                {
                    customProperties = new List<CustomProperty>();
                    #region CustomProperties

                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secRoleDataPermissions" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secRole.GuidRole" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secRoles" });
                    #endregion CustomProperties
                    // Same catalog setup for the role, showing RoleName, storing GuidRole and
                    // sorting by secRole.RoleName.
                    properties.Add(new PropertyDefinition { Order = 107, ModuleKey = "SOLLAVOCoreSecurity", PathName = "SOLLAVOCoreSecurity/secRoles", BusinessObjectKey = "secRole", BusinessObjectSet = "secRoles", PropertyNavigationKey = "GuidRole", PropertyNavigationText = "RoleName", NavigationPropertyType = NavigationPropertyTypes.CatalogWithBusinessClass, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "RoleName", GetMethodDisplayValue = "GuidRole", CustomProperties = customProperties, PropertyName = "secRole", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = "secRole.RoleName", TypeName = "SOLLAVOCoreSecurityModel.secRole", IsNavigationProperty = true, IsNavigationPropertyMany = false });
                }

                _properties = properties;
                return _properties;
            }
            else
            {
                return _properties;
            }
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        void Showing(ref UIModel<secRoleDataPermissionModel> uiModel)
        {
            #region Events

            // The layout hook runs first, and handlers may change or replace the UIModel held by
            // eUi.
            MyEventArgs<UIModel<secRoleDataPermissionModel>> eUi = new MyEventArgs<UIModel<secRoleDataPermissionModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, eUi);

            #endregion Events
            // AllFields is applied after the hook, so it unhides every property, including any a
            // handler hid.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields == true)
            {

                eUi.UIModel.Properties.ForEach(p => p.IsHidden = false);

            }

            // eUi was created above and is never null at this point. The caller's reference always
            // takes whatever UIModel the hook left in eUi.
            if (eUi != null)
            {
                uiModel = eUi.UIModel;
            }
            return;
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secRoleDataPermissionModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {

            // The "q" query value is appended straight onto filter with no separator, so
            // the caller's filter and q must join into one valid expression.
            if (Request != null)
                if (!String.IsNullOrEmpty(Request.Query["q"].ToString()))
           filter += Request.Query["q"].ToString();
                                         
            // A missing context is replaced by a new one carrying only the ambient CurrentContext.
            // Unlike GetByJson, this does not use GetContextRequest.
            if (contextRequest == null) { contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            // The combined filter is URL-decoded once here.
            List<SOLLAVO.Core.Security.BusinessObjects.secRoleDataPermission> bos = SOLLAVO.Core.Security.BR.secRoleDataPermissionsBR.Instance.GetBy(HttpUtility.UrlDecode(filter), pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel model = null;
            List<SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel> models = new List<SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel>();
            // Each business object gets a new model through Bind. An empty result gives an empty
            // Items list, not null.
            foreach (SOLLAVO.Core.Security.BusinessObjects.secRoleDataPermission bo in bos)
            {

                model = new SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel();
                model.Bind(bo);

                models.Add(model);
            }

            // The UIModel is built in List mode with no current item. The items are attached
            // before Showing runs so the layout hook can see them.
            var uiModel = GetContextModel(UIModelContextTypes.List, null);
            uiModel.Items = models;
            Showing(ref uiModel);
            return uiModel;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            #region Events

            // Runs the full display pipeline, hook included, but returns only the items. Property
            // visibility changes made along the way are dropped.
            UIModel<secRoleDataPermissionModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            #endregion Events

            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Convenience overload with no includes.
            return GetByKey(id, null, contextRequest, dec);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel GetByKey(string id, string includes, bool dec)
        {
            // Convenience overload with no context. The full overload then fetches one through
            // GetContextRequest just before the lookup.
            return GetByKey(id, includes, null, dec);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel model = null;
            ControllerEventArgs<secRoleDataPermissionModel> e = null;
            // Route keys arrive with '-' in place of '/'. The replacement restores the form that
            // GetPropertyKey reads named key values from.
            String routeId = id.Replace("-", "/");

            bool cancel = false;
            SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel item = null;
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }
            if (!cancel && item == null)
            {
                // All three keys come from the same id. When dec is true, that id is the plain key,
                // "role|data column|permission" as the business object's Key gives it, and each part
                // is taken by its place; the Guid constructor throws FormatException on a part that
                // is not a Guid.
                Guid primary = Guid.Empty;
                if (dec)
                {
                    // With dec true, parts are read by position: index 0 is the role, index 1 the
                    // data column and index 2 the permission. For "a|b|c", primary is a,
                    // guidDataColumn is b and secondary is c. Fewer than three parts throws
                    // IndexOutOfRangeException.
                    primary = new Guid(id.Split('|')[0]);
                }
                else
                {
                    primary = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(routeId, "GuidRole"));
                }
                Guid secondary = Guid.Empty;
                if (dec)
                {
                    secondary = new Guid(id.Split('|')[2]);
                }
                else
                {
                    secondary = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(routeId, "GuidPermission"));
                }
                Guid guidDataColumn = Guid.Empty;
                if (dec)
                {
                    guidDataColumn = new Guid(id.Split('|')[1]);
                }
                else
                {
                    guidDataColumn = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(routeId, "GuidDataColumn"));
                }

                model = new SOLLAVO.Core.Security.Api.Models.secRoleDataPermissions.secRoleDataPermissionModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                // The business rules take the keys in the order role, permission, data column,
                // which differs from their order in the plain key string.
                var businessObject = SOLLAVO.Core.Security.BR.secRoleDataPermissionsBR.Instance.GetByKey(primary, secondary, guidDataColumn, GetUseMode(), contextRequest, includes);

                // A missing record returns null before IsNew is touched. Callers such as
                // ApiGetByKeyJson pass that null through.
                if (businessObject != null)
                    model.Bind(businessObject);
                else
                    return null;
            }
            else
            {
                model = item;
            }

            // Any model returned from here is marked as existing, so the UI treats it as an edit
            // rather than a new record.
            model.IsNew = false;
            return model;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secRoleDataPermissionModel> GetContextModel(UIModelContextTypes formMode, secRoleDataPermissionModel model)
        {
            // Overload for callers without key data: no decryption and no id.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        UIModel<secRoleDataPermissionModel> GetContextModel(UIModelContextTypes formMode, secRoleDataPermissionModel model, bool decript, Guid? id)
        {
            // PropertyKeyName is GuidRole, although records are keyed by three Guids. The other
            // two key parts travel through the property definitions and the composite route key.
            var uiModel = new UIModel<secRoleDataPermissionModel>(true, "secRoleDataPermissions");

            #region Basic Model Data
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secRoleDataPermission";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secRoleDataPermission";
            uiModel.EntitySetName = "secRoleDataPermissions";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secRoleDataPermissions";
            uiModel.PropertyKeyName = "GuidRole";
            // Uses the cached property list when one exists, so the visibility changes below land
            // on those same shared PropertyDefinition objects and carry over between calls on this
            // instance.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;

            #endregion Basic Model Data

            switch (formMode)
            {
                case UIModelContextTypes.Edit:

                    // Edit first unhides everything that is not a foreign key. Of the key Guids,
                    // only GuidPermission lacks IsForeignKey, so it is unhidden here.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);

                    // Every property with a SystemProperty value other than Foreign is then passed
                    // to SetHide. That covers CreatedDate and UpdatedDate, and also Bytes, whose
                    // value is None. The two navigation properties have no SystemProperty and stay
                    // visible.
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Foreign).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));

                    break;
                case UIModelContextTypes.Create:

                    // Create unhides every property that is neither Foreign-typed, a foreign key
                    // nor named Id: Bytes, both dates and the two navigation properties. All three
                    // key Guids stay hidden.
                    uiModel.Properties.Where(p => !(p.SystemProperty == SystemProperties.Foreign || p.IsForeignKey || p.PropertyName == "Id")).ToList().ForEach(p => p.IsHidden = false);

                    break;
                case UIModelContextTypes.Details:
                    break;
                case UIModelContextTypes.Delete:
                    break;
                case UIModelContextTypes.List:
                    // List mode shows Bytes, UpdatedDate and the three key Guids. Each Find is
                    // checked first, so a cached list built from specificProperties without one of
                    // these names is skipped rather than throwing.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Bytes") != null) { uiModel.Properties.Find(p => p.PropertyName == "Bytes").IsHidden = false; };
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null) { uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false; };
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidRole") != null) { uiModel.Properties.Find(p => p.PropertyName == "GuidRole").IsHidden = false; };
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidDataColumn") != null) { uiModel.Properties.Find(p => p.PropertyName == "GuidDataColumn").IsHidden = false; };
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidPermission") != null) { uiModel.Properties.Find(p => p.PropertyName == "GuidPermission").IsHidden = false; };
                    break;
                case UIModelContextTypes.Search:
                    break;
                default:
                    break;
            }

            // Default properties are applied after the per-mode visibility changes, once the
            // Properties list is final.
            SetDefaultProperties(uiModel);

            return uiModel;
        }

        private ControllerEventArgs<secRoleDataPermissionModel> e = null;
        /// <summary>
        /// Holds the property definitions after the first GetProperties call. It lives as long as
        /// the controller instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

    }

}
