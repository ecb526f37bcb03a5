/*
 * Exposes secTutorialItem records through a controller whose protected overrides the
 * ControllerBase base class calls for create, bulk create, query, count, get-by-key, update and
 * delete. Where a payload is involved, they convert between secTutorialItemModel and the
 * secTutorialItem business object and hand the work to the secTutorialItemsBR singleton. Query
 * results flow from GetBy into GetByForShow, which binds business objects to models, wraps them in
 * a UIModel from GetContextModel and passes it through Showing. GetContextModel takes its field
 * metadata from GetProperties, which builds the PropertyDefinition list once and keeps it in
 * _properties. Several methods pick a REST or non-REST reply shape by IsRESTRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secTutorialItems;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Data;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    ///  SOLLAVO.Core.Security.secTutorialItem
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secTutorialItemsController : ControllerBase<secTutorialItemModel>
    {
        /// <summary>
        /// OnVirtualFilterShowing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secTutorialItems.secTutorialItemModel>> e) { }

        /// <summary>
        /// OnVirtualExportActionsCreated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secTutorialItemModel>> e) { }

        /// <summary>
        /// Empty body: this controller adds nothing at the downloading hook, and the same holds for
        /// the showing and UI-settings hooks below.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secTutorialItemModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secTutorialItemModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secTutorialItemModel>> e) { }

        /// <summary>
        /// Passes through the validity result already carried in the event arguments, adding no
        /// rule of its own.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e) { return e.ValidResult; }

        // 1) Api Rest standar methods
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secTutorialItems.secTutorialItemModel> data, ContextRequest contextRequest)
        {
            // The incoming model is turned into a business object before Create runs, and the
            // returned entity is what gets echoed back. There is no try block here, so a failure
            // in Create propagates to the caller.
            var result = secTutorialItemsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // ReturnType selects the payload. If it is null, the payload is null. If it is "key",
            // only model.Id is returned. Any other value, such as "full", returns the whole
            // rebuilt model.
            if (data.ReturnType != null)
            {
                // The response model is built from the object Create returned, not from the
                // request, so values the business layer filled in are included.
                var model = new secTutorialItemModel(result);
                if (data.ReturnType == "key")
                    return ResolveApiResponse<string, object, object, object>("success", null, null, model.Id);
                else
                    return ResolveApiResponse<string, object, object, object>("success", null, null, model);
            }
            else
                return ResolveApiResponse<string, object, object, object>("success", null, null, null);
        }

        /// <summary>
        /// Bulk creation converts every posted item first and then makes a single CreateBulk call.
        /// A conversion failure therefore stops the request before anything is sent to the business
        /// layer.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secTutorialItemModel> data, ContextRequest contextRequest)
        {
            var collection = new List<secTutorialItem>();
            foreach (var item in data.Items)
                collection.Add(item.GetBusinessObject());

            // No try block and no per-item results: success is reported only after CreateBulk
            // returns, and any exception it throws propagates.
            secTutorialItemsBR.Instance.CreateBulk(collection, contextRequest);
            return ResolveApiResponse<string, object, object, object>("success", null, null, null);
        }

        /// <summary>
        /// Get the secTutorialItem's that match with the specified filter and pagination data.
        /// </summary>
        /// <param name="filter">Filter expression</param>
        /// <param name="pageSize">Page size</param>
        /// <param name="page">Current page number</param>
        /// <param name="orderBy">Order by properties. Properties are separated by comma</param>
        /// <param name="orderDir">Order direction</param>
        /// <param name="contextRequest">Context Request</param>
        /// <param name="extraParams">Extra parameters</param>
        /// <returns>Return json with collection of secTutorialItem</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Delegates to GetByJson, which adds the context fallback and the REST error wrapping.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // A context without company or user is replaced entirely by GetContextRequest, not
            // patched, so any other settings the caller put on it are dropped.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            // Outside REST requests, exceptions from GetByJsonBase propagate unchanged. Only REST
            // requests are wrapped so that they get the JSON error object.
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
                    // The error body carries a generic message; exception details are not returned.
                    return Json(new { status = "error", type = "exception", message = "An unexpected error occurred." });
                }
            }
        }

        /// <summary>
        /// Get the number of secTutorialItem's that match with the specified filter.
        /// </summary>
        /// <param name="filter">Filter expression</param>
        /// <param name="contextRequest">Context Request</param>
        /// <returns>Return the number of secTutorialItem objects</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter goes to GetCount as given. Unlike GetByForShow, it is not URL-decoded
            // here and no "q" value is appended, so the same raw filter can count differently from
            // the listing.
            var data = secTutorialItemsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse<string, object, object, object>("success", null, null, data);
        }

        /// <summary>
        /// Get the secTutorialItem with the specified key
        /// </summary>
        /// <returns>Return the secTutorialItem with the specified key</returns>        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // The key is the plain Guid that Create returns, as in the other controllers, and a
            // missing key yields a success response with a null payload.
            var model = GetByKey(id, contextRequest, true);
            // A key that is not found gives a null model, which is still sent with status
            // "success".
            return ResolveApiResponse<string, object, object, object>("success", null, null, model);
        }

        /// <summary>
        /// Remove the specified secTutorialItem from the data base.
        /// </summary>
        /// <param name="models"></param>
        /// <param name="contextRequest"></param>
        /// <returns>Operation status</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secTutorialItems.secTutorialItemModel> models, ContextRequest contextRequest)
        {
            // Conversion runs before the try block, so a null models list throws outside the error
            // handling. An empty list reaches Delete with no items.
            var items = new List<secTutorialItem>();
            foreach (var model in models)
                items.Add(model.GetBusinessObject());

            try
            {
                // All items go to Delete in one call. On a REST request, success is reported with
                // a null payload; otherwise the reply is the plain text "ok".
                secTutorialItemsBR.Instance.Delete(items, contextRequest);
                if (IsRESTRequest)
                    return ResolveApiResponse<string, object, object, object>("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception ex)
            {
                // REST callers get a fixed error message with type "exception" instead of the
                // exception text.
                if (IsRESTRequest)
                    return ResolveApiResponse<string, object, string, object>("error", "exception", "An unexpected error occurred.", null);
                else
                    return Json(ex.ToString());
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secTutorialItemModel> models, ContextRequest contextRequest)
        {
            // As in delete, every model is converted before the try block, so conversion errors
            // are not turned into the error response.
            var items = new List<secTutorialItem>();
            foreach (var model in models)
                items.Add(model.GetBusinessObject());

            try
            {
                // A null contextRequest or CustomQuery throws inside the try block, so it comes
                // back as the error response rather than crashing the request.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // When the query names specific properties, each item goes through
                    // UpdateAgile, a per-item call made with the property list carried in
                    // contextRequest. Example: SpecificProperties = ["ImageUrl"] with three models
                    // gives three UpdateAgile calls.
                    foreach (var item in items)
                        secTutorialItemsBR.Instance.UpdateAgile(item, contextRequest);
                }
                else
                {
                    // With no specific properties, each item gets a full Update, one call per
                    // item. If the second of three throws, the first has already been sent, and
                    // the error response is returned.
                    foreach (var item in items)
                        secTutorialItemsBR.Instance.Update(item, contextRequest);
                }

                if (IsRESTRequest)
                    return ResolveApiResponse<string, object, object, object>("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception ex)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse<string, object, string, object>("error", "exception", "An unexpected error occurred.", null);
                else
                    return Json(ex.ToString());
            }
        }

        void Validations(secTutorialItemModel model)
        {}

        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        #region Methods (user controller specific) used to call from: Processes, Api Rest, Ajax calls and SOAP

        /// <summary>
        /// Get all the objects
        /// </summary>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secTutorialItemModel> GetAll()
        {
            // Lists every record with an empty filter, sorted by ImageUrl ascending. The
            // ContextRequest is built fresh here and carries only that CustomQuery. Used as the
            // lookup source that navigation definitions name through GetMethodName.
            var collection = secTutorialItemsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery { OrderBy = "ImageUrl", SortDirection = SortDirection.Ascending } });
            var result = new List<secTutorialItemModel>();
            secTutorialItemModel model = null;
            foreach (var item in collection)
            {
                model = new secTutorialItemModel();
                // Bind copies the business object's values into the new model. A separate model
                // instance is created for each item so entries do not share state.
                model.Bind(item);
                result.Add(model);
            }
            return result;
        }
        #endregion

        #region Virtual methods and properties (user controller specific) used to call from: Processes

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Shorthand for the non-decrypted case with no explicit id.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // When specificProperties is null or empty, every definition is built. Otherwise only
            // the names listed are built, matched exactly and case-sensitively by Contains.
            // Example: ["ImageUrl", "secTutorial"] yields just those two definitions.
            bool isFullModel = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                isFullModel = false;
            }
            var customProperties = new List<CustomProperty>();
            // The list is built only on the first call for this controller instance. Later calls
            // return the cached list whatever specificProperties, decripted or id they pass.
            if (_properties == null)
            {
                var properties = new List<PropertyDefinition>();
                string entityId = GetRouteDataOrQueryParam("id");
                if (entityId != null)
                {
                    if (!decripted)
                        entityId = Utils.GetPropertyKey(entityId.Replace("-", "/"), secTutorialItemModel.PropertyNames.GuidTutorialItem);
                    else
                    {
                        if (id != null)
                            entityId = id.ToString();
                    }
                }

                //Properties
                if (isFullModel || specificProperties.Contains("GuidTutorialItem"))
                {
                    customProperties = new List<CustomProperty>();
                    // The key field is required, hidden and tagged as ControllerKey.
                    // GetContextModel relies on that tag to keep the key out of the Insert hiding
                    // pass and the Edit unhiding pass.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        IsRequired = true,
                        IsHidden = true,
                        CustomProperties = customProperties,
                        PropertyName = secTutorialItemModel.PropertyNames.GuidTutorialItem,
                        MaxLength = 0,
                        SystemProperty = SystemProperties.ControllerKey,
                        IsDefaultProperty = false,
                        SortBy = "GuidTutorialItem",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                if (isFullModel || specificProperties.Contains("OrderItem"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = secTutorialItemModel.PropertyNames.OrderItem,
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "OrderItem",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                if (isFullModel || specificProperties.Contains("GuidTutorial"))
                {
                    customProperties = new List<CustomProperty>();
                    // Marked as a foreign key, so the Insert and Edit passes in GetContextModel
                    // leave its visibility unchanged. The navigation definition below provides the
                    // selectable reference instead.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 102,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = secTutorialItemModel.PropertyNames.GuidTutorial,
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidTutorial",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                if (isFullModel || specificProperties.Contains("ImageUrl"))
                {
                    customProperties = new List<CustomProperty>();
                    // ImageUrl is the only field flagged IsDefaultProperty, with a 500-character
                    // limit. It is also made visible in list mode and is the sort key used by
                    // GetAll.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = secTutorialItemModel.PropertyNames.ImageUrl,
                        MaxLength = 500,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "ImageUrl",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                if (isFullModel || specificProperties.Contains("OrderContentHtml"))
                {
                    customProperties = new List<CustomProperty>();
                    // OrderContentHtml allows up to 8000 characters, the largest limit of the
                    // string fields here.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = secTutorialItemModel.PropertyNames.OrderContentHtml,
                        MaxLength = 8000,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "OrderContentHtml",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                if (isFullModel || specificProperties.Contains("CreatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    // The four audit fields carry CreatedBy, UpdatedBy, CreatedDate and
                    // UpdatedDate system tags. In Insert mode every system-tagged field except the
                    // key is passed to SetHide.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 105,
                        CustomProperties = customProperties,
                        PropertyName = secTutorialItemModel.PropertyNames.CreatedBy,
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedBy",
                        SystemProperty = SystemProperties.CreatedByUserKey,
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                if (isFullModel || specificProperties.Contains("UpdatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 106,
                        CustomProperties = customProperties,
                        PropertyName = secTutorialItemModel.PropertyNames.UpdatedBy,
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedBy",
                        SystemProperty = SystemProperties.UpdatedByUserKey,
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                if (isFullModel || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 107,
                        CustomProperties = customProperties,
                        PropertyName = secTutorialItemModel.PropertyNames.CreatedDate,
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedDate",
                        SystemProperty = SystemProperties.CreatedDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                if (isFullModel || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    // UpdatedDate is the field flagged IsUpdatedDate, and GetContextModel uses it
                    // as the default sort, newest first.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 119,
                        CustomProperties = customProperties,
                        PropertyName = secTutorialItemModel.PropertyNames.UpdatedDate,
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedDate",
                        IsUpdatedDate = true,
                        SystemProperty = SystemProperties.UpdatedDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                //Navigation Properties
                //PropertyName: secTutorial
                if (isFullModel || specificProperties.Contains("secTutorial"))
                {
                    // Each definition gets its own new CustomProperty list, so adding entries for
                    // one field never leaks into another.
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "Fk",
                        Value = "secTutorialItems",
                    });
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "FiltrablePropertyPathName",
                        Value = "secTutorial.GuidTutorial",
                    });
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "BusinessObjectSetName",
                        Value = "secTutorials",
                    });
                    // Describes the reference to the parent secTutorial: values are chosen from
                    // secTutorials through GetAll, shown by Name and stored by GuidTutorial.
                    // Sorting goes by secTutorial.Name rather than by the key.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 109,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secTutorial",
                        BusinessObjectSet = "secTutorials",
                        PropertyNavigationKey = SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel.PropertyNames.GuidTutorial,
                        PropertyNavigationText = SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel.PropertyNames.Name,
                        NavigationPropertyType = NavigationPropertyTypes.ReferenceOfMany,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel.PropertyNames.Name,
                        GetMethodDisplayValue = SOLLAVO.Core.Security.Api.Models.secTutorials.secTutorialModel.PropertyNames.GuidTutorial,
                        CustomProperties = customProperties,
                        PropertyName = secTutorialItemModel.PropertyNames.secTutorial,
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secTutorial.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secTutorial",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secTutorials",
                    });
                }

                // The cached list is the same instance handed to every UIModel. Visibility flags
                // set on its PropertyDefinition objects in one GetContextModel call are still set
                // in later calls on the same controller.
                _properties = properties;
                return _properties;
            }
            else
                return _properties;
        }

        private ControllerEventArgs<secTutorialItemModel> e = null;

        /// <summary>
        /// Cache filled by the first GetProperties call; null means the definitions have not been
        /// built yet.
        /// </summary>
        private List<PropertyDefinition> _properties = null;
        
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secTutorialItemModel> uiModel)
        {
            // The layout hook receives the model inside event arguments, and the hook's UIModel is
            // read back afterwards, so the hook can replace the model as well as change it.
            var eventArgs = new MyEventArgs<UIModel<secTutorialItemModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, eventArgs);

            // When the API wrapper requests all fields, every property is unhidden after the
            // layout hook runs, overriding any hiding the hook or the mode applied.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                eventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (eventArgs != null)
                uiModel = eventArgs.UIModel;            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secTutorialItemModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The "q" query value is appended straight onto the end of filter, with no
            // separator. The combined string is URL-decoded once when passed to GetBy.
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();
            
            // A null context gets a new ContextRequest with only CurrentContext set, unlike
            // GetByJson, which falls back to GetContextRequest.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            // HttpUtility.UrlDecode turns escapes such as "%20" and also "+" into spaces, so a
            // literal plus sign in a filter value has to reach this call encoded as "%2B".
            var collection = secTutorialItemsBR.Instance.GetBy(HttpUtility.UrlDecode(filter), pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secTutorialItemModel model = null;
            List<secTutorialItemModel> Items = new List<secTutorialItemModel>();
            foreach (var item in collection)
            {
                model = new secTutorialItemModel();
                model.Bind(item);
                Items.Add(model);
            }
            // The list is wrapped in a ShowingMany context model, so list-mode visibility rules
            // apply before the layout hook in Showing sees it.
            UIModel<secTutorialItemModel> uiModel = GetContextModel(UIModelContextTypes.ShowingMany, null);
            uiModel.Items = Items;

            Showing(ref uiModel);
            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secTutorialItemModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the full display path, including the layout hook, and keeps only the bound
            // items.
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secTutorialItemModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Delegates with no includes.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secTutorialItemModel GetByKey(string id, string includes, bool dec)
        {
            // Delegates with no context. The full overload then fills one in through
            // GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secTutorialItemModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {

            secTutorialItemModel model = null;
            var eventArgs = (ControllerEventArgs<secTutorialItemModel>)null;
            // Dashes are turned back into slashes so that an encoded key taken from a URL segment
            // can be decoded. Example: "ab-cd" becomes "ab/cd" before Utils.GetPropertyKey reads
            // it.
            string cId = id.Replace("-", "/");
            var cancel = false;
            var item = (secTutorialItemModel)null;
            if (eventArgs != null)
            {
                cancel = eventArgs.Cancel;
                item = eventArgs.Item;
            }

            if (!cancel && item == null)
            {
                Guid guidTutorialItemKey = Guid.Empty;
                // With dec set, id must already be a Guid string, and new Guid throws
                // FormatException otherwise. A null id throws earlier, at the Replace call.
                if (dec)
                {
                    guidTutorialItemKey = new Guid(id);
                }
                else
                {
                    guidTutorialItemKey = new Guid(Utils.GetPropertyKey(cId));
                }

                model = new secTutorialItemModel();

                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                var result = secTutorialItemsBR.Instance.GetByKey(guidTutorialItemKey, GetUseMode(), contextRequest, includes);
                // A missing record returns null straight away, so callers must handle a null
                // model.
                if (result != null)
                    model.Bind(result);
                else
                    return null;
            }
            else
                model = item;

            // Models loaded from storage are marked as existing records before they are returned.
            model.IsNew = false;
            return model;
        }

        #endregion

        #region Common Views methods: Showing, VersionManager, Filtering, Export...

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secTutorialItemModel> GetContextModel(UIModelContextTypes formMode, secTutorialItemModel model)
        {
            // The public overload always builds non-decrypted definitions with no explicit id.
            return GetContextModel(formMode, model, false, null);
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secTutorialItemModel> GetContextModel(UIModelContextTypes formMode, secTutorialItemModel model, bool decript, Guid? id = null)
        {
            // Assembles the UI descriptor: module, entity and routing names, key property, field
            // definitions from GetProperties, and a default sort on UpdatedDate descending. The
            // switch then adjusts field visibility for the requested mode.
            UIModel<secTutorialItemModel> uiModel = new UIModel<secTutorialItemModel>(true, "secTutorialItems");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp();
            uiModel.ContextType = formMode;
            uiModel.Id = "secTutorialItem";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secTutorialItem";
            uiModel.EntitySetName = "secTutorialItems";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secTutorialItems";
            uiModel.PropertyKeyName = secTutorialItemModel.PropertyNames.GuidTutorialItem;
            uiModel.Properties = GetProperties(uiModel, decript, id);
            uiModel.SortBy = secTutorialItemModel.PropertyNames.UpdatedDate;
            uiModel.SortDirection = UIModelSortDirection.Descending;
            
            switch (formMode)
            {
                case UIModelContextTypes.Insert:
                    // Insert first unhides every field except Id and foreign keys, then hides
                    // every system-tagged field except the key. Example: OrderItem and ImageUrl
                    // become visible, while CreatedBy and UpdatedDate are hidden.
                    uiModel.Properties
                        .Where(p => p.PropertyName != secTutorialItemModel.PropertyNames.Id && !p.IsForeignKey)
                        .ToList()
                        .ForEach(p => p.IsHidden = false);
                    uiModel.Properties
                        .Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.ControllerKey)
                        .ToList()
                        .ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Edit:
                    // Edit unhides everything that is not the key, a foreign key or Id, including
                    // the audit fields and the secTutorial reference. Unlike Insert, it hides
                    // nothing.
                    uiModel.Properties
                        .Where(p => p.SystemProperty != SystemProperties.ControllerKey && !p.IsForeignKey &&
                                    p.PropertyName != secTutorialItemModel.PropertyNames.Id)
                        .ToList()
                        .ForEach(p => p.IsHidden = false);
                    break;
                case UIModelContextTypes.Delete:
                   
                    break;
                case UIModelContextTypes.Details:
                    
                    break;
                case UIModelContextTypes.ShowingMany:
                    // List mode shows ImageUrl, UpdatedDate and the key column. Each is looked up
                    // first because a definitions list built from specific properties may not
                    // contain it.
                    if (uiModel.Properties.Find(p => p.PropertyName == secTutorialItemModel.PropertyNames.ImageUrl)  != null)
                        uiModel.Properties.Find(p => p.PropertyName == secTutorialItemModel.PropertyNames.ImageUrl).IsHidden = false;
                    if (uiModel.Properties.Find(p => p.PropertyName == secTutorialItemModel.PropertyNames.UpdatedDate) != null)
                        uiModel.Properties.Find(p => p.PropertyName == secTutorialItemModel.PropertyNames.UpdatedDate).IsHidden = false;
                    if (uiModel.Properties.Find(p => p.PropertyName == secTutorialItemModel.PropertyNames.GuidTutorialItem) != null)
                        uiModel.Properties.Find(p => p.PropertyName == secTutorialItemModel.PropertyNames.GuidTutorialItem).IsHidden = false;
                    break;
                case UIModelContextTypes.Filter:
                    break;

            }
            // Defaults are applied after the mode-specific changes, so the final visibility and
            // settings are what SetDefaultProperties leaves.
            SetDefaultProperties(uiModel);

            return uiModel;
        }
        #endregion
    }
}
