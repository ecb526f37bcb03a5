/*
 * Serves invoice payment records over an MVC/REST controller and hands all persistence to the
 * secInvoicePaymentsBR singleton. Incoming models become business objects through
 * GetBusinessObject, and results come back into models through Bind. Create, bulk create, count,
 * get-by-key, update and delete wrap their outcome with ResolveApiResponse, and some of them fall
 * back to plain content or JSON when IsRESTRequest is false. For the UI, GetProperties builds the
 * property definitions once and caches them in _properties. GetContextModel puts those definitions
 * into a UIModel and sets which fields are visible for each form mode. GetByForShow loads a
 * filtered page, wraps it in a GridSearch UIModel and passes it through Showing so the layout hook
 * can adjust it.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Collections.Generic;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Api.Models;
using static SOLLAVO.Core.Api.WebConfig;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Security.Api.Models.secInvoicePayments;
using System.Xml.Serialization;
using SOLLAVO.Core.Security.Api;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core;
using Newtonsoft.Json;
using SOLLAVO.Core.Api.Models;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Because the route is "[area]/[controller]", these actions are reached under
    /// "SOLLAVOCoreSecurity/secInvoicePayments". The base
    /// ControllerBase&lt;secInvoicePaymentModel&gt; calls the protected overrides below, and this
    /// class uses its helpers such as ResolveApiResponse, IsRESTRequest, GetUseMode and
    /// GetContextRequest.
    /// </summary>
    [ApiController]
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    
    public class secInvoicePaymentsController : SOLLAVO.Core.Api.Controllers.ControllerBase<secInvoicePaymentModel>
    {
        #region " Extended Virtual"
        
        /// <summary>
        /// OnVirtualFilterShowing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secInvoicePaymentModel>> e) { }

        /// <summary>
        /// OnVirtualExportActionsCreated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secInvoicePaymentModel>> e)
        {
        }

        /// <summary>
        /// OnVirtualDownloading
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<secInvoicePaymentModel>> e)
        {
        }

        /// <summary>
        /// OnVirtualShowing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secInvoicePaymentModel>> e) 
        { 
         }

        /// <summary>
        /// OnVirtualUISettings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secInvoicePaymentModel>> e) { }

        /// <summary>
        /// OnAuthorizationBase
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Adds no authorization rule of its own and passes on whatever result the event args
            // already carry, including a null.
            return e.ValidResult;
        }
        #endregion

        #region " Api"
        /// <summary>
        /// Create generic
        /// </summary>
        /// <param name="data"></param>
        /// <param name="contextRequest"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        #region " ApiCreateGen"
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateGen(ApiWrapperCreate<secInvoicePaymentModel> data, My.ContextRequest contextRequest)
        {
            // The model is turned into a business object and created through the business layer.
            // The object that comes back, not the posted model, is the source for anything
            // returned.
            Security.BusinessObjects.secInvoicePayment o = Security.BR.secInvoicePaymentsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // ReturnType picks the response payload. When it is null, the result carries no data.
            // When it is "key", only the new record's Id is sent. Any other value, for example
            // "model", returns the whole model rebuilt from the created object.
            if (data.ReturnType != null)
            {
                secInvoicePaymentModel m = new secInvoicePaymentModel(o);
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse(Result.success.ToString(), null, null, m.Id);
                }
                else
                {
                    return ResolveApiResponse(Result.success.ToString(), null, null, m);
                }
            }
            else
            {
                // No ReturnType was given, so the caller gets only the success status with an
                // empty payload.
                return ResolveApiResponse(Result.success.ToString(), null, null, null);
            }
        }
        #endregion
        
        /// <summary>
        /// Create bulk generic
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        #region " ApiCreateBulk"
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiCreateBulkGen(ApiWrapperCreate<secInvoicePaymentModel> data, My.ContextRequest contextRequest)
        {
            // All posted items are converted first and then sent in one CreateBulk call. A
            // conversion exception therefore stops the request before anything is passed to the
            // business layer.
            List<Security.BusinessObjects.secInvoicePayment> l = new List<Security.BusinessObjects.secInvoicePayment>();
            foreach (secInvoicePaymentModel m in data.Items)
            {
                l.Add(m.GetBusinessObject());
            }
            // Nothing is returned per item; the response is a bare success status.
            secInvoicePaymentsBR.Instance.CreateBulk(l, contextRequest);
            return ResolveApiResponse(Result.success.ToString(), null, null, null);
        }
        #endregion

        /// <summary>
        /// Rest api to get by method.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="orderBy"></param>
        /// <param name="orderDir"></param>
        /// <param name="contextRequest"></param>
        /// <param name="extraParams"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        #region " ApiGetByJson"
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, params object[] extraParams)
        {
                // Delegates to GetByJson, which fills in a missing context and handles exceptions
                // for REST calls.
                return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }
        #endregion

        /// <summary>
        /// Rest api to get by method.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="orderBy"></param>
        /// <param name="orderDir"></param>
        /// <param name="contextRequest"></param>
        /// <param name="extraParams"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        #region " GetByJson"
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, params object[] extraParams)
        {
            // If the context lacks a company or a user, it is replaced as a whole by the one from
            // GetContextRequest, not merged field by field.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }
            // Outside REST requests, exceptions from GetByJsonBase propagate to the caller. Only
            // REST requests get the generic error JSON below.
            if (!IsRESTRequest)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            try
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            catch (Exception)
            {
                // The exception detail is dropped, and the client gets a fixed anonymous object
                // with result "error" and errorCode "exception".
                return Json(new { result = "error", errorCode = "exception", developerMessage = "An error occurred while processing the request." });
            }
        }
        #endregion

        /// <summary>
        /// Get count.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="contextRequest"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        #region " ApiGetByCount"
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByCount(string filter, My.ContextRequest contextRequest)
        {
            // The filter string goes straight to the business layer count, and the number is
            // returned as the success payload.
            int retVal = secInvoicePaymentsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse(Result.success.ToString(), null, null, retVal);
        }
        #endregion

        /// <summary>
        /// Rest api to get by key method.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="contextRequest"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        #region " ApiGetByKeyJson"
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiGetByKeyJson(string id, My.ContextRequest contextRequest)
        {
            // Passing true treats id as a plain Guid string, so it is parsed directly instead of
            // being resolved through GetPropertyKey. A missing record gives a success response
            // with a null payload.
            secInvoicePaymentModel c = GetByKey(id, contextRequest, true);
            return ResolveApiResponse(Result.success.ToString(), null, null, c);
        }
        #endregion
        
        /// <summary>
        /// Generic method for delete.
        /// </summary>
        /// <param name="models"></param>
        /// <param name="contextRequest"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        #region "ApiDeleteGen"
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiDeleteGen(List<secInvoicePaymentModel> models, My.ContextRequest contextRequest)
        {
            // Models are converted before the try block, so a failure in GetBusinessObject is not
            // turned into the error response below.
            List<Security.BusinessObjects.secInvoicePayment> l = new List<Security.BusinessObjects.secInvoicePayment>();
            foreach (secInvoicePaymentModel m in models)
            {
                l.Add(m.GetBusinessObject());
            }
            // All objects go to Delete in a single call with the same context.
            try
            {
                secInvoicePaymentsBR.Instance.Delete(l, contextRequest);
                // REST callers get the standard envelope, and other callers get the literal text
                // "ok".
                if (IsRESTRequest)
                {
                    return ResolveApiResponse(Result.success.ToString(), null, null, null);
                }
                return Content("ok");
            }
            catch (Exception)
            {
                // Error reporting mirrors the success path. REST callers get an error envelope
                // with ErrorCode.exception, and others get the message serialized as a JSON
                // string.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse(Result.error.ToString(), ErrorCode.exception.ToString(), "An error occurred while processing the request.", null);
                }
                return Json("An error occurred while processing the request.");
            }
            
        }
        #endregion

        /// <summary>
        /// Generic method for Update.
        /// </summary>
        /// <param name="models"></param>
        /// <param name="contextRequest"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        #region "ApiUpdateGen"
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Microsoft.AspNetCore.Mvc.ActionResult ApiUpdateGen(List<secInvoicePaymentModel> models, My.ContextRequest contextRequest)
        {
            // As in delete, conversion happens outside the try block, so a conversion failure is
            // not reported through the error responses below.
            List<Security.BusinessObjects.secInvoicePayment> l = new List<Security.BusinessObjects.secInvoicePayment>();
            foreach (secInvoicePaymentModel m in models)
            {
                l.Add(m.GetBusinessObject());
            }
            try
            {
                            
                // When the request names specific properties, each object is saved with
                // UpdateAgile, which receives the same context and its property list. Otherwise
                // each object goes through the regular Update. This line sits inside the try, so
                // an exception here, including one from a context without CustomQuery, ends in the
                // error response.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var o in l)
                    {
                        // Objects are saved one at a time. If one throws, the loop stops, and the
                        // objects after it in the list are not processed.
                        secInvoicePaymentsBR.Instance.UpdateAgile(o, contextRequest);
                    }
                }
                else
                {
                    foreach (var o in l)
                    {                        
                        // The same one-by-one order applies here, so an exception partway leaves
                        // any earlier items already passed to Update.
                        secInvoicePaymentsBR.Instance.Update(o, contextRequest);                       
                    }
                }
                
                // The response shapes are the same as in ApiDeleteGen: an envelope for REST calls,
                // and "ok" or a JSON string otherwise.
                if (IsRESTRequest)
                {                
                    return ResolveApiResponse(Result.success.ToString(), null, null, null);
                }
                return Content("ok");
            }
            catch (Exception)
            {            
                if (IsRESTRequest)
                {
                    return ResolveApiResponse(Result.error.ToString(), ErrorCode.exception.ToString(), "An error occurred while processing the request.", null);
                }
                return Json("An error occurred while processing the request.");
            }
            
        }
        #endregion
        
        /// <summary>
        /// Validations
        /// </summary>
        /// <param name="model"></param>
        /// <remarks></remarks>
        private void Validations(secInvoicePaymentModel model)
        {
        }

        #endregion

        #region " Methods"
        /// <summary>
        /// Method Authorization.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns its argument unchanged and performs no check.
            return context;
        }
        #endregion

        #region " Methods MVC"
        /// <summary>
        /// Get all for combos
        /// </summary>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secInvoicePaymentModel> GetAll()
        {
            // Loads every record with an empty filter and a fresh ContextRequest, not the current
            // request's context. The results are sorted ascending by the Bytes property.
            List<Security.BusinessObjects.secInvoicePayment> boList = secInvoicePaymentsBR.Instance.GetBy("", new SOLLAVO.Core.My.ContextRequest { CustomQuery = new SOLLAVO.Core.My.CustomQuery { OrderBy = "Bytes", SortDirection = SortDirection.Asc } });
            List<secInvoicePaymentModel> models = new List<secInvoicePaymentModel>();
            secInvoicePaymentModel model = null;
            // Each business object is bound into a new model, so the returned list has one model
            // per record in business-layer order.
            foreach (var item in boList)
            {
                model = new secInvoicePaymentModel();
                model.Bind(item);
                models.Add(model);
            }
            return models;
        }
        #endregion

        #region " Properties and Controls"
                
        /// <summary>
        /// Gets the list of property definitions for the model.
        /// </summary>
        /// <param name="uiModel"></param>
        /// <param name="specificProperties"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, params string[] specificProperties)
        {
            // Delegates with decripted false and no id. Because of the cache, only the first call
            // in an instance decides the result.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Gets the list of property definitions for the model.
        /// </summary>
        /// <param name="uiModel"></param>
        /// <param name="specificProperties"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Api.Models.PropertyDefinition> GetProperties(SOLLAVO.Core.Api.Models.UIModel uiModel, Boolean decripted, Guid? id, params string[] specificProperties)
        {
            // createAll stays true when specificProperties is null or empty, and then every
            // definition below is built. Any non-empty list switches to building only the names it
            // contains.
            bool createAll = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                createAll = false;
            }
            
            List<CustomProperty> CustomProperties = new List<CustomProperty>();
            // The definitions are built once per controller instance and kept in _properties.
            // Later calls return that same list whatever specificProperties, decripted or id they
            // pass. For example, a first call with {"Amount"} caches a one-item list, and a later
            // full request also gets that one-item list.
            if (_properties == null)
            {
                List<SOLLAVO.Core.Api.Models.PropertyDefinition> properties = new List<SOLLAVO.Core.Api.Models.PropertyDefinition>();
                
                //Custom CustomPropertie for UI
                string routeId = GetRouteDataOrQueryParam("id");
                if (routeId != null)
                {

                    if (!decripted)
                    {
                        routeId = SOLLAVO.Core.Entities.Utils.GetPropertyKey(routeId.Replace("-", "/"), "GuidInvoicePayment");
                    }
                    else
                    {
                        if (id.HasValue)
                            routeId = id.Value.ToString();
                    }
                    
                }
                
                //Custom CustomPropertie for UI
                Boolean includeProperty = true;

                // Each block uses the same test. When createAll is true the || short-circuits, so
                // a null specificProperties array is never read. Otherwise the exact property name
                // must appear in the array, for example "PaymentDate".
                includeProperty = createAll;
                if (includeProperty || specificProperties.Contains("GuidInvoicePayment"))
                    {
                        CustomProperties = new List<CustomProperty>();
                        // The key property is required, starts hidden and is tagged
                        // SystemProperties.Id. GetContextModel uses that tag to tell it apart from
                        // the other system properties.
                        properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 100, CustomProperties = CustomProperties, PropertyName = "GuidInvoicePayment", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Id, IsDefaultProperty = false, SortBy = "GuidInvoicePayment", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                    }
                
                includeProperty = createAll;
                if (includeProperty || specificProperties.Contains("PaymentDate"))
                    {
                        CustomProperties = new List<CustomProperty>();
                        properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 101, CustomProperties = CustomProperties, PropertyName = "PaymentDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "PaymentDate", TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                    }
                
                includeProperty = createAll;
                if (includeProperty || specificProperties.Contains("Verified"))
                    {
                        CustomProperties = new List<CustomProperty>();
                        properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 102, CustomProperties = CustomProperties, PropertyName = "Verified", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Verified", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                    }
                
                includeProperty = createAll;
                if (includeProperty || specificProperties.Contains("GuidInvoice"))
                    {
                        CustomProperties = new List<CustomProperty>();
                        // GuidInvoice is flagged IsForeignKey, so the Insert and Update branches
                        // of GetContextModel do not unhide it. It is still shown through the
                        // secInvoice navigation property defined below.
                        properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 103, IsForeignKey = true, CustomProperties = CustomProperties, PropertyName = "GuidInvoice", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidInvoice", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                    }
                
                includeProperty = createAll;
                if (includeProperty || specificProperties.Contains("Amount"))
                    {
                        CustomProperties = new List<CustomProperty>();
                        properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 104, CustomProperties = CustomProperties, PropertyName = "Amount", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Amount", TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                    }
                
                #region udt Security.CreatedBy
                
                includeProperty = createAll;
                if (includeProperty || specificProperties.Contains("CreatedBy"))
                    {
                        CustomProperties = new List<CustomProperty>();
                        // CreatedBy and CreatedDate carry SystemProperty tags, so the Insert form
                        // hides them through SetHide.
                        properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 105, CustomProperties = CustomProperties, PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedBy", SystemProperty = SystemProperties.CreatedBy, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                    }

                #endregion

                #region udt Security.CreatedDate
                
                includeProperty = createAll;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                    {
                        CustomProperties = new List<CustomProperty>();
                        properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 106, CustomProperties = CustomProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                    }

                #endregion

                #region udt Security.dtbTableName
                
                includeProperty = createAll;
                if (includeProperty || specificProperties.Contains("CompanyPayment"))
                    {
                        CustomProperties = new List<CustomProperty>();
                        properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 107, CustomProperties = CustomProperties, PropertyName = "CompanyPayment", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CompanyPayment", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                    }

                #endregion

                #region udt Security.UpdatedDate
                
                includeProperty = createAll;
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                    {
                        CustomProperties = new List<CustomProperty>();
                        properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 122, CustomProperties = CustomProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                    }

                #endregion

                #region udt Security.UpdatedBy
                
                includeProperty = createAll;
                if (includeProperty || specificProperties.Contains("UpdatedBy"))
                    {
                        CustomProperties = new List<CustomProperty>();
                        properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 109, CustomProperties = CustomProperties, PropertyName = "UpdatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedBy", SystemProperty = SystemProperties.UpdatedUser, TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                    }

                #endregion

                #region udt Security.timestamp
                
                includeProperty = createAll;
                if (includeProperty || specificProperties.Contains("Bytes"))
                    {
                        CustomProperties = new List<CustomProperty>();
                        // Bytes is the only definition here marked IsDefaultProperty, and it
                        // carries the Timestamp system tag. GetAll sorts by this property and
                        // GridSearch makes it visible.
                        properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 110, CustomProperties = CustomProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = true, SortBy = "Bytes", SystemProperty = SystemProperties.Timestamp, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                    }

                #endregion

                // Custom CustomPropertie for FK Inluded
                includeProperty = createAll;
                // Each navigation property gets its own new CustomProperties list, so the metadata
                // entries below are not shared with the scalar definitions above.
                if (includeProperty || specificProperties.Contains("secInvoice"))
                    {
                        CustomProperties = new List<CustomProperty>();



                        // These name/value pairs give the UI the filter path
                        // secInvoice.GuidInvoice and the target set secInvoices for this
                        // single-valued link.
                        CustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secInvoicePayments" });
                        CustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secInvoice.GuidInvoice" });
                        CustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secInvoices" });

                        // The link to the parent invoice stores GuidInvoice as its value and shows
                        // CurrencyCode as its text. The related items are read through a GetAll
                        // method with no parameters, and sorting on this column uses
                        // secInvoice.CurrencyCode.
                        properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 111, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secInvoice", BusinessObjectSet = "secInvoices", PropertyNavigationKey = "GuidInvoice", PropertyNavigationText = "CurrencyCode", NavigationPropertyType = SOLLAVO.Core.Api.Models.NavigationPropertyTypes.Link, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "CurrencyCode", GetMethodDisplayValue = "GuidInvoice", CustomProperties = CustomProperties, PropertyName = "secInvoice", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secInvoice.CurrencyCode", TypeName = "SOLLAVOCoreSecurityModel.secInvoice", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secInvoices" });
                    }

                // Custom CustomPropertie for FK Inluded
                includeProperty = createAll;
                // This is the collection side. IsNavigationPropertyMany is true, so it describes
                // the many payment files tied to this payment, not a single link.
                if (includeProperty || specificProperties.Contains("secInvPaymentFiles"))
                    {
                        CustomProperties = new List<CustomProperty>();



                        CustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty() { Name = "Fk", Value = "secInvoicePayment" });
                        CustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secInvPaymentFiles.GuidInvPaymentFile" });
                        CustomProperties.Add(new SOLLAVO.Core.Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secInvPaymentFiles" });

                        // Sorting on the file collection uses secInvPaymentFiles.Description. No
                        // GetMethod fields are set, unlike the secInvoice link.
                        properties.Add(new SOLLAVO.Core.Api.Models.PropertyDefinition { Order = 112, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secInvPaymentFile", BusinessObjectSet = "secInvPaymentFiles", CustomProperties = CustomProperties, PropertyName = "secInvPaymentFiles", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secInvPaymentFiles.Description", TypeName = "SOLLAVOCoreSecurityModel.secInvPaymentFile", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secInvPaymentFiles" });
                    }

                // The new list is stored before being returned, so every later call and every
                // UIModel built from it share the same PropertyDefinition objects.
                _properties = properties;
                return _properties;
            }
            else
            {
                // The cached list is returned as is; callers that change IsHidden on its items
                // change it for later calls on this instance too.
                return _properties;
            }

        }

        #endregion

        #region " Members"
        /// <summary>
        /// Cache for GetProperties. It is null until the first call fills it, and it is never reset
        /// in this class.
        /// </summary>
        private List<SOLLAVO.Core.Api.Models.PropertyDefinition> _properties = null;

        /// <summary>
        /// Show method.
        /// </summary>
        /// <param name="uiModel"></param>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref SOLLAVO.Core.Api.Models.UIModel<secInvoicePaymentModel> uiModel)
        {
            // The caller's UIModel is wrapped in event args so the layout hook can inspect it,
            // change it or replace it.
            SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secInvoicePaymentModel>> eArgs = new SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.Models.UIModel<secInvoicePaymentModel>> { UIModel = uiModel };
            // The layout hook runs before the AllFields check below, so that request option can
            // still unhide properties the hook hid.
            OnVirtualLayoutSettings(this, eArgs);
            // When the API wrapper asks for all fields, every property definition is unhidden.
            // Because the definitions are the cached shared objects, the change carries over to
            // later uses on this instance.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                eArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            if (eArgs != null)
            {
                // The UIModel held by the event args replaces the caller's reference, so a hook
                // that assigns a new model has its model returned to GetByForShow.
                uiModel = eArgs.UIModel;
            }
        }

        /// <summary>
        /// Gets the buisness objects by filter.
        /// </summary>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<secInvoicePaymentModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The filter arrives URL-encoded and is decoded before use.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // A non-empty "q" query value is appended to the filter without a separator. For
            // example, filter "A" and q "B" become "AB", so q must already be valid filter text
            // that can follow the existing filter.
            if (Request != null)
                if (Request.Query["q"].ToString() != "" && Request.Query["q"].ToString() != null)
                    filter += Request.Query["q"].ToString();
            // Without a context, a new one is created that holds only the current global context.
            // This differs from GetByKey, which asks GetContextRequest for one.
            if (contextRequest == null)
            {
                contextRequest = new SOLLAVO.Core.My.ContextRequest();
                contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
            }
            // The business layer applies the filter, paging, ordering and use mode, and returns
            // only the requested page.
            List<Security.BusinessObjects.secInvoicePayment> objects = secInvoicePaymentsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secInvoicePaymentModel item = null;

            List<secInvoicePaymentModel> models = new List<secInvoicePaymentModel>();
            foreach (Security.BusinessObjects.secInvoicePayment o in objects)
            {
                item = new secInvoicePaymentModel();
                item.Bind(o);
                models.Add(item);
            }
            // The model is always built in GridSearch mode. That unhides UpdatedDate, Bytes and
            // the key column for the returned list.
            var uiModel = GetContextModel(UIModelContextTypes.GridSearch, null);
            uiModel.Items = models;
            // Showing may replace uiModel through the ref parameter, so the returned object can
            // differ from the one created above.
            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Gets the buisness objects by filter.
        /// </summary>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secInvoicePaymentModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, My.ContextRequest contextRequest, params object[] extraParams)
        {
            // Reuses the full display path, including the layout hook, and keeps only the bound
            // models.
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        /// <summary>
        /// Gets an object by it's key.
        /// </summary>
        /// <param name="id">The key.</param>
        /// <param name="dec">Decryp key.</param>
        /// <returns>The object found or null</returns>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secInvoicePaymentModel GetByKey(string id, My.ContextRequest contextRequest, bool dec)
        {
            // Delegates with no includes and keeps the dec flag.
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Gets an object by it's key.
        /// </summary>
        /// <param name="id">The key.</param>
        /// <param name="dec">Decryp key.</param>
        /// <returns>The object found or null</returns>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secInvoicePaymentModel GetByKey(string id, string includes, bool dec)
        {
            // Delegates with a null context; the full overload then fills one in from
            // GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Gets an object by it's key.
        /// </summary>
        /// <param name="id">The key.</param>
        /// <param name="dec">Decryp key.</param>
        /// <returns>The object found or null</returns>
        /// <remarks></remarks>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secInvoicePaymentModel GetByKey(string id, string includes, My.ContextRequest contextRequest, bool dec)
        {
            secInvoicePaymentModel bo = null;
            ControllerEventArgs<secInvoicePaymentModel> e = null;

            // Dashes in the incoming key are turned into slashes before GetPropertyKey resolves
            // it. This mirrors the same Replace in GetProperties.
            string routeId = id.Replace("-", "/");
            bool cancel = false;

            secInvoicePaymentModel item = null;
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }
            
            if (cancel == false && item == null)
            {
                Guid bId = Guid.Empty;
                // With dec true the id must already be a Guid string. Otherwise GetPropertyKey has
                // to return one. In both cases an unparsable value makes the Guid constructor
                // throw FormatException, and this method does not catch it.
                if (dec)
                {
                    bId = new Guid(id);
                }
                else
                {
                    bId = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(routeId, null));
                }

                bo = new secInvoicePaymentModel();

                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                // The lookup uses the current use mode and the includes string. No match makes the
                // method return null instead of an empty model.
                Security.BusinessObjects.secInvoicePayment o = Security.BR.secInvoicePaymentsBR.Instance.GetByKey(bId, GetUseMode(), contextRequest, includes);

                //get model
                if (o != null)
                    bo.Bind(o);
                else
                    return null;
            }
            else
            {
                bo = item;
            }

            // A record loaded by key is marked as existing, so later handling treats it as an
            // update and not an insert.
            bo.IsNew = false;

            return bo;
        }

        /// <summary>
        /// Get all the required context info for the model.
        /// </summary>
        /// <returns></returns>
        #region "GetContextModel"
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override SOLLAVO.Core.Api.Models.UIModel<secInvoicePaymentModel> GetContextModel(UIModelContextTypes formMode, secInvoicePaymentModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }
        #endregion
        
        /// <summary>
        /// Get all the required context info for the model.
        /// </summary>
        /// <param name="formMode"></param>
        /// <param name="model"></param>
        /// <param name="decript"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        #region "GetContextModel"
        [ApiExplorerSettings(IgnoreApi = true)]
        private SOLLAVO.Core.Api.Models.UIModel<secInvoicePaymentModel> GetContextModel(UIModelContextTypes formMode, secInvoicePaymentModel model, Boolean decript, Guid? id)
        {
            // Each call builds a new UIModel. Its Properties still come from the shared cache in
            // GetProperties.
            var item = new SOLLAVO.Core.Api.Models.UIModel<secInvoicePaymentModel>(true, "secInvoicePayments");

            #region UI Info
            item.UseMode = GetUseMode();
            item.Controller = this;
            item.OverrideApp = GetOverrideApp(null);
            
            //Basic info
            item.ContextType = formMode;
            item.Id = "secInvoicePayment";
            item.ModuleKey = "SOLLAVOCoreSecurity";
            item.ModuleNamespace = "SOLLAVO.Core.Security";
            item.EntityKey = "secInvoicePayment";
            item.EntitySetName = "secInvoicePayments";
            item.AreaAction = "SOLLAVOCoreSecurity";
            item.ControllerAction = "secInvoicePayments";
            item.PropertyKeyName = "GuidInvoicePayment";
            
            //Get Properties and controls
            item.Properties = GetProperties(item, decript, id);
            // The default sort is newest update first, but sorting on this column only works if
            // UpdatedDate is among the cached definitions.
            item.SortBy = "UpdatedDate";
            item.SortDirection = UIModelSortDirection.Desc;
            
            //Set context action forms properties        
            switch (formMode)
            {
                // Insert first unhides every property that is not named "Id" and not a foreign
                // key. It then hides every property with a system tag other than Id, so CreatedBy,
                // CreatedDate, UpdatedDate, UpdatedBy and Bytes stay off the insert form.
                case UIModelContextTypes.Insert:
                    item.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    item.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => item.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Update:
                    // Update unhides every property except the Id-tagged key, foreign keys and any
                    // named "Id". System properties such as CreatedBy become visible here, unlike
                    // in Insert.
                    item.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;                    
                case UIModelContextTypes.Filter:
                    break;
                case UIModelContextTypes.Search:
                    break;
                case UIModelContextTypes.GridSearch:
                    // Each lookup is guarded because a cached list built from specific properties
                    // may not contain these columns. For example, a list cached with only "Amount"
                    // skips all three.
                    if (item.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        item.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (item.Properties.Find(p => p.PropertyName == "Bytes") != null)
                    {
                        item.Properties.Find(p => p.PropertyName == "Bytes").IsHidden = false;
                    }
                    if (item.Properties.Find(p => p.PropertyName == "GuidInvoicePayment") != null)
                    {
                        item.Properties.Find(p => p.PropertyName == "GuidInvoicePayment").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.Unknow:
                break;
            }
            
            #endregion

            // Base-class defaults are applied last, after the visibility changes for the form
            // mode.
            SetDefaultProperties(item);

            return item;
        }

        #endregion

        #endregion
    }
}
