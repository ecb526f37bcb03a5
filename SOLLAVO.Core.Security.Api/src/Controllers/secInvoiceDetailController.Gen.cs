/*
 * Serves create, bulk create, list, count, get-by-key, update and delete requests for
 * invoice-detail records by converting API models to business objects with GetBusinessObject and
 * passing them to the secInvoiceDetailsBR singleton. Reads go from GetBy to GetByForShow to the
 * BR's GetBy. Each result is bound into a new model, and the models are placed in a Browse UIModel
 * built by GetContextModel, which Showing then passes to the layout hook. GetContextModel takes
 * its property definitions from GetProperties, which builds them once per controller instance and
 * keeps them in _properties, so visibility changes made for one mode stay on the shared list.
 * Updates pick UpdateAgile or Update per object, depending on whether the request names specific
 * properties, and the virtual event overrides are empty hooks.
 */
#pragma warning disable 1573, 1591
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api.Controllers;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Main API controller for <see cref="SOLLAVO.Core.Security.BusinessObjects.secInvoiceDetail" /> (secInvoiceDetails).
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secInvoiceDetailsController : ControllerBase<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel>
    {
        /// <summary>
        /// Occures when the controller is showing, before logic.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel>> e)
        {
        }

        /// <summary>
        /// Occurs when the exports actions are created.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel>> e)
        {
        }

        /// <summary>
        /// Occurs when downloading a file, before the execution of the action.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel>> e)
        {
        }

        /// <summary>
        /// Occures when the controller is showing, before logic.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel>> e)
        {
        }

        /// <summary>
        /// Occurs when the context model for UI has been created, allowing you edit it directly
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel>> e)
        {
        }
        /// <summary>
        /// Authorization definition for your controller. Override to add specific logic and return false if you want to raise a <see cref="SOLLAVO.Core.Api.UnauthorizedEventException" />
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            // Returns the ValidResult already carried by the authorization event args unchanged,
            // so this controller adds no rule of its own to the outcome computed before this
            // override runs.
            return e.ValidResult;
        }

        /// <summary>
        /// Creates a new <see cref="SOLLAVO.Core.Security.BusinessObjects.secInvoiceDetail" /> (secInvoiceDetail) in the database, POST api/secInvoiceDetails
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The single posted item is converted to a business object and created with the
            // caller's context; r is the object Create hands back, not the posted model.
            var r = SOLLAVO.Core.Security.BR.secInvoiceDetailsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // ReturnType chooses the response shape: null gives a bare success, "key" gives only
            // the Id of the created record, and any other non-null value gives the whole model.
            // For example, ReturnType "key" sends rModel.Id as the data payload.
            if (data.ReturnType != null)
            {
                // The response model is built from the object returned by Create, so it carries
                // whatever values Create set rather than only what the client posted.
                var rModel = new SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel(r);
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, rModel.Id);
                else
                    return ResolveApiResponse("success", null, null, rModel);
            }
            else
                return ResolveApiResponse("success");
        }

        /// <summary>
        /// Creates a new <see cref="SOLLAVO.Core.Security.BusinessObjects.secInvoiceDetail" /> (secInvoiceDetail) in the database, POST api/secInvoiceDetails/bulk
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Every posted item is converted in its original order and the whole list goes to
            // CreateBulk in one call; an empty Items list reaches CreateBulk as an empty list.
            var boList = new List<SOLLAVO.Core.Security.BusinessObjects.secInvoiceDetail>();
            foreach (var item in data.Items)
                boList.Add(item.GetBusinessObject());

            SOLLAVO.Core.Security.BR.secInvoiceDetailsBR.Instance.CreateBulk(boList, contextRequest);

            // Unlike ApiCreateGen, bulk creation returns no keys or models even when ReturnType is
            // set; the client only gets the success status.
            return ResolveApiResponse("success");
        }

        /// <summary>
        /// API Get List of <see cref="SOLLAVO.Core.Security.BusinessObjects.secInvoiceDetail" /> (secInvoiceDetails), by Json Filter at POST /secInvoiceDetails/getbyjson, POST /secInvoiceDetails/getbyjson/{pageSize}/{page}/{orderBy?}/{orderdir?}/
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // Passes every argument through unchanged, so the route-level override and GetByJson
            // share one code path.
            return GetByJson( filter,  pageSize,  page,  orderBy,  orderDir,  contextRequest,  extraParams);
        }

        /// <summary>
        /// API Get List of <see cref="SOLLAVO.Core.Security.BusinessObjects.secInvoiceDetail" /> (secInvoiceDetails), by Json Filter at POST /secInvoiceDetails/getbyjson, POST /secInvoiceDetails/getbyjson/{pageSize}/{page}/{orderBy?}/{orderdir?}/
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // A context missing entirely, or missing its Company or User, is replaced by the one
            // GetContextRequest builds before the query runs, so a partial context from the caller
            // is never used as is.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();
                
            // Non-REST calls let exceptions from GetByJsonBase propagate to the caller; only REST
            // calls catch them and answer with a JSON object whose respType is "error" and
            // errorType is "exception".
            if (!IsRESTRequest)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            else
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (System.Exception)
                {
                    // Only a general message is sent to the client; exception details stay on
                    // the server.
                    return Json(new {respType = "error", errorType = "exception", message = "An error occurred while processing the request."});
                }
            }
        }

        /// <summary>
        /// API Get Count of <see cref="SOLLAVO.Core.Security.BusinessObjects.secInvoiceDetail" /> (secInvoiceDetails), by Json Filter at POST /secInvoiceDetails/getbyjson/count
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The same filter text used for listing is counted by the BR, and the number is
            // returned as the data payload of a success response.
            var rCount = SOLLAVO.Core.Security.BR.secInvoiceDetailsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, rCount);
        }

        /// <summary>
        /// API Get one <see cref="SOLLAVO.Core.Security.BusinessObjects.secInvoiceDetail" /> (secInvoiceDetail) by its key
        /// </summary>
       [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // dec is true, so the id is parsed directly as a Guid without GetPropertyKey decoding;
            // when no record matches, GetByKey returns null and that null is sent as the payload
            // of a "success" response.
            var rModel = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, rModel);
        }

        /// <summary>
        /// API Delete existing <see cref="SOLLAVO.Core.Security.BusinessObjects.secInvoiceDetail" /> (secInvoiceDetails) from the database, DELETE api/secInvoiceDetails
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(System.Collections.Generic.List<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Each posted model is converted to a business object in request order before anything
            // is deleted, so the BR receives the full list in one call.
            var boList = new System.Collections.Generic.List<SOLLAVO.Core.Security.BusinessObjects.secInvoiceDetail>();
            foreach (var item in models)
                boList.Add(item.GetBusinessObject());

            
            // The delete runs as one call over the whole list; on failure REST callers get an
            // error response and others get a general error message as JSON.
            try
            {
                SOLLAVO.Core.Security.BR.secInvoiceDetailsBR.Instance.Delete(boList, contextRequest);
                // On success REST callers get a standard success response, while other callers get
                // the plain text "ok".
                if (IsRESTRequest)
                    return ResolveApiResponse("success");
                else
                    return Content("ok");
            }
            catch (System.Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                else
                    return Json("An error occurred while processing the request.");
            }
        }

        /// <summary>
        /// API Update existing <see cref="SOLLAVO.Core.Security.BusinessObjects.secInvoiceDetail" /> (secInvoiceDetails) in the database, UPDATE api/secInvoiceDetails
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(System.Collections.Generic.List<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Models are converted up front; the update calls below run one object at a time in
            // this order.
            var boList = new System.Collections.Generic.List<SOLLAVO.Core.Security.BusinessObjects.secInvoiceDetail>();
            foreach (var item in models)
                boList.Add(item.GetBusinessObject());
            
            try
            {
                // When the request names specific properties, each object goes through
                // UpdateAgile, otherwise through the full Update. An exception on one object ends
                // the loop, and objects earlier in the list have already been passed to the BR by
                // then; the catch below then sends the error response.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var bo in boList)
                        SOLLAVO.Core.Security.BR.secInvoiceDetailsBR.Instance.UpdateAgile(bo, contextRequest);
                }
                else
                {
                    foreach (var bo in boList)
                        SOLLAVO.Core.Security.BR.secInvoiceDetailsBR.Instance.Update(bo, contextRequest);
                }
                
                // As with delete, REST callers get a standard success response and other callers
                // get the plain text "ok".
                if (IsRESTRequest)
                    return ResolveApiResponse("success");
                else
                    return Content("ok");
            }
            catch (System.Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                else
                    return Json("An error occurred while processing the request.");
            }
        }
        private void Validations(SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel model)
        {
        }

        /// <summary>
        /// Returns the given context object as it is, without inspecting it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }
        /// <summary>
        /// Returns a List of all <see cref="SOLLAVO.Core.Security.BusinessObjects.secInvoiceDetail" /> (secInvoiceDetails) ordered by Bytes.
        /// </summary>  	
        [ApiExplorerSettings(IgnoreApi = true)]
        public System.Collections.Generic.List<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel> GetAll()
        {
            // Loads every record with an empty filter and a freshly made ContextRequest ordered
            // ascending by Bytes, so no context from the current request is passed to the BR here.
            var l = SOLLAVO.Core.Security.BR.secInvoiceDetailsBR.Instance.GetBy("", new SOLLAVO.Core.My.ContextRequest {CustomQuery = new SOLLAVO.Core.My.CustomQuery { OrderBy = "Bytes",  SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending}});
            var detailModels = new System.Collections.Generic.List<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel>();
            SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel m = null;
            // Each business object is bound into its own new model, keeping the BR's ordering in
            // the returned list.
            foreach (var item in l)
            {
                m = new SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel();
                m.Bind(item);
                detailModels.Add(m);
            }
            return detailModels;
        }
        /// <summary>
        /// Shorthand overload that leaves the key undecrypted and passes no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override System.Collections.Generic.List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override System.Collections.Generic.List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, bool decripted, System.Guid? id, params string[] specificProperties)
        {
            // all stays true when specificProperties is null or empty, and then every definition
            // is added. Otherwise only definitions whose names appear in specificProperties are
            // added. For example, {"Qty","Total"} yields two definitions, with Order 105 and 106.
            bool all = true;
            if (specificProperties != null && specificProperties.Length > 0)
                all = false;

            var cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();

            // Only the first call on this controller instance builds the list. Later calls return
            // that same list instance whatever uiModel, decripted, id or specificProperties they
            // pass, so IsHidden changes made by GetContextModel on one call are still present on
            // the next.
            if (this._properties == null)
            {
                var properties = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();
                // The route or query "id" is read. When decripted is false it has "-" replaced by
                // "/" and is passed to GetPropertyKey with the key name "GuidInvoiceDetail"; when
                // decripted is true and an id was given, the id's string form is used instead.
                var rid = GetRouteDataOrQueryParam("id");
                if (rid != null)
                    if (!decripted)
                        rid = SOLLAVO.Core.Entities.Utils.GetPropertyKey(rid.Replace("-","/"), "GuidInvoiceDetail");
                    else
                    {
                        if (id.HasValue) 
                            rid = id.Value.ToString();
                    }

                bool processed = true;
                bool inTest = false;
                if (uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Insert || uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.Update || uiModel.ContextType == SOLLAVO.Core.Api.UIModelContextTypes.FilterShow)
                    inTest = true;

                // processed is reset to all before each block, so each definition is added when
                // every property is wanted or its exact name (Enumerable.Contains on a string
                // array, case-sensitive) is in specificProperties.
                processed = all;
                if (processed || specificProperties.Contains("GuidInvoiceDetail"))
                {
                    cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // The key definition is required, hidden by default and marked
                    // SystemProperties.Key. GetContextModel uses that Key mark to keep it visible
                    // in Update mode and hidden in Insert mode.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 100, CustomProperties = cps, PropertyName = "GuidInvoiceDetail", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Key, IsDefaultProperty = false, SortBy = "GuidInvoiceDetail", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" }); 
                }

                processed = all;
                if (processed || specificProperties.Contains("GuidInvoice"))
                {
                    cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // Foreign-key definitions carry IsForeignKey, which makes the Update and
                    // Insert branches of GetContextModel leave their IsHidden value untouched.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 101, IsForeignKey = true, CustomProperties = cps, PropertyName = "GuidInvoice", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidInvoice", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" }); 
                }

                processed = all;
                if (processed || specificProperties.Contains("GuidFeatureConcept"))
                {
                    cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 102, IsForeignKey = true, CustomProperties = cps, PropertyName = "GuidFeatureConcept", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidFeatureConcept", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" }); 
                }

                processed = all;
                if (processed || specificProperties.Contains("UnitPrice"))
                {
                    cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // UnitPrice and Total carry a UIFormat of "{0:C}", the .NET currency format
                    // string; Discount, Qty and DiscountPercent have no format entry.
                    cps.Add(new SOLLAVO.Core.Api.Models.CustomProperty {Name = "UIFormat", Value = "{0:C}" });
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 103, CustomProperties = cps, PropertyName = "UnitPrice", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UnitPrice", TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" }); 
                }

                processed = all;
                if (processed || specificProperties.Contains("Discount"))
                {
                    cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 104, CustomProperties = cps, PropertyName = "Discount", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Discount", TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" }); 
                }

                processed = all;
                if (processed || specificProperties.Contains("Qty"))
                {
                    cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 105, CustomProperties = cps, PropertyName = "Qty", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Qty", TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" }); 
                }

                processed = all;
                if (processed || specificProperties.Contains("Total"))
                {
                    cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    cps.Add(new SOLLAVO.Core.Api.Models.CustomProperty {Name = "UIFormat", Value = "{0:C}" });
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 106, CustomProperties = cps, PropertyName = "Total", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Total", TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" }); 
                }

                processed = all;
                if (processed || specificProperties.Contains("Bytes"))
                {
                    cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // Bytes is the only default property here and is marked
                    // SystemProperties.Token. GetAll sorts by it, and the Browse branch of
                    // GetContextModel makes it visible.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 107, CustomProperties = cps, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = true, SortBy = "Bytes", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.Token, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" }); 
                }

                processed = all;
                if (processed || specificProperties.Contains("CreatedDate"))
                {
                    cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // CreatedDate and UpdatedDate are system properties, so the Update branch of
                    // GetContextModel hides them through SetHide together with Bytes.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 108, CustomProperties = cps, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" }); 
                }

                processed = all;
                if (processed || specificProperties.Contains("UpdatedDate"))
                {
                    cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // The list keeps insertion order, so UpdatedDate sits before DiscountPercent
                    // in the list even though its Order, 122, is higher than DiscountPercent's
                    // 110.
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 122, CustomProperties = cps, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SOLLAVO.Core.Api.Models.SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" }); 
                }

                processed = all;
                if (processed || specificProperties.Contains("DiscountPercent"))
                {
                    cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 110, CustomProperties = cps, PropertyName = "DiscountPercent", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "DiscountPercent", TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" }); 
                }

                processed = all;
                if (processed || specificProperties.Contains("secFeatureConcept"))
                {
                    cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // The navigation to secFeatureConcept is a lookup filled by calling GetAll on
                    // secFeatureConcepts; it shows Name and stores GuidFeatureConcept, and sorting
                    // uses the navigated path secFeatureConcept.Name.
                    cps.Add(new SOLLAVO.Core.Api.Models.CustomProperty {Name = "Fk", Value = "secInvoiceDetails" });
                    cps.Add(new SOLLAVO.Core.Api.Models.CustomProperty {Name = "FiltrablePropertyPathName", Value = "secFeatureConcept.GuidFeatureConcept" });
                    cps.Add(new SOLLAVO.Core.Api.Models.CustomProperty {Name = "BusinessObjectSetName", Value = "secFeatureConcepts" });
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 111, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secFeatureConcept", BusinessObjectSet="secFeatureConcepts", PropertyNavigationKey = "GuidFeatureConcept", PropertyNavigationText = "Name", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.Lookup, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidFeatureConcept" , CustomProperties = cps, PropertyName = "secFeatureConcept", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secFeatureConcept.Name", TypeName = "SOLLAVOCoreSecurityModel.secFeatureConcept", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secFeatureConcepts" }); 
                }

                processed = all;
                if (processed || specificProperties.Contains("secInvoice"))
                {
                    cps = new System.Collections.Generic.List<SOLLAVO.Core.Api.Models.CustomProperty>();
                    // The navigation to secInvoice follows the same lookup pattern against
                    // secInvoices, but it shows and sorts by CurrencyCode and stores GuidInvoice.
                    cps.Add(new SOLLAVO.Core.Api.Models.CustomProperty {Name = "Fk", Value = "secInvoiceDetails" });
                    cps.Add(new SOLLAVO.Core.Api.Models.CustomProperty {Name = "FiltrablePropertyPathName", Value = "secInvoice.GuidInvoice" });
                    cps.Add(new SOLLAVO.Core.Api.Models.CustomProperty {Name = "BusinessObjectSetName", Value = "secInvoices" });
                    properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 112, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secInvoice", BusinessObjectSet="secInvoices", PropertyNavigationKey = "GuidInvoice", PropertyNavigationText = "CurrencyCode", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.Lookup, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "CurrencyCode", GetMethodDisplayValue = "GuidInvoice" , CustomProperties = cps, PropertyName = "secInvoice", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secInvoice.CurrencyCode", TypeName = "SOLLAVOCoreSecurityModel.secInvoice", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secInvoices" }); 
                }

                // The freshly built list becomes the cache before it is returned, so the caller
                // and later calls hold the same instance.
                this._properties = properties;
                return this._properties;
            }
            else
            {
                return this._properties;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel> uiModel)
        {
            // The UI model is wrapped in event args so that OnVirtualLayoutSettings can edit or
            // replace e.UIModel; the model left in e is written back through the ref parameter at
            // the end.
            var e = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel>> {UIModel = uiModel};
            this.OnVirtualLayoutSettings(this, e);

            // When the request's ApiWrapper asks for all fields, every property is unhidden after
            // the layout hook has run, which overrides any hiding done by the hook or by
            // GetContextModel.
            if (this.ContextRequest != null && this.ContextRequest.ApiWrapper != null && this.ContextRequest.ApiWrapper.AllFields)
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);

            if (e != null) uiModel = e.UIModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is joined to it with
            // AND, or taken alone when there is no filter.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // With no Request the filter is used as decoded. For example, filter "Qty > 1" with q
            // "Total < 10" becomes "(Qty > 1) AND (Total < 10)", while an empty filter becomes
            // just "Total < 10".
            if (this.Request != null)
                if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString())) filter = string.IsNullOrEmpty(filter) ? this.Request.Query["q"].ToString() : "(" + filter + ") AND (" + this.Request.Query["q"].ToString() + ")";

            // A missing context is replaced by a new one holding the current context, not by
            // GetContextRequest as in GetByJson and GetByKey.
            if (contextRequest == null)
            {
                contextRequest = new SOLLAVO.Core.My.ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }

            // The BR receives the combined filter together with paging, ordering and this
            // controller's use mode, and each result is bound into a new model in the order the BR
            // returns it.
            var result = SOLLAVO.Core.Security.BR.secInvoiceDetailsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, this.GetUseMode(), contextRequest, extraParams);
            SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel m = null;
            List<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel> l = new List<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel>();
            foreach (var item in result)
            {
                m = new SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel();
                m.Bind(item);
                l.Add(m);
            }

            // The items are placed in a Browse context model, whose Browse branch makes Bytes,
            // UpdatedDate and GuidInvoiceDetail visible before Showing applies the layout hook.
            var uiModel = this.GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes.Browse, null);
            uiModel.Items = l;

            this.Showing(ref uiModel);

            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override System.Collections.Generic.List<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the full Browse pipeline, including the layout hook, but hands back only the
            // bound items and drops the UI metadata.
            var uiModel = this.GetByForShow( filter,  pageSize, page,  orderBy,  orderDir,  contextRequest, extraParams);
            return uiModel.Items;
        }

        SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel> e = null;

        /// <summary>
        /// Cache of property definitions filled by the first GetProperties call on this instance
        /// and shared by every later UIModel it builds.
        /// </summary>
        private System.Collections.Generic.List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            // Overload without includes; the lookup then loads no extra related data.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel GetByKey(string id, string includes, bool dec)
        {
            // Overload without a context; the main overload then obtains one from
            // GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel m = null;
            SOLLAVO.Core.Api.ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel> z = null; 

            // Hyphens are turned back into slashes before GetPropertyKey decodes the key; for
            // example, "ab-cd" becomes "ab/cd". This form is only used when dec is false.
            var rid = id.Replace("-", "/");
            var cancel = false;
            SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel mv = null;

            if (z != null)
            {
                cancel = z.Cancel;
                mv = z.Item;
            }

            if (!cancel && mv == null)
            {
                var guid = System.Guid.Empty;

                // When dec is true the id must already be Guid text, and a malformed string makes
                // the Guid constructor throw FormatException. Otherwise the slash-restored id is
                // decoded by GetPropertyKey first.
                if (dec)
                    guid = new System.Guid(id);
                else
                    guid = new System.Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(rid));

                m = new SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel();

                // A missing context is filled from GetContextRequest before the BR lookup.
                if (contextRequest == null)
                    contextRequest = this.GetContextRequest();

                // includes is passed through to the BR. When no record matches, the method returns
                // null instead of an empty model, so callers must check for null.
                var bo = SOLLAVO.Core.Security.BR.secInvoiceDetailsBR.Instance.GetByKey(guid, this.GetUseMode(), contextRequest, includes);
                if (bo != null)
                    m.Bind(bo);
                else
                    return null;
            }
            else
            {
                m = mv;
            }
            // The loaded model is marked as existing rather than new.
            m.IsNew = false;

            return m;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel> GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel model, bool decript, System.Guid? id)
        {

            // A fresh UIModel is built on every call, but the Properties assigned below are the
            // cached shared list.
            var m = new SOLLAVO.Core.Api.Models.UIModel<SOLLAVO.Core.Security.Api.Models.secInvoiceDetails.secInvoiceDetailModel>(true, "secInvoiceDetails");

            m.UseMode = this.GetUseMode();
            m.Controller = this; 
            m.OverrideApp = this.GetOverrideApp(null);
            m.ContextType = formMode;
            m.Id = "secInvoiceDetail";
            m.ModuleKey = "SOLLAVOCoreSecurity";
            m.ModuleNamespace = "SOLLAVO.Core.Security";
            m.EntityKey = "secInvoiceDetail";
            m.EntitySetName = "secInvoiceDetails";
            m.AreaAction = "SOLLAVOCoreSecurity";
            m.ControllerAction = "secInvoiceDetails";
            m.PropertyKeyName = "GuidInvoiceDetail";
            // No specific property names are passed, so this returns the cached list if it exists
            // or builds the full list on first use; the mode branches below then change IsHidden
            // on that shared list.
            m.Properties = this.GetProperties(m, decript, id);
            // Browse views sort by UpdatedDate, newest first, unless something later changes it.
            m.SortBy = "UpdatedDate";
            m.SortDirection = SOLLAVO.Core.Api.UIModelSortDirection.Desc;

            switch (formMode)
            {
                case SOLLAVO.Core.Api.UIModelContextTypes.Update:
                    // Update mode unhides every non-foreign-key property except "Id", then hides
                    // every system property other than Key. GuidInvoiceDetail ends visible, while
                    // Bytes, CreatedDate and UpdatedDate end hidden, and foreign keys keep their
                    // previous state.
                    m.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                    m.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Key).ToList().ForEach(p => m.SetHide(p.PropertyName));
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Insert:
                    // Insert mode unhides everything that is not the key, not a foreign key and
                    // not "Id"; a null SystemProperty counts as not Key, so plain fields and
                    // CreatedDate, UpdatedDate and Bytes are shown here.
                    m.Properties.Where(p => p.SystemProperty != SOLLAVO.Core.Api.Models.SystemProperties.Key && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                // Delete, FilterShow and Undefined change no visibility, so they show whatever
                // state the shared list last had.
                case SOLLAVO.Core.Api.UIModelContextTypes.Delete:
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.FilterShow:
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Browse:
                    // Browse unhides Bytes, UpdatedDate and GuidInvoiceDetail. Each Find result is
                    // checked for null first, so a list that lacks one of them is left as it is.
                    if (m.Properties.Find(p => p.PropertyName == "Bytes") != null) { m.Properties.Find(p => p.PropertyName == "Bytes").IsHidden = false; }
                    if (m.Properties.Find(p => p.PropertyName == "UpdatedDate") != null) { m.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false; }
                    if (m.Properties.Find(p => p.PropertyName == "GuidInvoiceDetail") != null) { m.Properties.Find(p => p.PropertyName == "GuidInvoiceDetail").IsHidden = false; }
                    break;
                case SOLLAVO.Core.Api.UIModelContextTypes.Undefined:
                    break;
            }

            // SetDefaultProperties runs last, after the mode-specific visibility changes, on the
            // finished model.
            this.SetDefaultProperties(m);

            return m;
        }
    }
}
