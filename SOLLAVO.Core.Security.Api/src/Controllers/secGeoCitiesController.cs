/*
 * Serves create, read, update, delete and count operations for city records under an area route,
 * and builds the UI metadata that describes how those records are listed and edited. Write paths
 * turn each incoming secGeoCityModel into a business object with GetBusinessObject and hand it to
 * the secGeoCitiesBR singleton. REST calls get their result through ResolveApiResponse, and other
 * calls get plain Content or Json. Read paths run the other way: GetBy calls GetByForShow, which
 * queries the business layer, binds each result into a new model, attaches the list to a UIModel
 * from GetContextModel, and lets Showing adjust it. GetContextModel asks GetProperties for
 * property definitions, which are built once and cached in the _properties field, so later calls
 * on the same instance share and change that same list.
 */
namespace SOLLAVO.Core.Security.Api.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using SOLLAVO.Core.Data;
    using SOLLAVO.Core.My;
    using SOLLAVO.Core.Entities;
    using SOLLAVO.Core.Api;
    using SOLLAVO.Core.Api.Models;
    using SOLLAVO.Core.Api.Controllers;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Filters;
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Localization;
    using SOLLAVO.Core.Security.Api.Models.secGeoCities;
    
    
    /// <summary>
    /// The Area attribute and the [controller] token resolve the route prefix to
    /// SOLLAVOCoreSecurity/secGeoCities. The generic base class supplies the public actions, and
    /// the protected overrides below supply the entity-specific work behind them.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secGeoCitiesController : ControllerBase<secGeoCityModel>
    {
        #region Events
        
        #region Virtual Events
        
        /// <summary>
        /// The virtual hooks overridden here and in the next few members have empty bodies, so this
        /// entity adds no behaviour when the base class raises them. IgnoreApi keeps each member
        /// marked with it out of the API explorer description.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secGeoCityModel>> e)
        {
            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secGeoCityModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secGeoCityModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secGeoCityModel>> e)
        {
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secGeoCityModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // The authorization outcome the base class computed in e.ValidResult is passed back
            // unchanged, so this entity adds no rules of its own, and a null result stays null.
            return e.ValidResult;
        }

        #endregion
        
        #region POST
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secGeoCityModel> data, ContextRequest contextRequest)
        {
            // The reply is built from newbo, the object the business layer returns from Create,
            // not from the incoming data.Item.
            var newbo = SOLLAVO.Core.Security.BR.secGeoCitiesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // ReturnType picks the payload. Null gives success with no data, "key" gives only the
            // new model's Id, and any other non-null value, an empty string included, gives the
            // whole model.
            if (data.ReturnType != null)
            {
                secGeoCityModel m = new secGeoCityModel(newbo);
                if (data.ReturnType == "key") return ResolveApiResponse("success", null, null, m.Id);
                else return ResolveApiResponse("success", null, null, m);
            }

            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secGeoCityModel> data, ContextRequest contextRequest)
        {
            // Every item is converted before the business call, so if a conversion throws, nothing
            // has been sent yet. The whole list then goes to CreateBulk in one call, and
            // exceptions are not caught here.
            List<SOLLAVO.Core.Security.BusinessObjects.secGeoCity> bol = new List<SOLLAVO.Core.Security.BusinessObjects.secGeoCity>();
            foreach (var model in data.Items)
            {
                bol.Add(model.GetBusinessObject());
            }
            SOLLAVO.Core.Security.BR.secGeoCitiesBR.Instance.CreateBulk(bol, contextRequest);

            // No data is returned even when items were created, and an empty Items list is still
            // passed to CreateBulk.
            return ResolveApiResponse("success", null, null, null);
        }
        
        #endregion
        
        #region GET
        
        /// <summary>
        /// Get by Json
        /// </summary>
        /// <param name="filter">lambda expression to filter the query, Json string array. Exm: [“Id==2”], [“Name LIKE %Mich%”], [“Id==2”,”IsActive=True”,”AmountInLoan>=1000”]</param>
        /// <param name="pageSize">Number of items to return</param>
        /// <param name="page">Page number of the result total set to return</param>
        /// <param name="orderBy">Property name to order the result, if is null return unordered, Exm: "PropertyName"</param>
        /// <param name="orderDir">Specify order direction, Descending = 0 ascending = 1, if its null with no order parameter not apply sort</param>
        /// <param name="contextRequest"></param>
        /// <returns>JSON list of the object type filtered</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, Object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// GetByJsonBase from the base class does the querying. This method only adds the context
        /// fallback and the REST-specific error handling.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, Object[] extraParams)
        {
            // A context missing its company or its user is replaced wholesale by
            // GetContextRequest, so a partly filled context is never passed on.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }
            // For non-REST calls, exceptions from GetByJsonBase propagate to the caller. For REST
            // calls, every exception is caught and answered with a JSON triple whose third value
            // is the generic message, so failure details are not returned.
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
                    // The error payload carries a generic error message.
                    return Json(new a<string, string, string>("error", "exception", "An error occurred while processing the request."));
                }
            }
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter string goes unchanged to the business layer's count, and the resulting
            // integer becomes the success payload.
            int resp = SOLLAVO.Core.Security.BR.secGeoCitiesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, resp);
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is true, so id must already be a plain Guid string, and a malformed id throws
            // uncaught from the Guid constructor. A key that matches no record gives a null model,
            // which is still reported as success with a null payload.
            var resul = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, resul);
        }
        
        #endregion

        #region DELETE
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secGeoCityModel> models, ContextRequest contextRequest)
        {
            // All models are converted before the try block, so a conversion error escapes the
            // handler below; the handler covers only the Delete call and the response building.
            List<SOLLAVO.Core.Security.BusinessObjects.secGeoCity> bols = new List<SOLLAVO.Core.Security.BusinessObjects.secGeoCity>();
            foreach (var model in models)
            {
                bols.Add(model.GetBusinessObject());
            }

            try
            {
                // The whole list is deleted in a single business call, unlike updates, which go
                // one item at a time.
                SOLLAVO.Core.Security.BR.secGeoCitiesBR.Instance.Delete(bols, contextRequest);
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
                // Any failure gives the same generic message: REST callers get an
                // "error"/"exception" response and other callers a bare JSON string.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }
        
        #endregion
        
        #region PUT

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secGeoCityModel> models, ContextRequest contextRequest)
        {
            List<SOLLAVO.Core.Security.BusinessObjects.secGeoCity> bols = new List<SOLLAVO.Core.Security.BusinessObjects.secGeoCity>();
            foreach (var model in models)
            {
                bols.Add(model.GetBusinessObject());
            }
            try
            {
                // A non-empty SpecificProperties list selects UpdateAgile for every item;
                // otherwise Update is used. The choice is made once for the whole batch, so
                // SpecificProperties = ["Name"] sends each city through UpdateAgile. If
                // contextRequest is null, this line throws, and the exception is caught below and
                // reported as a generic error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var bo in bols)
                    {
                        // Items are sent one call at a time. An exception stops the loop, so calls
                        // for earlier items have already run and items after the failing one are
                        // not sent.
                        SOLLAVO.Core.Security.BR.secGeoCitiesBR.Instance.UpdateAgile(bo, contextRequest);
                    }
                }
                else
                {
                    foreach (var bo in bols)
                    {
                        SOLLAVO.Core.Security.BR.secGeoCitiesBR.Instance.Update(bo, contextRequest);
                    }
                }

                // The response has the same shape as in Delete: a REST success carries no data,
                // and other callers get the text "ok".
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
                // This error reply has the same generic shape as the one in the delete handler.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }
        
        #endregion
        
        #region Private

        private void Validations(secGeoCityModel model)
        {
        }

        #endregion

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }
        
        #endregion
        
        /// <summary>
        /// This method is public but excluded from the API explorer, and it returns every city as
        /// models without building a UI model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secGeoCityModel> GetAll()
        {
            // Runs with an empty filter and a fresh ContextRequest that sets only CustomQuery,
            // ordering by Name descending so names run from Z to A.
            var lstBol = SOLLAVO.Core.Security.BR.secGeoCitiesBR.Instance.GetBy("", new ContextRequest() {CustomQuery = new CustomQuery() { OrderBy = "Name", SortDirection = SortDirection.Descending } });

            List<secGeoCityModel> lstResult = new List<secGeoCityModel>();
            secGeoCityModel sgcmodel = null;
            // Each business object is bound into a new model, so an empty result gives an empty
            // list.
            foreach (var d in lstBol)
            {
                sgcmodel = new secGeoCityModel();
                sgcmodel.Bind(d);
                lstResult.Add(sgcmodel);
            }

            return lstResult;
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Shorthand for the full overload with decripted false and no id.
            return GetProperties(uiModel, false, null, specificProperties);
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            
            // all stays true for a null or empty specificProperties, and every definition below is
            // then built. Any non-empty array limits the list to the names it contains.
            bool all = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                all = false;
            }
            var customProperties = new List<CustomProperty>();
            
            // The list is built only while _properties is null. After that the cached list is
            // returned as is, so the specificProperties, decripted and id passed by later calls on
            // the same instance do not change the result.
            if (_properties == null)
            {
                List<PropertyDefinition> p = new List<PropertyDefinition>();
                string pkValue = GetRouteDataOrQueryParam("id");
                if (pkValue != null)
                {
                    if (!decripted) pkValue = Utils.GetPropertyKey(pkValue.Replace("-", "/"), "GuidCity");
                    else
                    {
                        if (id.HasValue) pkValue = id.Value.ToString();
                    }
                }

                bool hide = true; bool showAll = false;
                if (uiModel.ContextType == UIModelContextTypes.Update || uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType==UIModelContextTypes.ManagerPopup) showAll = true;

                // Each block adds one definition when all is set or its exact, case-sensitive name
                // is listed. For example, specificProperties = ["Name", "GuidCity"] yields two
                // definitions, Order 100 then 103. Each block assigns a new customProperties list,
                // so no two definitions share one.
                if (all || specificProperties.Contains("Name"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    // Name is the only definition marked IsDefaultProperty. String definitions
                    // carry a MaxLength, while numeric, Guid and date definitions use 0.
                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 100, CustomProperties =  customProperties, PropertyName = "Name", MaxLength = 300, Nullable = true, IsDefaultProperty = true, SortBy = "Name", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("OtherNames"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 101, CustomProperties =  customProperties, PropertyName = "OtherNames", MaxLength = 500, Nullable = true, IsDefaultProperty = false, SortBy = "OtherNames", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("GuidState"))
                {
                    customProperties = new List<CustomProperty>();

                    // GuidState is flagged IsForeignKey, so the Create and Update branches in
                    // GetContextModel skip it when unhiding, and it keeps its existing hidden
                    // state. The state is also described by the secGeoState navigation definition
                    // further down, which keys on GuidState.
                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 102, IsForeignKey = true, CustomProperties =  customProperties, PropertyName = "GuidState", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidState", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("GuidCity"))
                {
                    customProperties = new List<CustomProperty>();

                    // GuidCity is the key: it is required, hidden by default and tagged
                    // SystemProperties.Id, matching the PropertyKeyName set in GetContextModel.
                    // Because of that tag, Update mode leaves it hidden, while Create mode's first
                    // pass unhides it and its second pass does not pick it up.
                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 103, CustomProperties =  customProperties, PropertyName = "GuidCity", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Id, IsDefaultProperty = false, SortBy = "GuidCity", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("GeonameId"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 104, CustomProperties =  customProperties, PropertyName = "GeonameId", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GeonameId", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("Asciiname"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 105, CustomProperties =  customProperties, PropertyName = "Asciiname", MaxLength = 200, Nullable = true, IsDefaultProperty = false, SortBy = "Asciiname", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("Latitude"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 106, CustomProperties =  customProperties, PropertyName = "Latitude", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Latitude", TypeName = "Double", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("Longitude"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 107, CustomProperties =  customProperties, PropertyName = "Longitude", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Longitude", TypeName = "Double", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("Timezone"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 108, CustomProperties =  customProperties, PropertyName = "Timezone", MaxLength = 40, Nullable = true, IsDefaultProperty = false, SortBy = "Timezone", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("SyncDate"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 109, CustomProperties =  customProperties, PropertyName = "SyncDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "SyncDate", TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("AdminCode1"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 110, CustomProperties =  customProperties, PropertyName = "AdminCode1", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "AdminCode1", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("Fcode"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 111, CustomProperties =  customProperties, PropertyName = "Fcode", MaxLength = 10, Nullable = true, IsDefaultProperty = false, SortBy = "Fcode", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("CountryCode"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 112, CustomProperties =  customProperties, PropertyName = "CountryCode", MaxLength = 2, Nullable = true, IsDefaultProperty = false, SortBy = "CountryCode", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("Children"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 113, CustomProperties =  customProperties, PropertyName = "Children", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Children", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("ToponymName"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 114, CustomProperties =  customProperties, PropertyName = "ToponymName", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "ToponymName", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("AdminName1"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 115, CustomProperties =  customProperties, PropertyName = "AdminName1", MaxLength = 300, Nullable = true, IsDefaultProperty = false, SortBy = "AdminName1", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("GuidParent"))
                {
                    customProperties = new List<CustomProperty>();

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 116, IsForeignKey = true, CustomProperties =  customProperties, PropertyName = "GuidParent", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidParent", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    // Bytes is tagged as the FileSize system property, which puts it among the
                    // names Create mode passes to SetHide.
                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 117, CustomProperties =  customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.FileSize, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    // CreatedDate and UpdatedDate carry system-property tags, which is what places
                    // them in Create mode's SetHide pass.
                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 118, CustomProperties =  customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    // UpdatedDate has Order 148, above every other definition's 100 to 128, and
                    // sets IsUpdatedDate. GetContextModel also sorts the list view by this
                    // property.
                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 148, CustomProperties =  customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate=true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("AdminCode2"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 120, CustomProperties =  customProperties, PropertyName = "AdminCode2", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "AdminCode2", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("AdminCode3"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 121, CustomProperties =  customProperties, PropertyName = "AdminCode3", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "AdminCode3", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("PostalCode"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 122, CustomProperties =  customProperties, PropertyName = "PostalCode", MaxLength = 6, Nullable = true, IsDefaultProperty = false, SortBy = "PostalCode", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                if (all || specificProperties.Contains("Population"))
                {
                    customProperties = new List<CustomProperty>();
                    

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 123, CustomProperties =  customProperties, PropertyName = "Population", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Population", TypeName = "Int64", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                }
                
                // This is a single-valued navigation to the state, presented as an autocomplete.
                // Its values come from GetAll, are shown by Name and are stored as GuidState. The
                // custom properties give the inverse name "secGeoCities", the filter path
                // secGeoState.GuidState and the target set secGeoStates.
                if (all || specificProperties.Contains("secGeoState"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name="Fk", Value="secGeoCities"});
					customProperties.Add(new CustomProperty { Name="FiltrablePropertyPathName", Value="secGeoState.GuidState"});
					customProperties.Add(new CustomProperty { Name="BusinessObjectSetName", Value="secGeoStates"});

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 124, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secGeoState", BusinessObjectSet = "secGeoStates", PropertyNavigationKey = "GuidState", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.Autocomplete, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidState", CustomProperties =  customProperties, PropertyName = "secGeoState", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secGeoState.Name", TypeName = "SOLLAVOCoreSecurityModel.secGeoState", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secGeoStates"});
                }
                // Two one-to-many profile collections point at this city. They differ only in
                // property name and inverse name (secGeoCity versus secGeoCity1), and both filter
                // on GuidUser and sort by FirstName.
                if (all || specificProperties.Contains("secProfiles"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name="Fk", Value="secGeoCity"});
					customProperties.Add(new CustomProperty { Name="FiltrablePropertyPathName", Value="secProfiles.GuidUser"});
					customProperties.Add(new CustomProperty { Name="BusinessObjectSetName", Value="secProfiles"});

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 125, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secProfile", BusinessObjectSet = "secProfiles", CustomProperties =  customProperties, PropertyName = "secProfiles", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secProfiles.FirstName", TypeName = "SOLLAVOCoreSecurityModel.secProfile", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secProfiles"});
                }
                if (all || specificProperties.Contains("secProfiles1"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name="Fk", Value="secGeoCity1"});
					customProperties.Add(new CustomProperty { Name="FiltrablePropertyPathName", Value="secProfiles1.GuidUser"});
					customProperties.Add(new CustomProperty { Name="BusinessObjectSetName", Value="secProfiles"});

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 126, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secProfile", BusinessObjectSet = "secProfiles", CustomProperties =  customProperties, PropertyName = "secProfiles1", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secProfiles1.FirstName", TypeName = "SOLLAVOCoreSecurityModel.secProfile", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secProfiles"});
                }
                // SubCities and ParentCity describe the same self-reference from both ends, and
                // each names the other as its Fk value. SubCities is the many side. ParentCity is
                // the single side, chosen from a simple drop-down fed by GetAll and keyed on
                // GuidCity.
                if (all || specificProperties.Contains("SubCities"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name="Fk", Value="ParentCity"});
					customProperties.Add(new CustomProperty { Name="FiltrablePropertyPathName", Value="SubCities.GuidCity"});
					customProperties.Add(new CustomProperty { Name="BusinessObjectSetName", Value="secGeoCities"});

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 127, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secGeoCity", BusinessObjectSet = "secGeoCities", CustomProperties =  customProperties, PropertyName = "SubCities", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "SubCities.Name", TypeName = "SOLLAVOCoreSecurityModel.secGeoCity", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secGeoCities"});
                }
                if (all || specificProperties.Contains("ParentCity"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name="Fk", Value="SubCities"});
					customProperties.Add(new CustomProperty { Name="FiltrablePropertyPathName", Value="ParentCity.GuidCity"});
					customProperties.Add(new CustomProperty { Name="BusinessObjectSetName", Value="secGeoCities"});

                    p.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition{Order = 128, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secGeoCity", BusinessObjectSet = "secGeoCities", PropertyNavigationKey = "GuidCity", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.SimpleDropDown, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidCity", CustomProperties =  customProperties, PropertyName = "ParentCity", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ParentCity.Name", TypeName = "SOLLAVOCoreSecurityModel.secGeoCity", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secGeoCities"});
                }
                // The list is stored before returning, so the next call takes the cached branch.
                _properties = p;
                return _properties;
            }
            else
            {
                return _properties;
            }
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secGeoCityModel> uiModel)
        {
            // The model is wrapped in event args so OnVirtualLayoutSettings can change or replace
            // it before it goes back through the ref parameter.
            var e = new MyEventArgs<UIModel<secGeoCityModel>>() {UIModel = uiModel};
            OnVirtualLayoutSettings(this, e);
            // When the request's ApiWrapper asks for AllFields, every property is unhidden,
            // overriding the mode-specific hiding done in GetContextModel. Unless the hook
            // replaced the list, this is the cached list, so the change stays on it.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            if (e != null)
            {
                uiModel = e.UIModel;
            }
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secGeoCityModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params Object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // The q value is read only when a Request exists, and a missing or empty q leaves the
            // decoded filter as it is.
            if (Request != null)
                if (!String.IsNullOrEmpty(Request.Query[("q")].ToString()))
                    filter = filter + Request.Query[("q")].ToString();
            // With no context, a new one is built around the ambient My.Context.CurrentContext
            // rather than through GetContextRequest, unlike the fallbacks in GetByJson and
            // GetByKey.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }
            // Paging, ordering and the use mode from GetUseMode are passed through to the business
            // layer; this method does no paging of its own.
            var lstResult = SOLLAVO.Core.Security.BR.secGeoCitiesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            
            secGeoCityModel dataModel = null;
            List<secGeoCityModel> lstModels = new List<secGeoCityModel>();
            // Each result is bound into a fresh model, so the UI model holds models rather than
            // business objects.
            foreach (var d in lstResult)
            {
                dataModel = new secGeoCityModel();
                dataModel.Bind(d);
                lstModels.Add(dataModel);
            }

            // The Show-mode UI model gets the list, and then Showing runs the layout hook. The
            // method returns whatever Showing left in uiModel.
            var uiModel = GetContextModel(UIModelContextTypes.Show, null);
            uiModel.Items = lstModels;
            Showing(ref uiModel);
            
            return uiModel;
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secGeoCityModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params Object[] extraParams)
        {
            // Only the Items of the Show UI model are returned, so the same filter decoding, q
            // appending and layout hook apply on this path too.
            var uimodel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uimodel.Items;
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secGeoCityModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // This overload passes no includes. The overload below passes no context, so
            // GetContextRequest supplies one later.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secGeoCityModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secGeoCityModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secGeoCityModel model = null;
            ControllerEventArgs<secGeoCityModel> e = null;
            // Dashes become slashes. bid is read only when dec is false, where
            // Utils.GetPropertyKey turns it into the Guid text.
            string bid = id.Replace("-", "/");
            bool canceled = false; secGeoCityModel preloadedItem = null;
            if (e != null)
            {
                canceled = e.Cancel;
                preloadedItem = e.Item;
            }
            if (!canceled && preloadedItem == null)
            {
                Guid Id = Guid.Empty;
                // When dec is true, id is parsed directly as a Guid; otherwise the key is first
                // resolved through Utils.GetPropertyKey. Either way, a value the Guid constructor
                // cannot accept makes it throw, and the exception is not caught here.
                if (dec)
                {
                    Id = new Guid(id);
                }
                else
                {
                    Id = new Guid(Utils.GetPropertyKey(bid, null));
                }

                model = new secGeoCityModel();
                
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                
                // includes is passed through to the business layer. A missing record returns null
                // to the caller instead of an empty model.
                SOLLAVO.Core.Security.BusinessObjects.secGeoCity bol = SOLLAVO.Core.Security.BR.secGeoCitiesBR.Instance.GetByKey(Id, GetUseMode(), contextRequest, includes);
                if (bol != null) model.Bind(bol);
                else return null;
            }
            else
            {
                model = preloadedItem;
            }
            // IsNew is cleared because the record came from the business layer rather than from
            // user input.
            model.IsNew = false;
            
            return model;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secGeoCityModel> GetContextModel(UIModelContextTypes formMode, secGeoCityModel model)
        {
            // Shorthand with decript false and no id, the values GetProperties receives when it
            // builds the list.
            return GetContextModel(formMode, model, false, null);
        }
        
        private ControllerEventArgs<secGeoCityModel> e = null;
        
        /// <summary>
        /// The cache is filled by the first GetProperties call on this instance and returned by
        /// every later one.
        /// </summary>
        private List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;
        
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secGeoCityModel> GetContextModel(UIModelContextTypes formMode, secGeoCityModel model, bool decript, Guid? id)
        {
            // A fresh UIModel is built on each call and given the fixed identifiers (entity, set,
            // area, controller, key property) that tie it to this controller's routes.
            UIModel<secGeoCityModel> menu = new UIModel<secGeoCityModel>(true, "secGeoCities");

            menu.UseMode = GetUseMode();
            menu.Controller = this;
            menu.OverrideApp = GetOverrideApp(null);
            
            menu.ContextType = formMode;
            menu.Id = "secGeoCity";
            menu.ModuleKey = "SOLLAVOCoreSecurity";
            menu.ModuleNamespace = "SOLLAVO.Core.Security";
            menu.EntityKey = "secGeoCity";
            menu.EntitySetName = "secGeoCities";
            menu.AreaAction = "SOLLAVOCoreSecurity";
            menu.ControllerAction = "secGeoCities";
            menu.PropertyKeyName = "GuidCity";
            // Properties is the shared cached list, not a copy, so the IsHidden changes made in
            // the switch below stay on it for later calls on the same instance.
            menu.Properties = GetProperties(menu, decript, id);
            // The default list ordering is UpdatedDate ascending, so the oldest change comes
            // first.
            menu.SortBy = "UpdatedDate";
            menu.SortDirection = UIModelSortDirection.Ascending;           
           
            
            switch (formMode)
            {
                case UIModelContextTypes.Create:
                    // Create first unhides every property except one literally named "Id" and the
                    // foreign keys. It then passes to SetHide the names of system properties other
                    // than the key, here Bytes, CreatedDate and UpdatedDate; GuidCity, unhidden by
                    // the first pass, is not among them.
                    menu.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    menu.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => menu.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Update:
                    // Update unhides every property that is not the key, not a foreign key and not
                    // named "Id". A definition with no SystemProperty counts as not the key, so
                    // ordinary fields become visible, while GuidCity, GuidState and GuidParent
                    // keep their earlier state.
                    menu.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                case UIModelContextTypes.GenericManager:
                    break;
                case UIModelContextTypes.ManagerPopup:
                    break;
                case UIModelContextTypes.Show:
                    // Show unhides only Name, UpdatedDate and GuidCity and hides nothing. Each is
                    // checked for presence first because a list limited by specificProperties may
                    // lack it.
                    if (menu.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                        menu.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }
                    if (menu.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        menu.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (menu.Properties.Find(p => p.PropertyName == "GuidCity") != null)
                    {
                        menu.Properties.Find(p => p.PropertyName == "GuidCity").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.Manager:
                    break;
                default:
                    break;
            }
            // SetDefaultProperties runs last, after the mode-specific visibility changes.
            SetDefaultProperties(menu);
            return menu;
        }
        
    }
}
