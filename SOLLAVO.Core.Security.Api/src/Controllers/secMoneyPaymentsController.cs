/*
 * Exposes create, bulk create, read, count, update and delete endpoints for secMoneyPayment
 * records, and builds the property and UI metadata used to display them. Each API method turns
 * incoming models into business objects with GetBusinessObject and hands them to the
 * secMoneyPaymentsBR singleton, then wraps the outcome with ResolveApiResponse, Content or Json
 * depending on IsRESTRequest. Read paths run the other way: BR entities are bound into
 * secMoneyPaymentModel instances, and list reads are wrapped in a UIModel built by
 * GetContextModel. GetContextModel takes its property definitions from GetProperties, which fills
 * the _properties cache on its first call and returns that cached list on every later call.
 */
namespace SOLLAVO.Core.Security.Api.Controllers
{
    using SOLLAVO.Core.Api;
    using SOLLAVO.Core.Api.Controllers;
    using SOLLAVO.Core.Api.Models;
    using SOLLAVO.Core.Data;
    using SOLLAVO.Core.Entities;
    using SOLLAVO.Core.My;
    using SOLLAVO.Core.Security.Api.Models.secMoneyPayments;
    using SOLLAVO.Core.Security.BR;
    using SOLLAVO.Core.Security.BusinessObjects;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Primitives;
    using SOLLAVO.Core;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Web;

    /// <summary>
    /// Controller class for the module PaymentType
    /// </summary>	
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secMoneyPaymentsController : SOLLAVO.Core.Api.Controllers.ControllerBase<secMoneyPaymentModel>
    {
        SOLLAVO.Core.Api.ControllerEventArgs<secMoneyPaymentModel> e = null;
        /// <summary>
        /// Cache of property definitions for this controller instance. It is filled by the first
        /// GetProperties call and returned unchanged by all later calls, so the first call's
        /// specificProperties decide which definitions exist from then on.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        #region Events Code
        #region Filter Events
        /// <summary>
        /// The filter, export, show and layout hooks below have empty bodies, so these events add
        /// nothing beyond what the base controller does.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secMoneyPaymentModel>> e)
        {
        }

        #endregion  Filter Events
        #region Export Events
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secMoneyPaymentModel>> e)
        {
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secMoneyPaymentModel>> e)
        {
        }

