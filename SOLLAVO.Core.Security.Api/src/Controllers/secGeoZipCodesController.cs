/*
 * Exposes geographic zip code records through an ASP.NET Core controller, converting request
 * models to business objects and passing create, update, delete, count and query calls to
 * secGeoZipCodesBR.Instance. Results go back through ResolveApiResponse, or through plain Content
 * or Json results when IsRESTRequest is false. It also builds UI metadata. GetProperties builds
 * the property definitions and caches them in the instance field _properties. GetContextModel
 * wraps them in a UIModel and changes their visibility for each form mode. GetByForShow runs a
 * query, binds each result into a model and passes the UIModel through Showing so layout hooks can
 * adjust it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Api.Models;
using M = SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models.secGeoZipCodes;
namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The [area] and [controller] route tokens resolve to the area name and the class name without
    /// its "Controller" suffix, so actions live under "SOLLAVOCoreSecurity/secGeoZipCodes".
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secGeoZipCodesController : SOLLAVO.Core.Api.Controllers.ControllerBase<secGeoZipCodeModel>
    {

        /// <summary>
        /// This and the next four hook overrides have empty bodies, so the base class's
        /// filter-showing, export, download, showing and UI-settings events add nothing for this
        /// entity.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secGeoZipCodeModel>> e)
        {

        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secGeoZipCodeModel>> e)
        {

        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secGeoZipCodeModel>> e)
        {

        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secGeoZipCodeModel>> e)
        {

        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secGeoZipCodeModel>> e)
        {

        }
        /// <summary>
        /// Returns the ValidResult already computed on the event args, so the base authorization
        /// decision stands unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }
        /// <summary>
        /// Creates one record and shapes the response from data.ReturnType: null gives a success
        /// response with no data, "key" gives only the new model's Id, and any other non-null value
        /// gives the whole model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secGeoZipCodeModel> data, ContextRequest contextRequest)
        {
            var _model = secGeoZipCodesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                // The output model is built from the object returned by Create, not from the
                // submitted item, so values the business layer assigned during creation show up in
                // the response.
                var _out = new secGeoZipCodeModel(_model);
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, _out.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, _out);
                }
            }
            else
            {
                return ResolveApiResponse("success", null, null, null);
            }
        }
        /// <summary>
        /// Converts every item before making a single CreateBulk call; the response never carries
        /// data, whatever ReturnType says, and an empty Items list still reaches CreateBulk as an
        /// empty list.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secGeoZipCodeModel> data, ContextRequest contextRequest)
        {
            var list = new List<M.secGeoZipCode>();
            foreach (var m in data.Items)
            {
                list.Add(m.GetBusinessObject());
            }

            secGeoZipCodesBR.Instance.CreateBulk(list, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Thin pass-through so the overridable API entry point and the local GetByJson share
            // one implementation.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // If any of the context, its Company or its User is missing, the caller's context is
            // discarded completely and replaced with the one GetContextRequest builds.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            // Non-REST callers see exceptions from GetByJsonBase propagate. REST callers get a
            // fixed JSON error object with type, errorKey and message, and the exception details
            // are not included.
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
                    return Json(new { type = "error", errorKey = "exception", message = "An error occurred while processing the request." });
                }
            }
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // Counts the records that match the filter string and returns the number as the
            // success payload.
            var _models = secGeoZipCodesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, _models);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec: true makes GetByKey parse id directly as a Guid, so a malformed id throws a
            // FormatException. A key that is not found yields a null model, which is still
            // returned with "success".
            var _models = GetByKey(id, contextRequest, dec: true);
            return ResolveApiResponse("success", null, null, _models);
        }
        #region Delete
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secGeoZipCodeModel> models, ContextRequest contextRequest)
        {
            // Conversion to business objects happens before the try block, so an exception from
            // GetBusinessObject is not turned into the error responses below.
            var list = new List<M.secGeoZipCode>();
            foreach (var m in models)
            {
                list.Add(m.GetBusinessObject());
            }
            try
            {
                // The whole list goes to the business layer in one Delete call, not record by
                // record.
                secGeoZipCodesBR.Instance.Delete(list, contextRequest);
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    // Non-REST callers get the plain text "ok" on success and a JSON-serialized
                    // generic error message on failure, rather than the wrapped API response.
                    return Content("ok");
                }
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                {
                    // The REST error keeps the same generic message as the non-REST branch and
                    // uses errorKey "exception".
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }

        }
        #endregion
        #region Update

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secGeoZipCodeModel> models, ContextRequest contextRequest)
        {
            // As with delete, models are converted outside the try, so only business-layer
            // failures reach the catch below.
            var list = new List<M.secGeoZipCode>();
            foreach (var m in models)
            {
                list.Add(m.GetBusinessObject());
            }
            try
            {
                // When the request names specific properties, each item goes through UpdateAgile
                // instead of Update. CustomQuery and its SpecificProperties must be non-null,
                // otherwise the NullReferenceException lands in the catch and the caller gets the
                // generic error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Items are updated one at a time. If one fails, the items before it have
                    // already been passed to the business layer, but the caller still gets the
                    // error response.
                    foreach (var item in list)
                    {
                        secGeoZipCodesBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else {
                    foreach (var item in list)
                    {
                        secGeoZipCodesBR.Instance.Update(item, contextRequest);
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
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }

        }


        #endregion
        private void Validations(secGeoZipCodeModel model)
        {

        }
        #region Query
        /// <summary>
        /// Returns the context object it receives, unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(Object context)
        {
            return context;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secGeoZipCodeModel> GetAll()
        {
            // Loads every record with an empty filter, sorted ascending by AdminCode1, using a
            // fresh ContextRequest whose only setting is that custom query.
            var list = secGeoZipCodesBR.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "AdminCode1", SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending } });
            var _outList = new List<secGeoZipCodeModel>();
            secGeoZipCodeModel _out = null;
            foreach (var _m in list)
            {
                // Each business object is bound into a new model instance, so the returned list
                // shares no model objects between entries.
                _out = new secGeoZipCodeModel();
                _out.Bind(_m);
                _outList.Add(_out);
            }
            return _outList;
        }
        #endregion

        #region UI
        ControllerEventArgs<secGeoZipCodeModel> e = null;
        /// <summary>
        /// Holds the property definitions built by the first GetProperties call. Later calls return
        /// this same list whatever uiModel, decripted, id or specificProperties they pass.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // allProperties is true when specificProperties is null or empty; otherwise only the
            // names listed are included.
            var allProperties = true;
            if (specificProperties != null && specificProperties.Length > 0)
                allProperties = false;

            var customProperties = new List<CustomProperty>();
            if (_properties == null)
            {
                var _p = new List<PropertyDefinition>();

                // The route or query "id" is turned into a key. Without decripted, dashes become
                // slashes and the value goes through Utils.GetPropertyKey for "GuidZipCode". With
                // decripted and a non-null id, the key is the id's string form.
                string key = GetRouteDataOrQueryParam("id");
                if (key != null)
                {
                    if (!decripted)
                    {
                        key = Utils.GetPropertyKey(key.Replace("-", "/"), "GuidZipCode");
                    }
                    else {
                        if (id != null)
                            key = id.ToString();
                    }
                    
                }

                var includeProperty = true;
                var tbar = false;
                // tbar becomes true only for the Create, Edit and Show context types.
                if (uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Edit
                    || uiModel.ContextType == UIModelContextTypes.Show || uiModel.ContextType == UIModelContextTypes.Edit)
                    tbar = true;
                includeProperty = allProperties;
                // When allProperties is false, specificProperties is known to be non-null, so the
                // short-circuit keeps Contains off a null array. Names must match exactly. For
                // example, {"Lat","PostalCode"} yields only the definitions with Order 108 and
                // 110.
                if (includeProperty || specificProperties.Contains("GuidZipCode"))
                {
                    // Each definition gets its own CustomProperty list, so changes to one
                    // definition's custom properties do not leak into another.
                    customProperties = new List<CustomProperty>();
                    // The key column is required and hidden and is tagged SystemProperties.Id.
                    // GetContextModel depends on that tag to keep it hidden in Create mode and to
                    // treat it as the key in Edit mode.
                    _p.Add(new PropertyDefinition
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidZipCode",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        #region SystemProperty
                        SystemProperty = SystemProperties.Id,
                        #endregion

                        IsDefaultProperty = false,
                        SortBy = "GuidZipCode",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",

                    });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("AdminCode1"))
                {
                    customProperties = new List<CustomProperty>();
                    // AdminCode1 is the only definition with IsDefaultProperty set. It is also the
                    // column GetAll sorts by and one of the two that Browse mode unhides.
                    _p.Add(new PropertyDefinition
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "AdminCode1",
                        MaxLength = 10,
                        Nullable = true,
         
                        IsDefaultProperty = true,
                        SortBy = "AdminCode1",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",

                    });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("AdminCode2"))
                {
                    customProperties = new List<CustomProperty>();
                    _p.Add(new PropertyDefinition
                    {
                        Order = 102,
                        CustomProperties = customProperties,
                        PropertyName = "AdminCode2",
                        MaxLength = 10,
                        Nullable = true,
        
                        IsDefaultProperty = false,
                        SortBy = "AdminCode2",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("AdminCode3"))
                {
                    customProperties = new List<CustomProperty>();
                    _p.Add(new PropertyDefinition
                    {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = "AdminCode3",
                        MaxLength = 10,
                        Nullable = true,
            
                        IsDefaultProperty = false,
                        SortBy = "AdminCode3",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
            
            
                    });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("AdminName1"))
                {
                    customProperties = new List<CustomProperty>();
                    _p.Add(new PropertyDefinition
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "AdminName1",
                        MaxLength = 255,
                        Nullable = true,
            
                        IsDefaultProperty = false,
                        SortBy = "AdminName1",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                            
                    });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("AdminName2"))
                {
                    customProperties = new List<CustomProperty>();
                    _p.Add(new PropertyDefinition
                    {
                        Order = 105,
                        CustomProperties = customProperties,
                        PropertyName = "AdminName2",
                        MaxLength = 255,
                        Nullable = true,
                        
                        IsDefaultProperty = false,
                        SortBy = "AdminName2",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                            
                    });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("AdminName3"))
                {
                    customProperties = new List<CustomProperty>();
                    _p.Add(new PropertyDefinition
                    {
                        Order = 106,
                        CustomProperties = customProperties,
                        PropertyName = "AdminName3",
                        MaxLength = 255,
                        Nullable = true,
            
                        IsDefaultProperty = false,
                        SortBy = "AdminName3",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                            
                    });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Lng"))
                {
                    customProperties = new List<CustomProperty>();
                    // Lng and Lat are nullable Double columns, so MaxLength is left at 0; only the
                    // string columns carry a length limit.
                    _p.Add(new PropertyDefinition
                    {
                        Order = 107,
                        CustomProperties = customProperties,
                        PropertyName = "Lng",
                        MaxLength = 0,
                        Nullable = true,
            
                        IsDefaultProperty = false,
                        SortBy = "Lng",
                        TypeName = "Double",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
            
                    });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("Lat"))
                {
                    customProperties = new List<CustomProperty>();
                    _p.Add(new PropertyDefinition
                    {
                        Order = 108,
                        CustomProperties = customProperties,
                        PropertyName = "Lat",
                        MaxLength = 0,
                        Nullable = true,
            
                        IsDefaultProperty = false,
                        SortBy = "Lat",
                        TypeName = "Double",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
            
                    });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("CountryCode"))
                {
                    customProperties = new List<CustomProperty>();
                    _p.Add(new PropertyDefinition
                    {
                        Order = 109,
                        CustomProperties = customProperties,
                        PropertyName = "CountryCode",
                        MaxLength = 5,
                        Nullable = true,
            
                        IsDefaultProperty = false,
                        SortBy = "CountryCode",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
            
                    });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("PostalCode"))
                {
                    customProperties = new List<CustomProperty>();
                    // PostalCode allows at most 10 characters, the same limit as the AdminCode
                    // columns; the name columns allow 255 and CountryCode allows 5.
                    _p.Add(new PropertyDefinition
                    {
                        Order = 110,
                        CustomProperties = customProperties,
                        PropertyName = "PostalCode",
                        MaxLength = 10,
                        Nullable = true,

                        IsDefaultProperty = false,
                        SortBy = "PostalCode",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                            
                    });
                }
                includeProperty = allProperties;
                if (includeProperty || specificProperties.Contains("PlaceName"))
                {
                    customProperties = new List<CustomProperty>();
                    _p.Add(new PropertyDefinition
                    {
                        Order = 111,
                        CustomProperties = customProperties,
                        PropertyName = "PlaceName",
                        MaxLength = 255,
                        Nullable = true,

                        IsDefaultProperty = false,
                        SortBy = "PlaceName",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                            
                    });
                }
                // Stores the list just built. Since GetContextModel changes IsHidden on these same
                // objects, visibility changes made for one form mode carry over to later calls on
                // this instance.
                _properties = _p;
                return _properties;
            }
            else
                return _properties;
            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secGeoZipCodeModel> uiModel)
        {
            // Wraps the model in event args so OnVirtualLayoutSettings can change it or replace it
            // before visibility overrides are applied.
            var e = new MyEventArgs<UIModel<secGeoZipCodeModel>> { UIModel = uiModel };
            OnVirtualLayoutSettings(this, e);

            if (ContextRequest != null && ContextRequest.ApiWrapper != null)
            {
                // When the API wrapper asks for all fields, every property is unhidden, including
                // the GuidZipCode key that is hidden by default.
                if (ContextRequest.ApiWrapper.AllFields)
                    e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            // e.UIModel is copied back through the ref parameter, so a hook that swapped in a
            // different model is what the caller sees.
            if (e != null)
                uiModel = e.UIModel;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secGeoZipCodeModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // For example, a filter of "a%3D1" decodes to "a=1", and a "q" value of "X" makes it
            // "a=1X".
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

            // A missing context is replaced by a new one that carries only
            // My.Context.CurrentContext. GetByJson instead fills a missing context from
            // GetContextRequest().
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }
            // Paging, ordering and extra parameters go to the business layer unchanged, together
            // with the controller's current use mode.
            var _models = secGeoZipCodesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secGeoZipCodeModel _m = null;
            var lst = new List<secGeoZipCodeModel>();
            foreach (var item in _models)
            {
                _m = new secGeoZipCodeModel();
                _m.Bind(item);
                lst.Add(_m);
            }

            // Results are placed in a Browse-mode UI model, so AdminCode1 and GuidZipCode are
            // unhidden before Showing runs the layout hook.
            var uiModel = GetContextModel(UIModelContextTypes.Browse, null);
            uiModel.Items = lst;

            Showing(ref uiModel);
            return uiModel;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secGeoZipCodeModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Returns only the bound items, but still pays for building the Browse UI model and
            // running the Showing hook.
            var _uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return _uiModel.Items;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secGeoZipCodeModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Delegates with no includes, letting the business layer decide which related data to
            // load.
            return GetByKey(id, null, contextRequest, dec);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secGeoZipCodeModel GetByKey(string id, string includes, bool dec)
        {
            // Delegates with a null context; the three-parameter overload then builds one with
            // GetContextRequest().
            return GetByKey(id, includes, null, dec);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secGeoZipCodeModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secGeoZipCodeModel model = null;

            // This local starts null and is never reassigned, so cancel stays false and
            // modelToSearch stays null, and the lookup branch below is the one that runs.
            ControllerEventArgs<secGeoZipCodeModel> e = null;
            // A null id throws here. Dashes are turned back into slashes only for the encoded
            // path. When dec is true the raw id is parsed as a Guid.
            var idb = id.Replace("-", "/");

            var cancel = false;
            secGeoZipCodeModel modelToSearch = null;
            if (e != null)
            {
                cancel = e.Cancel;
                modelToSearch = e.Item;
            }
            if (!cancel && modelToSearch == null)
            {
                var guid = Guid.Empty;
                if (dec)
                {
                    guid = new Guid(id);
                }
                else
                {
                    // With dec false, the id is decoded through Utils.GetPropertyKey with no
                    // property name before being parsed; a result that is not a valid Guid throws
                    // FormatException.
                    guid = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(idb, null));
                }
                model = new secGeoZipCodeModel();
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                // Returns null when no record has that key. Otherwise the bound model is marked
                // IsNew = false so callers treat it as an existing record.
                var _model = secGeoZipCodesBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);
                if (_model != null)
                    model.Bind(_model);
                else return null;
            }
            else model = modelToSearch;
            model.IsNew = false;
            return model;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secGeoZipCodeModel> GetContextModel(UIModelContextTypes formMode, secGeoZipCodeModel model)
        {
            // Public-facing overload: no decrypted key or id, so GetProperties falls back to
            // reading and encoding "id" from the route or query.
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secGeoZipCodeModel> GetContextModel(UIModelContextTypes formMode, secGeoZipCodeModel model, bool decript, Guid? id)
        {
            // Fixes the entity, module, area and controller identifiers, and names GuidZipCode as
            // the key property the UI uses.
            var uiModel = new UIModel<secGeoZipCodeModel>(true, "secGeoZipCodes");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;

            uiModel.Id = "secGeoZipCode";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secGeoZipCode";
            uiModel.EntitySetName = "secGeoZipCodes";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secGeoZipCodes";
            uiModel.PropertyKeyName = "GuidZipCode";
            // If the cache is still empty, this fills it with all twelve definitions. If an
            // earlier call cached a subset, that subset is what every mode works with.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            switch (formMode)
            {
                case UIModelContextTypes.Edit:

                    // Edit unhides every property except one named "Id" and foreign keys, then
                    // hides the system properties other than the Id-tagged key through SetHide.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Create:
                    // Create unhides everything except the Id-tagged key, foreign keys and a
                    // property named "Id", so GuidZipCode stays hidden while the data columns
                    // become editable.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;
                case UIModelContextTypes.Copy:
                    break;
                case UIModelContextTypes.Show:
                    break;
                case UIModelContextTypes.Browse:
                    // Browse unhides AdminCode1 and the GuidZipCode key, each only if
                    // GetProperties produced it. Copy, Show and Delete leave visibility as it is.
                    if (uiModel.Properties.Find(p => p.PropertyName == "AdminCode1") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "AdminCode1").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidZipCode") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidZipCode").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.Delete:
                    break;
            }
            SetDefaultProperties(uiModel);
            return uiModel;
        }
        #endregion
    }
}
