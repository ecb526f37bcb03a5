/*
 * Serves create, read, update, delete, count and summary operations for secCompAppBizObject
 * records. It turns API models into business objects with GetBusinessObject, hands them to
 * secCompAppBizObjectsBR.Instance, and binds returned records back into models. List reads run
 * GetBy → GetByForShow → the business rule GetBy, then wrap the bound models in a UI model from
 * GetContextModel, which takes field definitions from GetProperties and sets their visibility per
 * context type. Key reads go through the GetByKey overloads, which turn a route key or plain Guid
 * text into a Guid. GetProperties caches its list in _properties on the first call, so that call
 * fixes the fields for the rest of the controller instance's life.
 */
namespace SOLLAVO.Core.Security.Api.Controllers
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Web;
    using SOLLAVO.Core;
    using SOLLAVO.Core.Entities;
    using SOLLAVO.Core.Data;
    using SOLLAVO.Core.My;
    using SOLLAVO.Core.Api;
    using SOLLAVO.Core.Api.Models;
    using SOLLAVO.Core.Api.Controllers;
    using ApiModels = SOLLAVO.Core.Api.Models;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Filters;
    using SOLLAVO.Core.Security.BR;
    using SOLLAVO.Core.Security.BusinessObjects;
    using SOLLAVO.Core.Security.Api.Models.secCompAppBizObjects;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// With ASP.NET Core token replacement the route resolves to
    /// SOLLAVOCoreSecurity/secCompAppBizObjects, the class name without its Controller suffix.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secCompAppBizObjectsController : ControllerBase<secCompAppBizObjectModel>
    {
        /// <summary>
        /// The constructor does no setup; e and _properties start as null, and _properties is
        /// filled on the first GetProperties call.
        /// </summary>
        public secCompAppBizObjectsController()
        {
        }
        
        /// <summary>
        /// These base hooks are overridden with empty bodies, so the filter, export, download, show
        /// and UI-settings events do nothing for this entity; IgnoreApi keeps them out of the
        /// generated API description.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secCompAppBizObjectModel>> e) { } 
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secCompAppBizObjectModel>> e) { }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secCompAppBizObjectModel>> e) { } 
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secCompAppBizObjectModel>> e) { } 
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secCompAppBizObjectModel>> e) { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Authorization simply passes through the result the base class already worked out.
            return e.ValidResult;
        }

        /// <summary>
        /// The model is rebuilt from the object Create returns, not from data.Item, so the Id sent
        /// back for "key" comes from Create's result. Exceptions from Create are not caught here,
        /// so they leave this method, unlike in ApiUpdateGen and ApiDeleteGen.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secCompAppBizObjectModel> data, ContextRequest contextRequest)
        {
            var result = secCompAppBizObjectsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // A null ReturnType returns only a status; "key" returns the new Id and any other
            // value returns the whole model.
            if (data.ReturnType != null)
            {
                var model = new secCompAppBizObjectModel(result);

                // The comparison is ordinal and case-sensitive: a ReturnType of "Key" or "KEY"
                // does not match and gets the whole model, and "" also gets the whole model
                // because only null takes the status-only branch.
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
                return ResolveApiResponse("success");
            }
        }

        /// <summary>
        /// If data.Items is empty, CreateBulk receives an empty list and the response is still
        /// success; a null Items throws from the foreach before CreateBulk runs.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secCompAppBizObjectModel> data, ContextRequest contextRequest)
        {
            var lst = new List<secCompAppBizObject>();
            foreach(var item in data.Items)
            {
                lst.Add(item.GetBusinessObject());
            }
            // Items are converted first and then created in one bulk call, so a conversion failure
            // creates nothing.
            secCompAppBizObjectsBR.Instance.CreateBulk(lst, contextRequest);
            return ResolveApiResponse("success");
        }

        /// <summary>
        /// The base entry point forwards every argument unchanged to GetByJson, which holds the
        /// context repair and the error handling.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // The context is rebuilt from the current request when it lacks a company or user, not
            // only when it is null.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                // The caller's object is replaced outright by GetContextRequest's result rather
                // than patched, so a context with a User but no Company is discarded as a whole.
                contextRequest = GetContextRequest();
            }

            // Only REST calls turn exceptions into a JSON error body; other callers let the
            // exception propagate from GetByJsonBase.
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
                    // The error message is generic and carries no exception details.
                    return Json(new { status = "error", response = "exception", message = "An error occurred while processing the request." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter goes to GetCount as received, with no URL decoding, unlike GetByForShow
            // and GetSummaryOperation; the count itself is the response payload.
            int count = secCompAppBizObjectsBR.Instance.GetCount(filter, contextRequest);

            return ResolveApiResponse("success", null, null, count);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is true, so id must be Guid text that new Guid accepts, such as the standard
            // hyphenated form; the dash-to-slash GetPropertyKey path is skipped.
            secCompAppBizObjectModel data = GetByKey(id, contextRequest, true);

            return ResolveApiResponse("success", null, null, data);
        }

        /// <summary>
        /// Unlike the update hook, every model goes to Delete in one call, so whether a failure
        /// removes some items depends on the business rule, not on this loop. A null models list
        /// throws from the foreach before the try.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secCompAppBizObjectModel> models, ContextRequest contextRequest)
        {
            var lst = new List<secCompAppBizObject>();
            foreach (var item in models)
            {
                lst.Add(item.GetBusinessObject());
            }
            try
            {
                // All items are passed to Delete in a single call; business objects are built
                // before the try, so a failure in GetBusinessObject is not caught here.
                secCompAppBizObjectsBR.Instance.Delete(lst, contextRequest);
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success");
                }
                // Non-REST callers get plain text "ok" on success but a JSON-encoded string on
                // failure, so the two outcomes differ in content type as well as text.
                return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                }
                return Json("An error occurred while processing the request.");
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secCompAppBizObjectModel> models, ContextRequest contextRequest)
        {
            // GetBusinessObject runs before the try, so a conversion failure escapes. A null
            // CustomQuery or SpecificProperties makes the Count check throw inside the try, which
            // returns the generic error before any item is updated.
            var lst = new List<secCompAppBizObject>();
            foreach(var item in models)
            {
                lst.Add(item.GetBusinessObject());
            }
            try
            {
                // Any non-empty SpecificProperties sends every item through UpdateAgile; otherwise
                // each item gets a full Update. Items are updated one by one, so a failure partway
                // leaves earlier items updated.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var item in lst)
                    {
                        secCompAppBizObjectsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (var item in lst)
                    {
                        secCompAppBizObjectsBR.Instance.Update(item, contextRequest);
                    }
                }
                // Both branches report success only after every item in lst has been passed
                // through without an exception.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success");
                }
                return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                }
                return Json("An error occurred while processing the request.");
            }
        }
        private void Validations(secCompAppBizObjectModel model)
        {
        }

        /// <summary>
        /// The operation and the decoded filter go straight to the business rule with
        /// GetContextRequest() as the context; the response is the summary model serialized as
        /// JSON. For example, a filter of "a%20b" reaches the business rule as "a b".
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetSummaryOperation(string operation, string filter)
        {
            var model = new secCompAppBizObjectModel();
            // The filter is URL-decoded before it reaches the business rules; a null result leaves
            // the model with its default values.
            var result = secCompAppBizObjectsBR.Instance.GetSummaryOperation(operation, HttpUtility.UrlDecode(filter), GetContextRequest());

            if (result != null)
            {
                model.Bind(result);
            }

            // uiModel wraps the same model reference, so reading Items[0] back yields that same
            // object.
            var uiModel = new UIModel<secCompAppBizObjectModel>();
            uiModel.Items.Add(model);
            // The field e is only ever assigned null in the code shown, so this branch does not
            // change the model.
            if (e != null)
            {
                model = uiModel.Items[0];
            }
            return Json(model);
        }

        /// <summary>
        /// Returns its argument unchanged; no check is made on context.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        /// <summary>
        /// The ContextRequest here is built directly with only a CustomQuery, not through
        /// GetContextRequest, so this code sets no company or user on it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secCompAppBizObjectModel> GetAll()
        {
            // Loads every record with an empty filter, sorted ascending by TotalDeleted; the
            // result size is bounded only by the data.
            var allData = secCompAppBizObjectsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "TotalDeleted", SortDirection = (SortDirection?)SortDirection.ASC } });
            var apiData = new List<secCompAppBizObjectModel>();
            // instance is reassigned on every pass, so each record gets its own model object; an
            // empty result gives an empty list, not null.
            secCompAppBizObjectModel instance = null;

            foreach (var item in allData)
            {
                instance = new secCompAppBizObjectModel();
                instance.Bind(item);
                apiData.Add(instance);
            }

            return apiData;
        }

        /// <summary>
        /// Read only in GetSummaryOperation; GetByKey declares a local of the same name that hides
        /// this field inside that method.
        /// </summary>
        private ControllerEventArgs<secCompAppBizObjectModel> e = null;
        /// <summary>
        /// Cache for GetProperties. Nothing in this class resets it, so it holds the first list
        /// built for as long as the controller instance lives.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// Convenience overload with decripted false and no id, so a route key present in the
        /// request goes through GetPropertyKey.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds one PropertyDefinition per entity field in a fixed order, each in its own block
        /// that runs when all fields are wanted or when its name is listed in specificProperties.
        /// Names are matched exactly with Contains, so "totalbytes" would not select TotalBytes.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // allProperties stays true only when specificProperties is null or empty; any non-empty array
            // limits the list to the names it contains.
            bool allProperties = true;
            if (specificProperties != null)
            {
                if (specificProperties.Length > 0)
                {
                    allProperties = false;
                }
            }

            // Each block below assigns a new list before adding to it, so no two definitions share
            // a CustomProperties list.
            List<CustomProperty> myCustoms = new List<CustomProperty>();
            // The list is built once per controller instance and cached in _properties, so later
            // calls return it unchanged whatever uiModel, decripted, id or specificProperties they
            // pass.
            if (_properties == null)
            {
                var properties = new List<PropertyDefinition>();
                // key is read from route data or the query string under "id"; when it is absent it
                // stays null and neither conversion below runs.
                var key = GetRouteDataOrQueryParam("id");

                if (key != null)
                {
                    if (!decripted)
                    {
                        // Dashes in the route key are turned back into slashes before
                        // GetPropertyKey resolves it, the same swap GetByKey makes.
                        key = Utils.GetPropertyKey(key.Replace("-", "/"), "GuidCompAppBizObject");
                    }
                    else
                    {
                        // With decripted true the route value is replaced only when id has a
                        // value; otherwise the raw route value is kept.
                        if (id.HasValue)
                            key = id.Value.ToString();
                    }
                }

                bool includeProperty = true;
                // enableEncryption ends true only when ContextType is Edit, Show or Delete. For
                // Edit, ContextType != Edit is false, so the conjunction is false and its negation
                // true. For ForFilter both inequalities hold, so the conjunction is true and its
                // negation false, and ForFilter is not Delete.
                bool enableEncryption = false;

                // Written as a double negation: encryption is enabled for every context type
                // except Edit and Show, and Delete is listed again explicitly.
                if (!(uiModel.ContextType != UIModelContextTypes.Edit && uiModel.ContextType != UIModelContextTypes.Show) || uiModel.ContextType == UIModelContextTypes.Delete)
                    enableEncryption = true;

                // For example, specificProperties {"TotalBytes", "secBusinessObject"} yields just
                // two definitions, Orders 103 and 112, in that order. A name that matches no block
                // adds nothing and raises no error.
                includeProperty = allProperties;
                // When allProperties is false, specificProperties is non-null here, so Contains does not
                // throw; each block below relies on the same check.
                if (includeProperty || specificProperties.Contains("GuidCompAppBizObject"))
                {
                    myCustoms = new List<CustomProperty>();
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 100,
                        CustomProperties = myCustoms,
                        PropertyName = "GuidCompAppBizObject",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.PrimaryKey,
                        IsDefaultProperty = false,
                        SortBy = "GuidCompAppBizObject",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidCompanyModule"))
                {
                    myCustoms = new List<CustomProperty>();
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 101,
                        IsForeignKey = true,
                        CustomProperties = myCustoms,
                        PropertyName = "GuidCompanyModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidCompanyModule",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("GuidBusinessObject"))
                {
                    myCustoms = new List<CustomProperty>();
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 102,
                        IsForeignKey = true,
                        CustomProperties = myCustoms,
                        PropertyName = "GuidBusinessObject",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidBusinessObject",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("TotalBytes"))
                {
                    myCustoms = new List<CustomProperty>();
                    // Sum is marked both on the definition and as a UIListFooter custom property;
                    // the same pair is used for TotalBytesDeleted.
                    myCustoms.Add(new CustomProperty { Name = "UIListFooter", Value = "Sum" });
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 103,
                        CustomProperties = myCustoms,
                        PropertyName = "TotalBytes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TotalBytes",
                        Sum = true,
                        TypeName = "Double",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("TotalDeleted"))
                {
                    // TotalDeleted is the only definition with IsDefaultProperty true, and it is
                    // also the field GetAll sorts by.
                    myCustoms = new List<CustomProperty>();
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 104,
                        CustomProperties = myCustoms,
                        PropertyName = "TotalDeleted",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "TotalDeleted",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("TotalItems"))
                {
                    myCustoms = new List<CustomProperty>();
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 105,
                        CustomProperties = myCustoms,
                        PropertyName = "TotalItems",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TotalItems",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("TotalsUpdated"))
                {
                    myCustoms = new List<CustomProperty>();
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 106,
                        CustomProperties = myCustoms,
                        PropertyName = "TotalsUpdated",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TotalsUpdated",
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("UpdatedDateTotals"))
                {
                    myCustoms = new List<CustomProperty>();
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 107,
                        CustomProperties = myCustoms,
                        PropertyName = "UpdatedDateTotals",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedDateTotals",
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    // Bytes, CreatedDate and UpdatedDate carry a SystemProperty other than
                    // PrimaryKey, so the Show context hides them through SetHide while the Edit
                    // context unhides them.
                    myCustoms = new List<CustomProperty>();
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 108,
                        CustomProperties = myCustoms,
                        PropertyName = "Bytes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.DomainTypesByteSize,
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    myCustoms = new List<CustomProperty>();
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 109,
                        CustomProperties = myCustoms,
                        PropertyName = "CreatedDate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedDate",
                        SystemProperty = SystemProperties.CreateDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    // UpdatedDate is the only definition with IsUpdatedDate set, and
                    // GetContextModel sorts by it descending. Its Order of 128 is out of sequence:
                    // TotalBytesDeleted, added after it, has 111, and no definition has 110.
                    myCustoms = new List<CustomProperty>();
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 128,
                        CustomProperties = myCustoms,
                        PropertyName = "UpdatedDate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedDate",
                        IsUpdatedDate = true,
                        SystemProperty = SystemProperties.ModifyDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("TotalBytesDeleted"))
                {
                    // Added after UpdatedDate in build order, but it carries the lower Order value
                    // 111.
                    myCustoms = new List<CustomProperty>();
                    myCustoms.Add(new CustomProperty { Name = "UIListFooter", Value = "Sum" });
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 111,
                        CustomProperties = myCustoms,
                        PropertyName = "TotalBytesDeleted",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TotalBytesDeleted",
                        Sum = true,
                        TypeName = "Double",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secBusinessObject"))
                {
                    myCustoms = new List<CustomProperty>();
                    // The navigation is displayed by Name and filtered by the GuidBusinessObject
                    // key path; the list of choices comes from the target's GetAll.
                    myCustoms.Add(new CustomProperty { Name = "Fk", Value = "secCompAppBizObjects" });
                    // The Fk value names this entity set, secCompAppBizObjects, while
                    // BusinessObjectSetName names the target set. secCompanyModule below follows
                    // the same pattern with CustomDomain as its display and sort text.
                    myCustoms.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject" });
                    myCustoms.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secBusinessObjects" });
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 112,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secBusinessObject",
                        BusinessObjectSet = "secBusinessObjects",
                        PropertyNavigationKey = "GuidBusinessObject",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.SingleSelection,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidBusinessObject",
                        CustomProperties = myCustoms,
                        PropertyName = "secBusinessObject",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secBusinessObject.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/" + "secBusinessObjects"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("secCompanyModule"))
                {
                    myCustoms = new List<CustomProperty>();
                    myCustoms.Add(new CustomProperty { Name = "Fk", Value = "secCompAppBizObjects" });
                    myCustoms.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secCompanyModule.GuidCompanyModule" });
                    myCustoms.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secCompanyModules" });
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 113,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompanyModule",
                        BusinessObjectSet = "secCompanyModules",
                        PropertyNavigationKey = "GuidCompanyModule",
                        PropertyNavigationText = "CustomDomain",
                        NavigationPropertyType = NavigationPropertyTypes.SingleSelection,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "CustomDomain",
                        GetMethodDisplayValue = "GuidCompanyModule",
                        CustomProperties = myCustoms,
                        PropertyName = "secCompanyModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompanyModule.CustomDomain",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompanyModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/" + "secCompanyModules"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("PluralName"))
                {
                    myCustoms = new List<CustomProperty>();
                    // ComputedLinq marks this value as calculated rather than stored; Edit hides
                    // it again after unhiding editable fields.
                    myCustoms.Add(new CustomProperty { Name = "ComputedLinq", Value = "true" });
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 114,
                        CustomProperties = myCustoms,
                        PropertyName = "PluralName",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "PluralName",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("ModuleComputed"))
                {
                    myCustoms = new List<CustomProperty>();
                    myCustoms.Add(new CustomProperty { Name = "ComputedLinq", Value = "true" });
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 115,
                        CustomProperties = myCustoms,
                        PropertyName = "ModuleComputed",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ModuleComputed",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("SizeText"))
                {
                    myCustoms = new List<CustomProperty>();
                    // SizeText and SizeDeletedText set no SortBy, unlike the other fields.
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 116,
                        CustomProperties = myCustoms,
                        PropertyName = "SizeText",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("SizeDeletedText"))
                {
                    myCustoms = new List<CustomProperty>();
                    properties.Add(
                    new PropertyDefinition
                    {
                        Order = 117,
                        CustomProperties = myCustoms,
                        PropertyName = "SizeDeletedText",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    }
                );
                }

                // Only the list from the first call is stored. For example, a first call with
                // specificProperties {"TotalItems"} caches a one-item list, and a later
                // GetContextModel call on the same instance receives that same one-item list.
                _properties = properties;
                return _properties;
            }
            else
            {
                // The cached list is returned as the same object, so IsHidden changes made by
                // GetContextModel or Showing on one UI model carry into the next UI model this
                // instance builds. For instance, fields unhidden for Show stay unhidden when a
                // ForFilter model is built later.
                return _properties;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secCompAppBizObjectModel> uiModel)
        {
            // eventArgs holds the same uiModel reference, so OnVirtualLayoutSettings can change it
            // in place or replace eventArgs.UIModel; either way the caller sees the result through
            // the ref parameter.
            var eventArgs = new MyEventArgs<UIModel<secCompAppBizObjectModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, eventArgs);
            // With AllFields set on the API wrapper every property is unhidden, overriding the
            // per-context settings from GetContextModel.
            if(ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // The definitions are the cached _properties objects, so this unhiding also stays
                // in effect for later UI models from the same instance.
                eventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            // eventArgs was created above, so this check is always true and uiModel always takes
            // the value left after OnVirtualLayoutSettings.
            if (eventArgs != null)
            {
                uiModel = eventArgs.UIModel;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secCompAppBizObjectModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // When Request is null, only the decoded filter is used. For example, a filter of
            // "a%3Db" with q "c" becomes "a=bc".
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
                
            // A fresh context here carries only CurrentContext, unlike GetByJson, which calls
            // GetContextRequest.
            if(contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            // Paging, ordering, GetUseMode and extraParams all go to the business rule; this
            // method does no paging or sorting of its own.
            var data = secCompAppBizObjectsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            secCompAppBizObjectModel model = null;
            var apiData = new List<secCompAppBizObjectModel>();

            foreach (var item in data)
            {
                model = new secCompAppBizObjectModel();
                model.Bind(item);
                apiData.Add(model);
            }

            // The returned UI model is always built for the ForFilter context, whatever screen
            // requested the data.
            var uiModel = GetContextModel(UIModelContextTypes.ForFilter, null);

            uiModel.Items = apiData;
            // Showing runs after Items is set, so OnVirtualLayoutSettings sees the bound data.
            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Only Items is returned and the UI settings are dropped, but the full ForFilter build and
        /// Showing still run on every call.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secCompAppBizObjectModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            return uiModel.Items;
        }

        /// <summary>
        /// The overload without includes passes null for includes to the main GetByKey.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secCompAppBizObjectModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Passes a null context, so the main overload fetches one with GetContextRequest at lookup
        /// time.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secCompAppBizObjectModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// A null id throws at Replace. With dec false, an id of "ab-cd" reaches GetPropertyKey as
        /// "ab/cd", and the result of GetPropertyKey must be Guid text, or new Guid throws
        /// FormatException.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secCompAppBizObjectModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secCompAppBizObjectModel model = null;

            ControllerEventArgs<secCompAppBizObjectModel> e = null;
            // Keys arrive with "/" encoded as "-" so they can travel in a URL path; the swap
            // restores the form GetPropertyKey expects.
            var srtKey = id.Replace("-", "/");
            var cancel = false;
            secCompAppBizObjectModel item = null;
            // This local e is always null at this point, so cancel stays false and item stays
            // null, and the lookup branch below always runs.
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }

            if (!cancel && item == null)
            {
                Guid validatedKey = Guid.Empty;

                if (dec)
                {
                    // With dec true the id must already be a plain Guid string; new Guid throws
                    // FormatException on anything else.
                    validatedKey = new Guid(id);
                }
                else
                {
                    // GetPropertyKey gets null as its second argument here, whereas GetProperties
                    // passes "GuidCompAppBizObject".
                    validatedKey = new Guid(Utils.GetPropertyKey(srtKey, null));
                }
                model = new secCompAppBizObjectModel();
                // Only a null context triggers GetContextRequest here; a context missing Company
                // or User is used as given, unlike in GetByJson.
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                // includes passes through unchanged; it is null when the call comes from the first
                // overload.
                var data = secCompAppBizObjectsBR.Instance.GetByKey(validatedKey, GetUseMode(), contextRequest, includes);

                // A missing record returns null rather than a model, so callers such as
                // ApiGetByKeyJson pass null on as the response object.
                if (data != null)
                    model.Bind(data);
                else
                    return null;
            }
            else
            {
                model = item;
            }
            // Everything loaded by key is an existing record, so IsNew is cleared for both
            // branches.
            model.IsNew = false;

            return model;
        }

        /// <summary>
        /// Delegates with decript false and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secCompAppBizObjectModel> GetContextModel(UIModelContextTypes formMode, secCompAppBizObjectModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Builds a fresh UIModel on each call, but its Properties is the cached list from
        /// GetProperties, so decript and id only have an effect if this is the instance's first
        /// GetProperties call.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secCompAppBizObjectModel> GetContextModel(UIModelContextTypes formMode, secCompAppBizObjectModel model, bool decript, Guid? id)
        {
            var uiModel = new UIModel<secCompAppBizObjectModel>(true, "secCompAppBizObjects");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;

            uiModel.OverrideApp = GetOverrideApp(null);

            uiModel.ContextType = formMode;
            uiModel.Id = "secCompAppBizObject";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secCompAppBizObject";
            uiModel.EntitySetName = "secCompAppBizObjects";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secCompAppBizObjects";
            // Matches the UIListFooter "Sum" custom properties set on TotalBytes and
            // TotalBytesDeleted.
            uiModel.UIListFooter = "Sum";
            uiModel.PropertyKeyName = "GuidCompAppBizObject";
            uiModel.Properties = GetProperties(uiModel, decript, id);

            // The default list order is newest update first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Desc;

            switch (formMode)
            {
                
                // For example, CreatedDate, UpdatedDate and Bytes are hidden through SetHide,
                // GuidCompAppBizObject is left visible, and the foreign keys GuidCompanyModule and
                // GuidBusinessObject keep whatever IsHidden they already had, since neither step
                // touches them.
                case UIModelContextTypes.Show:
                    // Show unhides everything except foreign keys and "Id", then hides system
                    // properties other than the primary key, so the order of these two steps
                    // matters.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.PrimaryKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                // For example, CreatedDate, UpdatedDate and Bytes become visible, while the
                // primary key and the two foreign keys keep whatever IsHidden they already had.
                case UIModelContextTypes.Edit:
                    // Edit unhides fields that are not primary keys or foreign keys; Find returns
                    // null if a field is missing from the list, so these lookups depend on the
                    // full property list being present.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.PrimaryKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Find(p => p.PropertyName == "PluralName").IsHidden = true;
                    uiModel.Properties.Find(p => p.PropertyName == "ModuleComputed").IsHidden = true;
                    if (model != null)
                    {
                    }
                    break;
                // New, Delete and Unknown change no visibility, so they show the definitions as
                // GetProperties or earlier calls on the shared list left them.
                case UIModelContextTypes.New:
         
                    break;
                case UIModelContextTypes.Delete:
          
                    break;
                case UIModelContextTypes.ForFilter:
                    // ForFilter unhides only TotalDeleted, UpdatedDate and the primary key, each
                    // guarded against being absent when specific properties were requested.
                    if (uiModel.Properties.Find(p => p.PropertyName == "TotalDeleted") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "TotalDeleted").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidCompAppBizObject") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidCompAppBizObject").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.Unknown:
              
                    break;
            }
            // Defaults are applied after the per-context visibility changes.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
    }
}
