/*
 * Serves secEventLog records over HTTP through the generic ControllerBase pipeline: create, bulk
 * create, update, delete, count, lookup by key and filtered paged queries. Each path converts
 * between secEventLogModel and the secEventLog business object and hands persistence to the
 * secEventLogsBR.Instance singleton. REST calls are answered through ResolveApiResponse, while
 * other calls get plain Content or Json results, and write failures become a generic error
 * message. Query results flow from GetBy through GetByForShow into a UIModel built by
 * GetContextModel. That model takes its field metadata from GetProperties, which builds the list
 * once per controller instance and caches it in _properties. Showing then runs the layout hook on
 * the finished model.
 */
using Newtonsoft.Json;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secEventLogs;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Mvc;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// ASP.NET Core replaces the [area] and [controller] tokens, so the route prefix is
    /// "SOLLAVOCoreSecurity/secEventLogs" (the controller name without its "Controller" suffix).
    /// ApiController turns on attribute routing and automatic model-state responses.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secEventLogsController : ControllerBase<secEventLogModel>
    {
        #region Event handlers
        /// <summary>
        /// Instance-level event args that start out null. Each handler below has its own parameter
        /// named e, and GetByKey declares a local e, so those references resolve to the parameter
        /// or local and not to this field.
        /// </summary>
        ControllerEventArgs<secEventLogModel> e = null;

        /// <summary>
        /// Empty override: the base filter-showing hook adds nothing for event logs. IgnoreApi
        /// keeps this and the other protected members out of the generated API description.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secEventLogModel>> e)
        {
        }
               
        /// <summary>
        /// Empty override, so the base export-actions hook changes nothing for this entity.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secEventLogModel>> e)
        {
        }


        /// <summary>
        /// Empty override, so downloads proceed with whatever the base class has already set on the
        /// context action model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secEventLogModel>> e)
        {
        }              

        /// <summary>
        /// Empty override of the showing hook. Note that Showing below calls
        /// OnVirtualLayoutSettings, not this method.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secEventLogModel>> e)
        {
        }


        /// <summary>
        /// Empty override of the UI settings hook; any UI tuning for event logs must be added here
        /// or in GetContextModel.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secEventLogModel>> e)
        {
        }

        /// <summary>
        /// Adds no rule of its own and returns the verdict already held in the authorization
        /// arguments. A null (bool?) result is passed through unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }        

        /// <summary>
        /// Creates a single event log and shapes the response according to the requested return
        /// type.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secEventLogModel> data, ContextRequest contextRequest)
        {
            // The model is converted to a business object first, and the BR layer performs the
            // insert. The returned item, not the input, is what gets echoed back, so any values
            // the BR layer sets (such as keys) appear in the response.
            secEventLog item = secEventLogsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // A null ReturnType means the caller wants only the success status, so no payload is
            // attached.
            if (data.ReturnType != null)
            {
                // Wraps the created business object in a fresh model so the response carries the
                // model shape and its Id.
                var result = new secEventLogModel(item);
                // The comparison is exact and case-sensitive. "key" returns only the Id, while any
                // other non-null value, for example "Key" or "item", returns the whole model.
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, result.Id );
                else
                    return ResolveApiResponse("success", null, null, result);
            }
            else
                return ResolveApiResponse("success", null, null);
        }

        /// <summary>
        /// Creates many event logs in a single BR call. There is no try block here, so exceptions
        /// from conversion or from CreateBulk reach the caller instead of becoming an error
        /// response.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secEventLogModel> data, ContextRequest contextRequest)
        {
            // Holds the converted business objects in the same order as data.Items.
            List<SOLLAVO.Core.Security.BusinessObjects.secEventLog> items = new List<SOLLAVO.Core.Security.BusinessObjects.secEventLog>();

            // Each incoming model is converted independently. An empty Items list yields an empty
            // list, which is still handed to CreateBulk.
            foreach (var item in data.Items)
            {
                items.Add(item.GetBusinessObject());
            }
            // The BR layer gets the whole batch at once, and no per-item result is returned. The
            // response is always a bare success, whatever ReturnType says.
            secEventLogsBR.Instance.CreateBulk(items, contextRequest);
            return ResolveApiResponse("success", null, null);
        }

        /// <summary>
        /// Routes the base JSON query entry point to the local GetByJson so that the context repair
        /// and REST error handling below apply.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Runs a filtered, paged, ordered query through the base GetByJsonBase once a usable
        /// context is in place.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // If the context, or its Company or User, is missing, the whole context is replaced by
            // GetContextRequest(). Any other settings on the passed-in context are then lost,
            // including its CustomQuery.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            // Calls that are not REST run without a try block, so their exceptions surface to the
            // caller unchanged.
            if (!IsRESTRequest)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            // REST calls get the same query, but wrapped so that a failure becomes a JSON error
            // object instead of an exception.
            try
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            catch (Exception)
            {
                // The exception's details are dropped. Clients see only the fixed Status,
                // ErrorCode and ErrorDescription fields, so diagnosis must rely on logging
                // elsewhere.
                return Json(new { Status = "error", ErrorCode = "exception", ErrorDescription = "An error occurred while processing the request." });
            }
        }


        /// <summary>
        /// Returns how many event logs match the filter. The filter string goes to the BR layer
        /// exactly as received, and the count is wrapped in a success response.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // No context repair happens here, unlike GetByJson, so the BR layer receives
            // contextRequest exactly as passed in.
            int result = secEventLogsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, result);
        }

        /// <summary>
        /// Looks up one event log by a plain Guid string. Passing dec = true means the id is parsed
        /// directly and not decoded first.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // A malformed id makes the Guid constructor throw, and nothing here catches it. A
            // valid id with no matching record gives null.
            var result = GetByKey(id, contextRequest, true);
            // The status is always "success", even when result is null, so clients must check for
            // a null payload to detect "not found".
            return ResolveApiResponse("success", null, null, result);
        }
        /// <summary>
        /// Deletes the given event logs in a single BR call and reports the outcome in the style
        /// expected by the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secEventLogModel> models, ContextRequest contextRequest)
        {

            // Conversion runs before the try block, so a failure in GetBusinessObject propagates
            // as an exception instead of becoming an error response.
            List<BusinessObjects.secEventLog> boList = new List<BusinessObjects.secEventLog>();

            foreach (var model in models)
            {
                boList.Add(model.GetBusinessObject());
            }

            try
            {
                // The whole list goes to the BR layer at once. An empty list still makes the call.
                secEventLogsBR.Instance.Delete(boList, contextRequest);
                // REST callers get a structured success response with no payload, while other
                // callers get the literal text "ok".
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                // The exception is not passed on. REST callers get status "error" with code
                // "exception", and other callers get the message as a JSON string.
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");
            }

        }

        /// <summary>
        /// Updates each given event log, choosing a partial or a full update for the whole batch
        /// from the request's query settings.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secEventLogModel> models, ContextRequest contextRequest)
        {
            // As in delete, conversion happens outside the try block, so its failures are not
            // turned into error responses.
            List<BusinessObjects.secEventLog> boList = new List<BusinessObjects.secEventLog>();

            foreach (var model in models)
            {
                boList.Add(model.GetBusinessObject());
            }
            // Everything from here on is caught, including a null contextRequest or CustomQuery,
            // which then shows up as the generic error response.
            try
            {
                // If the request names specific properties, every item gets UpdateAgile, which
                // receives the same context and so can see those names. Otherwise every item gets
                // a full Update. The choice is made once for the whole batch.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // One BR call per item, in list order. If the third of five fails, the first
                    // two calls have already been made before the catch runs.
                    foreach (var bo in boList)
                    {
                        secEventLogsBR.Instance.UpdateAgile(bo, contextRequest);
                    }
                }
                else
                {
                    // Full updates also go one item at a time, with the same partial-progress
                    // behaviour on failure.
                    foreach (var bo in boList)
                    {
                        secEventLogsBR.Instance.Update(bo, contextRequest);
                    }
                }
                // The success response mirrors delete: a structured result for REST and "ok" text
                // otherwise.
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                // Same error mapping as delete, with no exception details exposed.
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");
            }
        }

        private void Validations(secEventLogModel model)
        { }

        #endregion

        #region Additional actions

        /// <summary>
        /// Returns its argument unchanged, with no checks applied.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        /// <summary>
        /// Loads every event log the BR layer returns for an empty filter, sorted by Message
        /// ascending, with no paging.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secEventLogModel> GetAll()
        {
            // The ContextRequest is new and carries only the sort settings. No company, user or
            // current context is set on it, unlike the paths that call GetContextRequest().
            List<BusinessObjects.secEventLog> data = secEventLogsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery { OrderBy = "Message", SortDirection = SortDirection.Ascending } });
            // Result list, filled in the same order the BR layer returned the records.
            List<secEventLogModel> list = new List<secEventLogModel>();
            secEventLogModel item = null;

            // A fresh model is created for each record and filled through Bind, so the returned
            // models do not share state.
            foreach (SOLLAVO.Core.Security.BusinessObjects.secEventLog bo in data)
            {
                item = new secEventLogModel();
                item.Bind(bo);
                list.Add(item);
            }
            return list;
        }

        #endregion


        #region Properties
        /// <summary>
        /// Cache of the property definitions. It is filled on the first GetProperties call for this
        /// controller instance and returned as the same list object from then on.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// Convenience overload: the key is treated as not yet decoded and no explicit id is
        /// passed.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the metadata that the UI model uses for each event log field: type, length
        /// limits, sort column, system role, foreign key and navigation details. The list is built
        /// once per instance and then cached.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // All fields are included unless the caller names specific ones.
            bool allFields = true;

            // A null or empty specificProperties array counts as "all fields". This also
            // guarantees that every later Contains call only runs on a non-null, non-empty array.
            if (specificProperties != null && specificProperties.Length != 0)
                allFields = false;

            // Each property block below replaces this list with a new one, so no two definitions
            // share a CustomProperties list.
            List<CustomProperty> lstCustomProperties = new List<CustomProperty>();


            // Only the first call builds the list. Later calls return the cached list whatever
            // uiModel, specificProperties, decripted or id they pass. If the first call asked only
            // for "Message", every later caller on this instance also gets only Message.
            if (_properties == null)
            {
                // Built up in the order of the blocks below. That order is not the same as the
                // Order values.
                List<PropertyDefinition> properties = new List<PropertyDefinition>();
                // Reads the record key from route data or the query string. When neither holds
                // "id", keyvalue stays null and both branches below are skipped.
                string keyvalue = GetRouteDataOrQueryParam("id");
                if (keyvalue != null)
                {
                    // An encoded key has its dashes turned back into slashes and is resolved
                    // through Utils.GetPropertyKey for the GuidMyEventLog property. This matches
                    // how GetByKey treats ids when dec is false.
                    if (!decripted)
                        keyvalue = Utils.GetPropertyKey(keyvalue.Replace("-", "/"), "GuidMyEventLog");
                    else
                    {
                        // For an already decoded key, the explicit id wins when one is given.
                        // Otherwise the raw route or query value is kept.
                        if (id != null)
                            keyvalue = id.Value.ToString();
                    }
                }

                // Each block resets showProperty to allFields, so a name match in one block never
                // carries into the next.
                bool showProperty = false;

                showProperty = allFields;
                // When allFields is true, the || short-circuits and Contains is never evaluated.
                // When it is false, names must match exactly and case-sensitively. For example,
                // {"Message","Title"} yields two definitions with Order 101 and 103, and "message"
                // yields none.
                if (showProperty || specificProperties.Contains("CreatedDate"))
                {
                    lstCustomProperties = new List<CustomProperty>();

                    // CreatedDate is the only scalar property that carries a UIFormat custom
                    // property. Its value is passed through as is for the UI layer to interpret.
                    lstCustomProperties.Add(new CustomProperty() { Name = "UIFormat", Value = "s" });


                    // Order numbers run from 100 to 121 for scalar fields, then 123 to 126 for
                    // navigation and user fields, and 149 for UpdatedDate. Because UpdatedDate is
                    // added before the navigation fields, list position and Order disagree.
                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 100,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "CreatedDate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedDate",
                        SystemProperty = SystemProperties.CreatedDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // Message is the only property marked IsDefaultProperty. It is required, is the
                // sort column used by GetAll, and is one of the three fields that Search mode
                // makes visible.
                if (showProperty || specificProperties.Contains("Message"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 101,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "Message",
                        MaxLength = 0,
                        IsRequired = true,

                        IsDefaultProperty = true,
                        SortBy = "Message",

                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // Category is a nullable Int32 with no length limit, since MaxLength 0 is used for
                // every non-string and unbounded field here.
                if (showProperty || specificProperties.Contains("Category"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 102,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "Category",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Category",

                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // Title, ProcessId and Win32ThreadId are nullable strings, each capped at 300
                // characters.
                if (showProperty || specificProperties.Contains("Title"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 103,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "Title",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Title",

                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                if (showProperty || specificProperties.Contains("ProcessId"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 104,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "ProcessId",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ProcessId",

                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // Although the name suggests a number, Win32ThreadId is declared as a String here,
                // so filters and sorting treat it as text.
                if (showProperty || specificProperties.Contains("Win32ThreadId"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 105,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "Win32ThreadId",
                        MaxLength = 300,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Win32ThreadId",

                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // IsException is a nullable Boolean flag with no system role.
                if (showProperty || specificProperties.Contains("IsException"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 106,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "IsException",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "IsException",

                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // The record key. It is required, hidden by default, and tagged
                // SystemProperties.Id, which exempts it from the hiding done in Insert mode.
                // GetContextModel sets PropertyKeyName to this same name.
                if (showProperty || specificProperties.Contains("GuidMyEventLog"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 107,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "GuidMyEventLog",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Id,

                        IsDefaultProperty = false,
                        SortBy = "GuidMyEventLog",

                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // CreatedBy is tagged as a system property, so Insert mode hides it. The UserDef
                // field at the end refers back to it by name.
                if (showProperty || specificProperties.Contains("CreatedBy"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 108,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "CreatedBy",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedBy",
                        SystemProperty = SystemProperties.CreatedBy,

                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // GuidModule, GuidCompanyLog and GuidIssue are the only fields marked
                // IsForeignKey. Insert and Update modes leave their visibility unchanged, and the
                // matching navigation properties below are shown for editing instead.
                if (showProperty || specificProperties.Contains("GuidModule"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 109,
                        IsForeignKey = true,
                        CustomProperties = lstCustomProperties,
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

                showProperty = allFields;
                // The company foreign key is named GuidCompanyLog on this entity, while the
                // secCompany navigation below uses GuidCompany as its key on the related set.
                if (showProperty || specificProperties.Contains("GuidCompanyLog"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 110,
                        IsForeignKey = true,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "GuidCompanyLog",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidCompanyLog",

                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // Url and QueryString are the longest text fields, each capped at 500 characters.
                if (showProperty || specificProperties.Contains("Url"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 111,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "Url",
                        MaxLength = 500,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Url",

                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // IsAjaxRequest is a nullable Boolean flag.
                if (showProperty || specificProperties.Contains("IsAjaxRequest"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 112,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "IsAjaxRequest",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "IsAjaxRequest",

                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // GuidBusinessObject is a Guid with no IsForeignKey flag and no navigation
                // property, so the UI treats it as a plain value.
                if (showProperty || specificProperties.Contains("GuidBusinessObject"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 113,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "GuidBusinessObject",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidBusinessObject",

                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // ActionTypeKey allows at most 10 characters.
                if (showProperty || specificProperties.Contains("ActionTypeKey"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 114,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "ActionTypeKey",
                        MaxLength = 10,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ActionTypeKey",

                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // IPClient is capped at 20 characters, as is BrowserLanguages below.
                if (showProperty || specificProperties.Contains("IPClient"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 115,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "IPClient",
                        MaxLength = 20,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "IPClient",

                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // BrowserType and UrlReferrer are capped at 100 characters each.
                if (showProperty || specificProperties.Contains("BrowserType"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 116,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "BrowserType",
                        MaxLength = 100,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "BrowserType",

                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                if (showProperty || specificProperties.Contains("BrowserLanguages"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 117,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "BrowserLanguages",
                        MaxLength = 20,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "BrowserLanguages",

                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // The issue foreign key. It is paired with the secIssue navigation property below.
                if (showProperty || specificProperties.Contains("GuidIssue"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 118,
                        IsForeignKey = true,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "GuidIssue",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidIssue",

                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                if (showProperty || specificProperties.Contains("QueryString"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 119,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "QueryString",
                        MaxLength = 500,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "QueryString",

                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                if (showProperty || specificProperties.Contains("UrlReferrer"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 120,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "UrlReferrer",
                        MaxLength = 100,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UrlReferrer",

                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // Bytes is tagged SystemProperties.Bytes, so Insert mode hides it along with the
                // other system properties.
                if (showProperty || specificProperties.Contains("Bytes"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 121,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "Bytes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.Bytes,

                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // Marked as the updated-date field. It is also the default sort column
                // (descending) set in GetContextModel and one of the fields Search mode shows.
                if (showProperty || specificProperties.Contains("UpdatedDate"))
                {
                    lstCustomProperties = new List<CustomProperty>();



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 149,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "UpdatedDate",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedDate",
                        IsUpdatedDate = true,
                        SystemProperty = SystemProperties.UpdatedDate,

                        TypeName = "DateTime",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                showProperty = allFields;
                // Navigation to the related company. The UI fills a drop-down by calling GetAll on
                // secCompanies, shows Name and stores GuidCompany. Sorting goes through
                // secCompany.Name.
                if (showProperty || specificProperties.Contains("secCompany"))
                {
                    lstCustomProperties = new List<CustomProperty>();

                    // Fk names the owning set, FiltrablePropertyPathName gives the path used to
                    // filter by the related key, and BusinessObjectSetName names the target set.
                    // The same three entries appear on each navigation property.
                    lstCustomProperties.Add(new CustomProperty() { Name = "Fk", Value = "secEventLogs" });
                    lstCustomProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" });
                    lstCustomProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompanies" });
                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 123,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompany",
                        BusinessObjectSet = "secCompanies",
                        PropertyNavigationKey = "GuidCompany",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.DropDownList,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidCompany",

                        CustomProperties = lstCustomProperties,
                        PropertyName = "secCompany",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompany.Name",

                        TypeName = "SOLLAVOCoreSecurityModel.secCompany",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/secCompanies"
                    });
                }

                showProperty = allFields;
                // Navigation to the related issue, set up like secCompany but displaying and
                // sorting by Title.
                if (showProperty || specificProperties.Contains("secIssue"))
                {
                    lstCustomProperties = new List<CustomProperty>();

                    lstCustomProperties.Add(new CustomProperty() { Name = "Fk", Value = "secEventLogs" });
                    lstCustomProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secIssue.GuidIssue" });
                    lstCustomProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secIssues" });
                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 124,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secIssue",
                        BusinessObjectSet = "secIssues",
                        PropertyNavigationKey = "GuidIssue",
                        PropertyNavigationText = "Title",
                        NavigationPropertyType = NavigationPropertyTypes.DropDownList,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Title",
                        GetMethodDisplayValue = "GuidIssue",

                        CustomProperties = lstCustomProperties,
                        PropertyName = "secIssue",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secIssue.Title",

                        TypeName = "SOLLAVOCoreSecurityModel.secIssue",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/secIssues"
                    });
                }

                showProperty = allFields;
                // Navigation to the related module, displayed and sorted by Name through GetAll on
                // secModules.
                if (showProperty || specificProperties.Contains("secModule"))
                {
                    lstCustomProperties = new List<CustomProperty>();

                    lstCustomProperties.Add(new CustomProperty() { Name = "Fk", Value = "secEventLogs" });
                    lstCustomProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                    lstCustomProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModules" });
                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 125,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModule",
                        BusinessObjectSet = "secModules",
                        PropertyNavigationKey = "GuidModule",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.DropDownList,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidModule",

                        CustomProperties = lstCustomProperties,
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

                showProperty = allFields;
                // UserDef has no SortBy. Its one custom property names CreatedBy as the source
                // field for the user shown.
                if (showProperty || specificProperties.Contains("UserDef"))
                {
                    lstCustomProperties = new List<CustomProperty>();

                    lstCustomProperties.Add(new CustomProperty() { Name = "UserDefinition", Value = "CreatedBy" });



                    properties.Add(new PropertyDefinition()
                    {
                        
                        Order = 126,
                        CustomProperties = lstCustomProperties,
                        PropertyName = "UserDef",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,

                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,

                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }


                // Caches the list, so every later call on this instance returns this same object.
                // Visibility changes made by GetContextModel or Showing therefore carry over to
                // later UI models on this instance.
                _properties = properties;
                return _properties;
            }
            else
                return _properties;
        }

        #endregion

        #region Of Model
        /// <summary>
        /// this method call the event on virtual handle and set uiModel (in OUT parameter) if some modification was be done
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secEventLogModel> uiModel)
        {
            // The hook receives the same UIModel instance that was passed in, so any changes it
            // makes in place are already visible to the caller.
            var e = new MyEventArgs<UIModel<secEventLogModel>>() { UIModel = uiModel };
            // Calls the base layout hook. This class does not override it.
            OnVirtualLayoutSettings(this, e);
            // This uses the controller's ContextRequest property, not a parameter. When the API
            // wrapper asks for all fields, every definition is unhidden. Since the definitions are
            // the cached list, they stay unhidden for later calls on this instance.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            // e was just constructed and is never null, so this always copies e.UIModel back. A
            // hook that assigns a different UIModel therefore replaces the caller's model.
            if (e != null)
                uiModel = e.UIModel;
        }


        /// <summary>
        /// Runs the query and wraps the bound models in a Search-mode UI model ready for display.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secEventLogModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The filter arrives URL-encoded. For example, "Title%20eq%20x" becomes "Title eq x",
            // and a "+" also decodes to a space.
            filter = HttpUtility.UrlDecode(filter);
            // A non-empty "q" query value is appended with no separator. Filter "A" and q "B"
            // produce "AB", so q must carry its own joining syntax.
            if (this.Request != null)
                if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString()))
                    filter += this.Request.Query["q"].ToString();

            // Only a null context is replaced here, with a new context holding the current
            // context. A context without Company or User is kept as is, unlike in GetByJson.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }

            // Paging, ordering, the use mode and extra parameters are all passed to the BR layer,
            // which does the filtering.
            List<BusinessObjects.secEventLog> list = secEventLogsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secEventLogModel item = null;
            List<secEventLogModel> models = new List<secEventLogModel>();

            // One new model per record, filled through Bind, in the order the BR layer returned
            // them.
            foreach (SOLLAVO.Core.Security.BusinessObjects.secEventLog bo in list)
            {
                item = new secEventLogModel();
                item.Bind(bo);
                models.Add(item);
            }
            // Search mode makes Message, UpdatedDate and GuidMyEventLog visible, provided they are
            // in the cached property list.
            var uiModel = GetContextModel(UIModelContextTypes.Search, null);
            uiModel.Items = models;
            // Showing runs last, so its hook sees the items and the Search visibility, and may
            // swap the UIModel.
            Showing(ref uiModel);
            return uiModel;
        }


        /// <summary>
        /// Returns only the bound items from GetByForShow. The UI model is still fully built and
        /// the Showing hook still runs.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secEventLogModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var uimodel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uimodel.Items;
        }

        /// <summary>
        /// Overload with no includes, which are passed on as null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secEventLogModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }
        /// <summary>
        /// Overload with no context. The main overload then falls back to GetContextRequest().
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secEventLogModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Loads one event log by key and returns it as a model marked not new, or null when the BR
        /// layer finds nothing.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secEventLogModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secEventLogModel item = null;
            // A fresh local set to null, so the block below does not run, cancel stays false,
            // eventModel stays null, and the lookup branch is always taken.
            ControllerEventArgs<secEventLogModel> e = null;

            // Encoded keys carry "-" in place of "/". A null id throws here, before any branch is
            // chosen.
            var keyvalue = id.Replace("-", "/");
            var cancel = false;
            secEventLogModel eventModel = null;

            if (e != null)
            {
                cancel = e.Cancel;
                eventModel = e.Item;
            }

            if (!cancel && eventModel == null)
            {
                Guid dataKey = Guid.Empty;
                // With dec, the raw id must already be a valid Guid string, and the dash
                // replacement above is not used. Without it, the slash-restored key is resolved
                // through Utils.GetPropertyKey and then parsed. Either way, malformed input makes
                // the Guid constructor throw a FormatException.
                if (dec)
                    dataKey = new Guid(id);
                else
                    dataKey = new Guid(Utils.GetPropertyKey(keyvalue, null));
                // The model is created before the lookup. If nothing is found it is discarded and
                // null is returned.
                item = new secEventLogModel();
                // Context fallback happens only when no context was given, after the key has been
                // parsed.
                if (contextRequest == null)
                    contextRequest = GetContextRequest();
                // includes is passed through to the BR layer. It is null for the overload without
                // includes.
                var data = secEventLogsBR.Instance.GetByKey(dataKey, GetUseMode(), contextRequest, includes);
                // A missing record returns null straight away, skipping the IsNew assignment
                // below.
                if (data != null)
                    item.Bind(data);
                else
                    return null;
            }
            else
                item = eventModel;
            // Marks the model as an existing record, so later saves treat it as an update.
            item.IsNew = false;
            return item;
        }


        /// <summary>
        /// Public-facing form with no decoding and no explicit id. The key is then resolved from
        /// the route inside GetProperties on the first build.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secEventLogModel> GetContextModel(UIModelContextTypes formMode, secEventLogModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Builds the UI model with fixed identifiers for this entity, the cached property list,
        /// and visibility adjusted for the requested form mode.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secEventLogModel> GetContextModel(UIModelContextTypes formMode, secEventLogModel model, bool decript, Guid? id)
        {

            // The constructor arguments are passed as is, with the entity set name as the second
            // one.
            UIModel<secEventLogModel> uiModel = new UIModel<secEventLogModel>(true, "secEventLogs");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secEventLog";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secEventLog";
            uiModel.EntitySetName = "secEventLogs";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secEventLogs";

            // With Id "secEventLog", the header partial view name is "HeadersecEventLog".
            uiModel.HeaderPartialView = "Header" + uiModel.Id;
            uiModel.PropertyKeyName = "GuidMyEventLog";
            // No specific properties are requested, but the cache may already hold a subset from
            // an earlier call. The definitions returned are the shared cached objects, so the mode
            // changes below modify them in place.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // By default the newest updates are listed first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;

            switch (formMode)
            {
                case UIModelContextTypes.Insert:
                    // Insert: every non-foreign-key definition is unhidden, then every system
                    // property except the Id is hidden through SetHide. That hides CreatedDate,
                    // CreatedBy, Bytes and UpdatedDate, while GuidMyEventLog stays unhidden. The
                    // three foreign keys keep their prior state.
                    uiModel.Properties.Where(p => (p.PropertyName != "Id" && !p.IsForeignKey)).ToList().ForEach(p => p.IsHidden = false);
                    // The HasValue check keeps definitions with no system role out, since a null
                    // SystemProperty would otherwise satisfy the != SystemProperties.Id test.
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Update:
                    // Update: every definition that is neither the Id system property nor a
                    // foreign key is unhidden, including CreatedDate and the other system fields
                    // that Insert hides. GuidMyEventLog keeps its hidden default.
                    uiModel.Properties.Where(p => (p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id")).ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                // Delete, NavigationProperty, None and any other mode leave visibility exactly as
                // the cached definitions already have it.
                case UIModelContextTypes.Delete:
                    break;
                case UIModelContextTypes.NavigationProperty:
                    break;
                case UIModelContextTypes.Search:
                    // Each lookup is guarded because a cached subset may lack the property, in
                    // which case Find returns null and that field is skipped.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Message") != null)
                        uiModel.Properties.Find(p => p.PropertyName == "Message").IsHidden = false;
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidMyEventLog") != null)
                        uiModel.Properties.Find(p => p.PropertyName == "GuidMyEventLog").IsHidden = false;
                    break;
                case UIModelContextTypes.None:
                    break;
                default:
                    break;
            }
            // Base defaults are applied last, after the mode-specific visibility has been set.
            SetDefaultProperties(uiModel);
            return uiModel;
        }

        #endregion
    }
}