        #endregion  Export Events
        #region  Show Event
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secMoneyPaymentModel>> e)
        {
        }
        #endregion Show Event
        #region Layout Events
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secMoneyPaymentModel>> e)
        {
        }

        #endregion  Layout Events
        #region Authorization Event
        /// <summary>
        /// Passes the authorization outcome already held in the event args through unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        { 
            return e.ValidResult;
        }

        #endregion Authorization Event
        #endregion Events Code

        #region Api
        #region API Methods

        #region Create
        /// <summary>
        /// The model is converted to a business object before the BR Create call. The entity that
        /// Create returns is wrapped in a new model, so values set during creation can reach the
        /// response.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secMoneyPaymentModel> data, ContextRequest contextRequest)
        {
            var secMoneyPayment = SOLLAVO.Core.Security.BR.secMoneyPaymentsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null)
            {
                var returnModel = new secMoneyPaymentModel(secMoneyPayment);
                // The ReturnType value picks the payload. "key" returns only the new Id, any other
                // non-null value returns the whole model, and null returns a success response with
                // no payload.
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, returnModel.Id);
                else
                    return ResolveApiResponse("success", null, null, returnModel);
            }
            else
                    return ResolveApiResponse("success", null, null, null);
        }

        
        #endregion

        #region Create Bulk
        /// <summary>
        /// Every item is converted before the single CreateBulk call. If any conversion throws,
        /// nothing is passed to the BR, and the success response carries no data.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secMoneyPaymentModel> data, ContextRequest contextRequest)
        {
            var secMoneyPaymentes = new List<secMoneyPayment>();

            foreach (var item in data.Items)
            {
                secMoneyPaymentes.Add(item.GetBusinessObject());
            }
            SOLLAVO.Core.Security.BR.secMoneyPaymentsBR.Instance.CreateBulk(secMoneyPaymentes, contextRequest);

            return ResolveApiResponse("success", null, null, null);
        }
        #endregion

        #region Get By Json
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // The override only forwards to GetByJson so that the context-request repair and REST
            // error handling below apply.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A request missing its company or user is replaced as a whole by GetContextRequest,
            // not patched field by field.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            if (!IsRESTRequest)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            try
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            catch (Exception)
            {

                // Exceptions are turned into a JSON error only for REST requests. Other requests
                // let them propagate to the caller. A generic message is placed in msg; exception
                // details are not returned.
                return Json(new
                {
                    status = "error",
                    error = "exception",
                    msg = "An unexpected error occurred."
                });
            }
        }
        #endregion

        #region Get By Count
        /// <summary>
        /// The filter string goes straight to the BR count, and the count is returned as the
        /// success payload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            var result = SOLLAVO.Core.Security.BR.secMoneyPaymentsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, result);
        }
        #endregion

        #region Get By Key
        /// <summary>
        /// Passing true as dec makes GetByKey parse the id directly as a Guid. When no record
        /// matches, the payload is null but the status is still "success".
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            var result = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, result);
        }
        #endregion

        #region Delete
        /// <summary>
        /// Models are converted outside the try block, so a failing conversion escapes this method
        /// instead of producing an error response.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secMoneyPaymentModel> models, ContextRequest contextRequest)
        {

            var secMoneyPayments = new List<secMoneyPayment>();

            foreach (var model in models)
            {
                secMoneyPayments.Add(model.GetBusinessObject());
            }
            try
            {
                // All records go to the BR in one Delete call.
                SOLLAVO.Core.Security.BR.secMoneyPaymentsBR.Instance.Delete(secMoneyPayments, contextRequest);
                // REST callers get a ResolveApiResponse success, while other callers get the plain
                // text "ok".
                if (IsRESTRequest)
                {

                    return ResolveApiResponse("success", null, null, null);
                }
                else
                    return Content("ok");

            }
            catch (Exception exc)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                else
                    return Json(exc.ToString());
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// As in delete, conversion happens before the try block, and the BR is called once per
        /// record.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secMoneyPaymentModel> models, ContextRequest contextRequest)
        {
            var secMoneyPayments = new List<secMoneyPayment>();

            foreach (var model in models)
            {
                secMoneyPayments.Add(model.GetBusinessObject());
            }
            try
            {
                // When the request names specific properties, UpdateAgile is used for each record,
                // and a full Update is used otherwise. If one record throws, the loop stops there
                // and the records already handled stay passed to the BR.
                if(contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach(var item in secMoneyPayments)
                    {
                        SOLLAVO.Core.Security.BR.secMoneyPaymentsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (var item in secMoneyPayments)
                    {
                        SOLLAVO.Core.Security.BR.secMoneyPaymentsBR.Instance.Update(item, contextRequest);
                    }
                }
                
                if (IsRESTRequest)
                {

                    return ResolveApiResponse("success", null, null, null);
                }
                else
                    return Content("ok");

            }
            catch (Exception exc)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An unexpected error occurred.", null);
                else
                    return Json(exc.ToString());
            }
        }
        #endregion
        #region Others Methodss
        private void Validations(secMoneyPaymentModel model)
        {
            
        }

        #endregion        
        #endregion API Methods	

        #endregion  Api

        #region Methods
        #region Authorization
        /// <summary>
        /// Returns the given context object unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }
        #endregion Authorized Methods

        #region GetProperties
        /// <summary>
        /// Get all secMoneyPayment models.
        /// </summary>
        /// <returns>The model list.</returns>
    
        [ApiExplorerSettings(IgnoreApi = true)]
       
        public List<secMoneyPaymentModel> GetAll()
        {
            // Loads every record with an empty filter and a fresh ContextRequest whose query sorts
            // by Name ascending. It does not use the current request's context.
            List<secMoneyPayment> paymentTypeModels = SOLLAVO.Core.Security.BR.secMoneyPaymentsBR.Instance.GetBy("",
                new ContextRequest()
                {
                    CustomQuery = new CustomQuery() { OrderBy = "Name", SortDirection = SortDirection.Asc }

                });

            var paymentTypeModelList = new List<secMoneyPaymentModel>();
            secMoneyPaymentModel paymentTypeModel = null;

            // Each entity is bound into a new model, so the returned list keeps the BR's Name
            // order.
            foreach (secMoneyPayment paymentType in paymentTypeModels)
            {
                paymentTypeModel = new secMoneyPaymentModel();
                paymentTypeModel.Bind(paymentType);
                paymentTypeModelList.Add(paymentTypeModel);
            }
            return paymentTypeModelList;
        }

        /// <summary>
        /// Short form used by the base class. It means not decrypted and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }
        /// <summary>
        /// Builds one PropertyDefinition per field, in Order 100 to 104 and then 111. For example,
        /// specificProperties {"Name", "UpdatedDate"} gives a two-item list, Name (100) and
        /// UpdatedDate (111), while null or an empty array gives all six.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            var allProperties = true;

            // allProperties stays true for null or empty input. Each check below tests it before
            // calling Contains, so a null array is never searched.
            if (specificProperties != null && specificProperties.Length > 0)
                allProperties = false;
            List<CustomProperty> custom = new List<CustomProperty>();
            // The whole block runs only while the cache is empty. Once it is filled, the arguments
            // no longer change the result.
            if (_properties == null)
            {
                List<PropertyDefinition> _localProperties = new List<PropertyDefinition>();

                string _id = GetRouteDataOrQueryParam("id");
                if( _id != null)
                {
                    if(!decripted)
                        _id = Utils.GetPropertyKey(_id.Replace("-", "/"), "GuidPaymentType");
                    else
                        if (id.HasValue)
                            _id = id.Value.ToString();
                }

                bool includeProperty = true;
                bool _formContext = false;

                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Add || uiModel.ContextType == UIModelContextTypes.Show)
                    _formContext = true;

                includeProperty = allProperties;
                // Name is the default display property: nullable, up to 255 characters, and
                // sortable by itself.
                if (includeProperty || specificProperties.Contains("Name"))
                {
                    custom = new List<CustomProperty>();
                    _localProperties.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = custom,
                        PropertyName = "Name",
                        MaxLength = 255,
                        Nullable = true,
                        IsDefaultProperty = true,
                        SortBy = "Name",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                // NameKey is required and limited to 50 characters.
                if (includeProperty || specificProperties.Contains("NameKey"))
                {
                    custom = new List<CustomProperty>();
                    _localProperties.Add(new PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = custom,
                        PropertyName = "NameKey",
                        MaxLength = 50,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "NameKey",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                // GuidPaymentType is the hidden row key, marked by KeyUniqueIdentifierRow.
                // GetContextModel finds the key through this marker when it sets visibility.
                if (includeProperty || specificProperties.Contains("GuidPaymentType"))
                {
                    custom = new List<CustomProperty>();
                    _localProperties.Add(new PropertyDefinition()
                    {
                        Order = 102,
                        CustomProperties = custom,
                        PropertyName = "GuidPaymentType",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.KeyUniqueIdentifierRow,
                        IsDefaultProperty = false,
                        SortBy = "GuidPaymentType",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                // Bytes is an Int32 tagged with the LENGTH system property.
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    custom = new List<CustomProperty>();
                    _localProperties.Add(new PropertyDefinition()
                    {
                        Order = 103,
                        CustomProperties = custom,
                        PropertyName = "Bytes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.LENGTH,
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                includeProperty = allProperties;
                // CreatedDate carries the CreatedDate system property and is nullable.
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    custom = new List<CustomProperty>();
                    _localProperties.Add(new PropertyDefinition()
                    {
                        Order = 104,
                        CustomProperties = custom,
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

                includeProperty = allProperties;
                // UpdatedDate is flagged both as IsUpdatedDate and with the UpdatedDate system
                // property. It is also the default sort column set in GetContextModel.
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    custom = new List<CustomProperty>();
                    _localProperties.Add(new PropertyDefinition()
                    {
                        Order = 111,
                        CustomProperties = custom,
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
                // The cached list is the same object handed to every UIModel. Visibility changes
                // made on a UIModel's properties therefore change these shared definitions too.
                _properties = _localProperties;
                return _properties;
            }
            else
                return _properties;
        }
        #endregion

        #region Show Event
        /// <summary>
        /// Runs the layout-settings hook on the built model. The event's UIModel is then copied
        /// back through ref, so the hook may replace the model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secMoneyPaymentModel> uiModel)
        {
            var e = new MyEventArgs<UIModel<secMoneyPaymentModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, e);
            // When the API wrapper asks for all fields, every property is un-hidden after the
            // layout hook has run, which overrides any hiding it applied.
            if (e != null && ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            if (e != null)
            {
                uiModel = e.UIModel;
            }
        }
        #endregion  Show Event

        #region BY - GetBy
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secMoneyPaymentModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy,
            string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // A non-empty "q" query parameter is appended to the supplied filter. The combined
            // filter is then URL-decoded once before it is passed to the BR.
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            // Without a context request, a new one is created that carries only the current
            // context.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }
            // The BR query also receives the controller's use mode. Paging and ordering are passed
            // through unchanged.
            List<secMoneyPayment> secMoneyPayments = SOLLAVO.Core.Security.BR.secMoneyPaymentsBR
                .Instance.GetBy(HttpUtility.UrlDecode(filter), pageSize, page,
                orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secMoneyPaymentModel model = null;
            var models = new List<secMoneyPaymentModel>();

            foreach (var secMoneyPayment in secMoneyPayments)
            {
                model = new secMoneyPaymentModel();
                model.Bind(secMoneyPayment);
                models.Add(model);
            }

            // Results are always presented in ListView context, so the ListView visibility rules
            // in GetContextModel apply before Showing runs.
            UIModel<secMoneyPaymentModel> uiModel = GetContextModel(UIModelContextTypes.ListView, null);
            uiModel.Items = models;
            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Runs the full list-view path, including the layout hook, and returns only the items.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secMoneyPaymentModel> GetBy(string filter, int? pageSize, int? page, string orderBy,
            string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            UIModel<secMoneyPaymentModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }
        #endregion

        #region By Key - GetByKey
        /// <summary>
        /// Overload without includes, so the BR loads no related data.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMoneyPaymentModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMoneyPaymentModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Finds one record by key and returns it as a bound model with IsNew set to false, or
        /// returns null when the BR finds nothing.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secMoneyPaymentModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secMoneyPaymentModel model = null;
            ControllerEventArgs<secMoneyPaymentModel> e = null;

            // Dashes in the incoming id become slashes before Utils.GetPropertyKey reads it. This
            // prepared form is used only when dec is false.
            var realId = id.Replace("-", "/");

            var cancel = false;
            secMoneyPaymentModel _item = null;
            if (e != null)
            {
                cancel = e.Cancel;
                _item = e.Item;
            }

            if (!cancel && _item == null)
            {
                var intId = Guid.Empty;

                // With dec true the raw id must already be a Guid string, so new Guid throws
                // FormatException on anything else.
                if (dec)
                {
                    intId = new Guid(id);
                }
                else
                {
                    // With dec false, the decoded key must itself parse as a Guid. Otherwise new
                    // Guid throws here, before any BR call.
                    intId = new Guid(Utils.GetPropertyKey(realId));
                }

                model = new secMoneyPaymentModel();

                // The context request is resolved only after the id has been parsed, so a
                // malformed id fails without touching the request context.
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }

                var secMoneyPayment = SOLLAVO.Core.Security.BR.secMoneyPaymentsBR
                    .Instance.GetByKey(intId, GetUseMode(), contextRequest, includes);

                if (secMoneyPayment != null)
                    model.Bind(secMoneyPayment);
                else
                    return null;
            }
            else
            {
                model = _item;
            }

            // A model returned from this method is always marked as existing, so later saves treat
            // it as an update rather than a create.
            model.IsNew = false;

            return model;
        }
        #endregion By Key - GetByKey

        #region Model Context
        /// <summary>
        /// Public-facing overload with no decryption and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secMoneyPaymentModel> GetContextModel(UIModelContextTypes formMode, secMoneyPaymentModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }
        /// <summary>
        /// Builds the UIModel for the given form mode. It sets the module and entity names, the key
        /// property and the default sort, and then adjusts property visibility for that mode before
        /// applying defaults.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secMoneyPaymentModel> GetContextModel(UIModelContextTypes formMode,
            secMoneyPaymentModel model, bool decript, Guid? id)
        {
            UIModel<secMoneyPaymentModel> uiModel = new UIModel<secMoneyPaymentModel>(true, "secMoneyPayments");

            #region Main
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secMoneyPayment";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secMoneyPayment";
            uiModel.EntitySetName = "secMoneyPayments";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secMoneyPayments";
            uiModel.PropertyKeyName = "GuidPaymentType";
            // These are the cached definitions from GetProperties, so the visibility changes in
            // the switch below act on shared objects.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // Lists sort by last update, newest first, unless a caller changes these values.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descendant;
            #endregion Main

            switch (formMode)
            {
                case UIModelContextTypes.Add:
                    // The first step un-hides every non-Id, non-foreign-key property. SetHide is
                    // then called for the row key only, so the row key is the only property
                    // left hidden.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty == SystemProperties.KeyUniqueIdentifierRow).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;

                case UIModelContextTypes.Edit:
                    // Edit un-hides every property except the row key, foreign keys and any
                    // property named "Id". The row key's hidden flag is left as it is.
                    uiModel.Properties.Where(p => !(p.SystemProperty == SystemProperties.KeyUniqueIdentifierRow)
                      && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;

                case UIModelContextTypes.Show:
                    // Show, Export and Unknown leave each property's hidden flag as it already
                    // stands.
                    break;

                case UIModelContextTypes.Export:
                    break;

                case UIModelContextTypes.ListView:
                    // ListView shows only Name, UpdatedDate and the row key. Each property is
                    // un-hidden only if it exists in the cached list, because a restricted first
                    // GetProperties call may have left it out.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidPaymentType") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidPaymentType").IsHidden = false;
                    }
                    break;

                case UIModelContextTypes.Unknown:
                    break;

                default:

                    break;
            }

            // Defaults are applied after the mode-specific visibility, so anything
            // SetDefaultProperties sets wins over the switch above.
            SetDefaultProperties(uiModel);

            return uiModel;
        }
        
        #endregion Model Conext


        #endregion Methods
    }

}
