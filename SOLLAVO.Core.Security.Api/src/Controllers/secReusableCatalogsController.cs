/*
 * Serves the reusable-catalog entity through an MVC API by overriding base-controller hooks.
 * Create, bulk create, list, count, get-by-key, delete and update requests convert between the API
 * model and the business object, then delegate to the singleton secReusableCatalogsBR.Instance.
 * Reads go through GetByForShow, which queries the rule layer, binds each row into a model and
 * wraps the list in a Search-mode UIModel built by GetContextModel. GetContextModel fills fixed
 * module and entity metadata and takes its field definitions from GetProperties, which builds them
 * once and caches them in _properties. Write and delete handlers report success or a generic
 * error, shaped differently for REST and non-REST callers, and the empty event hooks add no
 * behaviour.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Web;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Provides controllers for CRUD actions on reusableCatalog business object.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secReusableCatalogsController : Core.Api.Controllers.ControllerBase<Models.secReusableCatalogs.secReusableCatalogModel>
    {
        private ControllerEventArgs<Models.secReusableCatalogs.secReusableCatalogModel> _controllerEventArgs = null;
        /// <summary>
        /// Cache of property definitions, filled by the first call to the four-argument
        /// GetProperties. While it is non-null, every later call on this controller instance
        /// returns this same list without rebuilding it.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// Fires by OnFilterShowing of <see cref="ControllerBase"/>
        /// </summary>
        /// <param name="sender">Sender controller</param>
        /// <param name="e">Arguments of event</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<Models.secReusableCatalogs.secReusableCatalogModel>> e)
        {
        }
        /// <summary>
        /// Fires by OnExportActionsCreated of <see cref="ControllerBase"/>
        /// </summary>
        /// <param name="sender">Sender controller</param>
        /// <param name="e">Arguments of event</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated (object sender, MyEventArgs<UIModel<Models.secReusableCatalogs.secReusableCatalogModel>> e)
        {
        }
        /// <summary>
        /// Fires by OnDownloading of <see cref="ControllerBase"/> method.
        /// </summary>
        /// <param name="sender">Sender controller</param>
        /// <param name="e">Arguments of event</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading (object sender, MyEventArgs<ContextActionModel<Models.secReusableCatalogs.secReusableCatalogModel>> e)
        {
        }
        /// <summary>
        /// Fires by OnShowing of <see cref="ControllerBase"/>
        /// </summary>
        /// <param name="sender">Sender controller</param>
        /// <param name="e">Arguments of event</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing (object sender, MyEventArgs<UIModel<Models.secReusableCatalogs.secReusableCatalogModel>> e)
        {
        }

        /// <summary>
        /// Fires by OnUISettings of <see cref="ControllerBase"/> method.
        /// </summary>
        /// <param name="sender">Sender controller</param>
        /// <param name="e">Arguments of event</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings (object sender, MyEventArgs<UIModel<Models.secReusableCatalogs.secReusableCatalogModel>> e)
        {
        }
        /// <summary>
        /// Fires by CreateAuthorizationAction
        /// </summary>
        /// <param name="e">Arguments of event</param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase (AuthorizationEventArgs e)
        {
            // Returns the validity result already computed on the event arguments, so this
            // controller adds no authorization rule of its own. A null ValidResult is passed
            // through unchanged.
            return e.ValidResult;
        }
        /// <summary>
        /// Defines the methos that will be used to respond POST requests against API
        /// </summary>
        /// <param name="data">The objects to create</param>
        /// <param name="contextRequest">Special context request</param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<Models.secReusableCatalogs.secReusableCatalogModel> data, ContextRequest contextRequest)
        {
            // Converts the posted API model to its business object and creates it through the rule
            // layer. The item returned by Create, not the posted one, is what feeds the response
            // model below.
            var item = Core.Security.BR.secReusableCatalogsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // With no ReturnType the response carries no payload. A value of "key" returns only
            // the Id of the created item, and any other non-null value returns the whole model.
            if (data.ReturnType != null)
            {
                var model = new Models.secReusableCatalogs.secReusableCatalogModel(item);
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, model.Id);
                else
                    return ResolveApiResponse("success", null, null, model);
            }
            return ResolveApiResponse("success", null, null, null);
        }
        /// <summary>
        /// Defines the methos that will be used to respond POST requests against API
        /// </summary>
        /// <param name="data">The objects to create</param>
        /// <param name="contextRequest">Special context request</param> 
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<Models.secReusableCatalogs.secReusableCatalogModel> data, ContextRequest contextRequest)
        {
            // Every posted item is converted before any is saved, and all of them go to CreateBulk
            // in a single call. Unlike the single create, the response never carries a payload,
            // whatever ReturnType says.
            List<Core.Security.BusinessObjects.secReusableCatalog> models = new List<Core.Security.BusinessObjects.secReusableCatalog>();
            foreach (var model in data.Items)
                models.Add(model.GetBusinessObject());
            Core.Security.BR.secReusableCatalogsBR.Instance.CreateBulk(models, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }
        /// <summary>
        /// Defines the methos that will be used to respond GET requests against API. 
        /// </summary>
        /// <param name="filter">Filter for query</param>
        /// <param name="pageSize">Number of pages</param>
        /// <param name="page">Number of page</param>
        /// <param name="orderBy">Order by column</param>
        /// <param name="orderDir">Order direction</param>
        /// <param name="contextRequest">Special context request</param>
        /// <param name="extraParams">Extra parameters</param>
        /// <returns>JSON array of objects</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Delegates straight to GetByJson, which replaces an incomplete context and decides
            // how errors are reported.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }
        /// <summary>
        /// Defines the methos that will be used to GET the models filtered
        /// </summary>
        /// <param name="filter">Filter for query</param>
        /// <param name="pageSize">Number of pages</param>
        /// <param name="page">Number of page</param>
        /// <param name="orderBy">Order by column</param>
        /// <param name="orderDir">Order direction</param>
        /// <param name="contextRequest">Special context request</param>
        /// <param name="extraParams">Extra parameters</param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context that lacks either its company or its user is replaced wholesale by
            // GetContextRequest. A partly filled caller context is therefore discarded, not
            // merged.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            // For non-REST calls, exceptions propagate to the caller. REST calls get a JSON object
            // with status "error" and a generic error message instead.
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
                    // The exception itself is dropped here. The client sees only the fixed status,
                    // reason and message fields.
                    return Json(new
                    {
                        status = "error",
                        reason = "exception",
                        error = "An error occurred while processing the request."
                    });
                }
            }
        }
        /// <summary>
        /// Defines the methos that will be used to GET the models filtered
        /// </summary>
        /// <param name="filter">Filter for query</param>
        /// <param name="contextRequest">Special context request</param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // Counts the records matching the filter with no paging applied, and sends the number
            // as the response payload.
            var count = Core.Security.BR.secReusableCatalogsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }
        /// <summary>
        /// Defines the methos that will be used to GET a model by its key
        /// </summary>
        /// <param name="id">The key to search objcets</param>
        /// <param name="contextRequest">Special context request</param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // Passes dec = true, so id is parsed directly as a Guid instead of going through key
            // decoding. A string that is not a Guid makes the Guid constructor throw, and a record
            // that does not exist yields a null payload with status "success".
            Models.secReusableCatalogs.secReusableCatalogModel item = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, item);
        }
        /// <summary>
        /// Defines the methos that will be used to respond DELETE requests against API
        /// </summary>
        /// <param name="models">The objects for be used to delete</param>
        /// <param name="contextRequest">Special context request</param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<Models.secReusableCatalogs.secReusableCatalogModel> models, ContextRequest contextRequest)
        {
            // Conversion happens before the try block, so a failure while converting a model is
            // not caught by the error handling below.
            var bos = new List<Core.Security.BusinessObjects.secReusableCatalog>();
            foreach (var item in models)
                bos.Add(item.GetBusinessObject());
            try
            {
                // All business objects go to Delete in one call, and any exception it raises
                // becomes the generic error response.
                Core.Security.BR.secReusableCatalogsBR.Instance.Delete(bos, contextRequest);
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                // Non-REST callers get plain text "ok" on success but a JSON string on failure, so
                // they tell the outcomes apart by content.
                return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                return Json("An error occurred while processing the request.");
            }
        }
        /// <summary>
        /// Defines the methos that will be used to respond PUT requests against API
        /// </summary>
        /// <param name="models">The objects to update</param>
        /// <param name="contextRequest">Special context request</param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<Models.secReusableCatalogs.secReusableCatalogModel> models, ContextRequest contextRequest)
        {
            var bos = new List<Core.Security.BusinessObjects.secReusableCatalog>();
            foreach (var item in models)
                bos.Add(item.GetBusinessObject());
            try
            {
                // When the request names specific properties, each item goes through UpdateAgile;
                // otherwise each goes through the full Update. Items are sent one at a time, and
                // the first exception stops the loop. contextRequest and its CustomQuery are
                // dereferenced inside the try, so a null there also becomes the generic error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var item in bos)
                        Core.Security.BR.secReusableCatalogsBR.Instance.UpdateAgile(item, contextRequest);
                }
                else
                {
                    foreach (var item in bos)
                        Core.Security.BR.secReusableCatalogsBR.Instance.Update(item, contextRequest);
                }
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                return Json("An error occurred while processing the request.");
            }
        }
        #region generic CRUD
        private void Validations(Models.secReusableCatalogs.secReusableCatalogModel model)
        {
        }
        /// <summary>
        /// Returns its argument as is, with no check performed.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<Models.secReusableCatalogs.secReusableCatalogModel> GetAll()
        {
            // Loads every record with an empty filter, sorted by NameKey ascending. It builds its
            // own ContextRequest carrying only these order settings instead of calling
            // GetContextRequest.
            var dbList = Core.Security.BR.secReusableCatalogsBR.Instance.GetBy("", new ContextRequest()
            {
                CustomQuery = new CustomQuery()
                {
                    OrderBy = "NameKey",
                    SortDirection = SortDirection.Ascending
                }
            });
            var list = new List<Models.secReusableCatalogs.secReusableCatalogModel>();
            Models.secReusableCatalogs.secReusableCatalogModel item = null;
            // Each business object is bound into a new model, and the list keeps the order that
            // GetBy returned.
            foreach (var loc in dbList)
            {
                item = new Models.secReusableCatalogs.secReusableCatalogModel();
                item.Bind(loc);
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Get the PropertyDefinitions of the object.
        /// </summary>
        /// <param name="uiModel">Instance of UIModel</param>        
        /// <param name="specificProperties">List of specific properties to retrieve.</param>
        /// <returns>List of property definition</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Convenience overload: it treats the key as not yet decoded and passes no explicit
            // id.
            return GetProperties(uiModel, false, null, specificProperties);
        }
        /// <summary>
        /// Get the PropertyDefinition of the object.
        /// </summary>
        /// <param name="uiModel">Instance of UIModel</param>
        /// <param name="decripted">If key is decripted</param>
        /// <param name="id">Id of the object</param>
        /// <param name="specificProperties">List of specific properties to retrieve.</param>
        /// <returns>List of custom property</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // Any non-empty specificProperties switches to selective loading, while null or an
            // empty array loads every definition. For example, passing only "NameKey" on a first
            // call yields a single definition with Order 101.
            var loadAllProperties = true;
            if (specificProperties != null && specificProperties.Length > 0)
                loadAllProperties = false;
            var customProperties = new List<CustomProperty>();
            // Definitions are built only while the cache is empty. The finished list is stored in
            // _properties, and later calls on this instance return it directly.
            if (_properties == null)
            {
                var props = new List<PropertyDefinition>();
                // The id is read from route data or the query string, not from the id parameter.
                // The parameter replaces it only when decripted is true and the parameter has a
                // value.
                var idProp = GetRouteDataOrQueryParam("id");

                if (idProp != null)
                {
                    if (!decripted)
                    {
                        // Dashes are turned back into slashes before the key is passed to
                        // Entities.Utils.GetPropertyKey under the GuidReusableCatalog property
                        // name.
                        idProp = Entities.Utils.GetPropertyKey(idProp.Replace("-", "/"), "GuidReusableCatalog");
                    }
                    else
                    {
                        if (id.HasValue)
                            idProp = id.ToString();
                    }
                }

                var getAll = true;
                var includeCausalCollection = false;
                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.New || uiModel.ContextType == UIModelContextTypes.Show)
                    includeCausalCollection = true;


                #region Properties

                // Each block below adds one definition when all definitions are wanted or its name
                // is listed. Order rises from 100 to 107 in declaration order. customProperties is
                // replaced with a fresh list in every block, so no two definitions share one list.
                if (loadAllProperties || specificProperties.Contains("GuidReusableCatalog"))
                {
                    customProperties = new List<CustomProperty>();

        // The key column is required, hidden by default and marked as the identity system
        // property. The New and Edit branches of GetContextModel test for that identity marking.
        props.Add( new PropertyDefinition { Order= 100, CustomProperties = customProperties, PropertyName = "GuidReusableCatalog", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.IdentityColumn, IsDefaultProperty = false, SortBy = "GuidReusableCatalog", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName= "SOLLAVOCoreSecurity/"});
        }


        if (loadAllProperties || specificProperties.Contains("NameKey"))
        {
            customProperties = new List<CustomProperty>();

        // NameKey is the default display property, limited to 100 characters, and it is the column
        // GetAll sorts on.
        props.Add( new PropertyDefinition { Order= 101, CustomProperties = customProperties, PropertyName = "NameKey", MaxLength = 100, Nullable = true, IsDefaultProperty = true, SortBy = "NameKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName= "SOLLAVOCoreSecurity/"});
        }


        if (loadAllProperties || specificProperties.Contains("DataType"))
        {
            customProperties = new List<CustomProperty>();
        
                // DataType is flagged as a foreign key, which leaves it out of the unhide step in
                // both the New and Edit branches of GetContextModel.
                props.Add(new PropertyDefinition { Order = 102, IsForeignKey = true, CustomProperties = customProperties, PropertyName = "DataType", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "DataType", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName= "SOLLAVOCoreSecurity/" });
        }


        if (loadAllProperties || specificProperties.Contains("Title"))
        {
            customProperties = new List<CustomProperty>();

        props.Add( new PropertyDefinition { Order= 103, CustomProperties = customProperties, PropertyName = "Title", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "Title", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName= "SOLLAVOCoreSecurity/"});
        }


        if (loadAllProperties || specificProperties.Contains("secCompanyConfigurations"))
        {
            customProperties = new List<CustomProperty>();

            // These three custom properties name the foreign-key side, the path used to filter the
            // collection by company, and the business object set. The same three-entry pattern
            // repeats for the other collection properties below.
            customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableCatalog" });
            customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secCompanyConfigurations.GuidCompany" });
            customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secCompanyConfigurations" });
        // A one-to-many navigation to company configurations, sorted by the related ValueString.
        props.Add( new PropertyDefinition { Order= 104, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompanyConfiguration", BusinessObjectSet = "secCompanyConfigurations", CustomProperties = customProperties, PropertyName = "secCompanyConfigurations", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompanyConfigurations.ValueString", TypeName = "SOLLAVOCoreSecurityModel.secCompanyConfiguration", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName= "SOLLAVOCoreSecurity/secCompanyConfigurations"});
        }


        if (loadAllProperties || specificProperties.Contains("secReusableCatalogValue"))
        {
            customProperties = new List<CustomProperty>();

            // ReusableCatalogKey here and UseMode on the definition below both carry the same
            // "DataTypes" value.
            customProperties.Add(new CustomProperty { Name = "ReusableCatalogKey", Value = "DataTypes" });
            customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableCatalogs" });
            customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableCatalogValue.GuidReusableCatalogValue" });
            customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
        // A single-valued navigation shown as a drop-down. Its options come from the method named
        // GetBy, with Title as the displayed text and GuidReusableCatalogValue as the submitted
        // value. GetMethodParameters holds a lambda expression as text, not as compiled code.
        props.Add( new PropertyDefinition { Order= 105, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secReusableCatalogValue", BusinessObjectSet = "secReusableCatalogValues", PropertyNavigationKey = "GuidReusableCatalogValue", PropertyNavigationText = "Title", NavigationPropertyType = NavigationPropertyTypes.DropDown, GetMethodName = "GetBy", GetMethodParameters = "p => p.secReusableCatalog.NameKey == \"\"", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidReusableCatalogValue", CustomProperties = customProperties, PropertyName = "secReusableCatalogValue", MaxLength = 0, Nullable = true, UseMode = "DataTypes", IsDefaultProperty = false, SortBy = "secReusableCatalogValue.Title", TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName= "SOLLAVOCoreSecurity/secReusableCatalogValues"});
        }


        if (loadAllProperties || specificProperties.Contains("secReusableCatalogValues"))
        {
            customProperties = new List<CustomProperty>();

            customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableCatalog" });
            customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secReusableCatalogValues.GuidReusableCatalogValue" });
            customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
        // The one-to-many counterpart of the previous definition, covering the whole collection of
        // catalog values sorted by Title.
        props.Add( new PropertyDefinition { Order= 106, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secReusableCatalogValue", BusinessObjectSet = "secReusableCatalogValues", CustomProperties = customProperties, PropertyName = "secReusableCatalogValues", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secReusableCatalogValues.Title", TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName= "SOLLAVOCoreSecurity/secReusableCatalogValues"});
        }


        if (loadAllProperties || specificProperties.Contains("secUserConfigurations"))
        {
            customProperties = new List<CustomProperty>();

            customProperties.Add(new CustomProperty { Name = "Fk", Value = "secReusableCatalog" });
            customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secUserConfigurations.GuidUser" });
            customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secUserConfigurations" });
        // A one-to-many navigation to user configurations, filtered by GuidUser and sorted by
        // ValueString.
        props.Add( new PropertyDefinition { Order= 107, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secUserConfiguration", BusinessObjectSet = "secUserConfigurations", CustomProperties = customProperties, PropertyName = "secUserConfigurations", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secUserConfigurations.ValueString", TypeName = "SOLLAVOCoreSecurityModel.secUserConfiguration", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName= "SOLLAVOCoreSecurity/secUserConfigurations"});
        }

                #endregion

                _properties = props;
                return _properties;
            }
            return _properties;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<Models.secReusableCatalogs.secReusableCatalogModel> uiModel)
        {
            // Wraps the model in event arguments so the layout hook can replace it. Whatever model
            // the arguments hold afterwards is written back through the ref parameter.
            var ea = new MyEventArgs<UIModel<Models.secReusableCatalogs.secReusableCatalogModel>>()
            {
                UIModel = uiModel
            };

            // The layout-settings hook runs before field visibility is adjusted, so an all-fields
            // request below overrides any hiding done in the hook.
            OnVirtualLayoutSettings(this, ea);

            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // When the API wrapper asks for all fields, every property becomes visible,
                // including ones GetContextModel left hidden, such as the identity key.
                ea.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            if (ea != null) uiModel = ea.UIModel;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<Models.secReusableCatalogs.secReusableCatalogModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            // Only a null context is replaced, with a new one holding Context.CurrentContext. A
            // non-null context that lacks its company or user is used as is, unlike in GetByJson.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            // Paging, ordering, the controller's use mode and extraParams all go to the rule layer
            // together with the combined filter.
            var dbList = Core.Security.BR.secReusableCatalogsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            Models.secReusableCatalogs.secReusableCatalogModel item = null;
            List<Models.secReusableCatalogs.secReusableCatalogModel> list = new List<Models.secReusableCatalogs.secReusableCatalogModel>();

            foreach (var loc in dbList)
            {
                item = new Models.secReusableCatalogs.secReusableCatalogModel();
                item.Bind(loc);
                list.Add(item);
            }
            // The metadata is built in Search mode, which unhides NameKey and GuidReusableCatalog.
            // The bound items are then attached before the layout hook runs.
            var koModel = GetContextModel(UIModelContextTypes.Search, null);
            koModel.Items = list;

            Showing(ref koModel);

            return koModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<Models.secReusableCatalogs.secReusableCatalogModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the full UI pipeline and then discards the metadata. The layout hook, and any
            // model it substitutes, therefore still applies to plain list calls.
            var koModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return koModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secReusableCatalogs.secReusableCatalogModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Uses no includes, so only the base record is requested.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secReusableCatalogs.secReusableCatalogModel GetByKey(string id, string includes, bool dec)
        {
            // Passes no context, so the main overload falls back to GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secReusableCatalogs.secReusableCatalogModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            Models.secReusableCatalogs.secReusableCatalogModel model = null;
            ControllerEventArgs<Models.secReusableCatalogs.secReusableCatalogModel> ea = null;
            // Restores slashes from dashes for the encoded form of the key. idDec is used only
            // when dec is false. A null id throws here, before either parsing path runs.
            string idDec = id.Replace("-", "/");
            bool cancelOp = false;
            Models.secReusableCatalogs.secReusableCatalogModel itemOriginal = null;
            if (ea != null)
            {
                cancelOp = ea.Cancel;
                itemOriginal = ea.Item;
            }
            if (!cancelOp)
            {
                if (itemOriginal == null)
                {
                    Guid guidId = Guid.Empty;
                    if (dec)
                    {
                        // With dec set, id must already be a Guid string, and a malformed one
                        // throws a FormatException.
                        guidId = new Guid(id);
                    }
                    else
                    {
                        // Otherwise the restored key is decoded by Entities.Utils.GetPropertyKey
                        // with no property name, and the result is parsed as a Guid.
                        guidId = new Guid(Entities.Utils.GetPropertyKey(idDec, null));
                    }

                    model = new Models.secReusableCatalogs.secReusableCatalogModel();
                    if (contextRequest == null)
                    {
                        contextRequest = GetContextRequest();
                    }
                    // Looks up the record by Guid with the controller's use mode and the optional
                    // includes. A missing record returns null to the caller rather than an empty
                    // model.
                    var dbModel = Core.Security.BR.secReusableCatalogsBR.Instance.GetByKey(guidId, GetUseMode(), contextRequest, includes);
                    if (dbModel != null)
                        model.Bind(dbModel);
                    else
                        return null;
                }
                else
                    model = itemOriginal;

                // Clears IsNew on the model being returned, since it was loaded from storage.
                model.IsNew = false;
            }
            else
                model = itemOriginal;

            return model;

        }

        #region WebForms services

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<Models.secReusableCatalogs.secReusableCatalogModel> GetContextModel(UIModelContextTypes formMode, Models.secReusableCatalogs.secReusableCatalogModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<Models.secReusableCatalogs.secReusableCatalogModel> GetContextModel(UIModelContextTypes formMode, Models.secReusableCatalogs.secReusableCatalogModel model, bool decript, Guid? id)
        {
            // Builds the UI metadata anew on every call: fixed module, entity and controller keys
            // first, then the property definitions, then visibility for the chosen mode.
            var uiModel = new UIModel<Models.secReusableCatalogs.secReusableCatalogModel>(true, "secReusableCatalogs");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp();

            uiModel.ContextType = formMode;
            uiModel.Id = "secReusableCatalog";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secReusableCatalog";
            uiModel.EntitySetName = "secReusableCatalogs";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secReusableCatalogs";
            uiModel.PropertyKeyName = "GuidReusableCatalog";
            // The definitions returned are the same objects held in the _properties cache.
            // Visibility changes made below therefore also persist in the cache for later calls on
            // this instance.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            switch (formMode)
            {
                case UIModelContextTypes.New:
                    #region New
                    // New mode unhides every definition except foreign keys and any property named
                    // "Id".
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    // Every other definition with a SystemProperty value, apart from the identity
                    // column, is then hidden through uiModel.SetHide.
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.IdentityColumn).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));

                    #endregion
                    break;

                case UIModelContextTypes.Edit:
                    #region Edit
                    // Edit mode unhides all but the identity key, foreign keys and any "Id"
                    // property. GuidReusableCatalog stays hidden, and DataType keeps whatever
                    // visibility it already had.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.IdentityColumn && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    #endregion
                    break;

                case UIModelContextTypes.Delete:
                    break;

                case UIModelContextTypes.Show:
                    break;

                case UIModelContextTypes.Search:

                    // Search mode shows NameKey and the key column explicitly. Each is looked up
                    // first, because the cached definitions may be a subset that lacks it.
                    if (uiModel.Properties.Find(p => p.PropertyName == "NameKey") != null)
                        uiModel.Properties.Find(p => p.PropertyName == "NameKey").IsHidden = false;
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidReusableCatalog") != null)
                        uiModel.Properties.Find(p => p.PropertyName == "GuidReusableCatalog").IsHidden = false;

                    break;
                case UIModelContextTypes.Filter:
                    break;
                default:
                    break;
            }
            // SetDefaultProperties runs after the mode-specific visibility changes, so it works on
            // the finished metadata.
            SetDefaultProperties(uiModel);
            return uiModel;
        }

        #endregion

        #endregion

    }
}
