/*
 * Serves CRUD and list endpoints for content type records through the ControllerBase pipeline,
 * delegating all data work to the secContentTypesBR.Instance business layer. Create, update and
 * delete turn each incoming model into a business object with GetBusinessObject, call the business
 * layer, and shape the outcome with ResolveApiResponse for REST callers or with plain Content or
 * Json for other callers. Reads run GetBy → GetByForShow → business-layer GetBy → Bind each entity
 * into a model → GetContextModel → Showing. GetContextModel builds the UI metadata from
 * GetProperties. GetProperties caches its first result in _properties for the life of the
 * controller instance, so later calls return that same list and the same PropertyDefinition
 * objects whatever arguments they pass. The event handlers are empty overrides, and authorization
 * passes the base result through unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.Api.Models.secContentTypes;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.My;


namespace SOLLAVO.Core.Security.Api.Controllers


{
    /// <summary>
    /// Attribute routing puts this controller at "SOLLAVOCoreSecurity/secContentTypes", because
    /// [area] and [controller] resolve to the Area value and to the class name minus "Controller".
    /// [ApiController] makes attribute routing mandatory and turns invalid model state into
    /// automatic 400 responses.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]

    public class secContentTypesController : ControllerBase<secContentTypeModel>
    {
        #region Events

        /// <summary>
        /// Manejador del evento Showing que ofrece la capa de presentación para modificar el comportamiento referente a los filtros. 
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secContentTypeModel>> e)
        {
        }

        /// <summary>
        /// Manejador del evento Showing que ofrece la capa de presentación para modificar el comportamiento referente a los botones de exportar. 
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secContentTypeModel>> e)
        {
        }

        /// <summary>
        /// Manejador del evento Downloading que ofrece la capa de presentación para modificar el comportamiento referente al la descarga de Excel u otros archivos desde el Web Service asociado. 
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secContentTypeModel>> e)
        {
        }

        /// <summary>
        /// Manejador del evento Showing que ofrece la capa de presentación para modificar el comportamiento por defecto de una Vista Web en general.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secContentTypeModel>> e)
        {
        }

        /// <summary>
        /// Manejador del evento Showing que ofrece la capa de presentación para modificar el comportamiento por defecto de cada uno de los campos de una vista web. 
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secContentTypeModel>> e)
        {
        }

        /// <summary>
        /// Manejador del evento Showing que ofrece la capa de presentación para modificar el comportamiento por defecto de las autorizaciones. 
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Returns the result the base already placed in the event args, unchanged, so this
            // controller adds no authorization rule of its own; any other return value here would
            // replace that outcome.
            return e.ValidResult;
        }

        #endregion

        #region API

        /// <summary>
        /// Creates the function.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>ActionResult.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secContentTypeModel> data, ContextRequest contextRequest)
        {
            // data.Item must be non-null, because it is dereferenced straight away. The model is
            // converted to a business object before Create is called.
            var item = data.Item;
            var secContentType = secContentTypesBR.Instance.Create(item.GetBusinessObject(), contextRequest);

            // ReturnType chooses the payload. With null, the response carries nothing. With "key",
            // it carries only model.Id. With any other non-null string, such as "full", it carries
            // the whole model. The comparison with "key" is exact and case-sensitive.
            if (data.ReturnType != null)
            {
                // The model is built from the object Create returned rather than from the request
                // item, so it carries whatever values the business layer returned.
                var model = new secContentTypeModel(secContentType);
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, model.Id);
                else
                    return ResolveApiResponse("success", null, null, model);
            }
            // A null ReturnType still reports success, but with no data, so the caller cannot
            // learn the new record's key from this response.
            return ResolveApiResponse("success", null, null, null);
        }
        
        /// <summary>
        /// Creates the bulk function.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>ActionResult.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secContentTypeModel> data, ContextRequest contextRequest)
        {
            // The items are converted in their original order and handed to CreateBulk in one
            // call. No try/catch surrounds this, so a failure propagates to the base pipeline
            // instead of becoming a generic error response.
            var items = new List<BusinessObjects.secContentType>();
            foreach (var item in data.Items)
                items.Add(item.GetBusinessObject());
            secContentTypesBR.Instance.CreateBulk(items, contextRequest);

            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// ApiGetByJson function for apiWrapper response
        /// </summary>
        /// <param name="">{filter} - search criteria</param>
        /// <param name="">{pageSize} - quantity of elements to return</param>
        /// <param name="">{page} - item index for pages</param>
        /// <param name="">{orderBy} - field to sort by</param>
        /// <param name="">{orderDir} - asc | desc</param>
        /// <returns>ActionResult</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Passes every argument straight to GetByJson, which adds context repair and REST
            // error wrapping around the base implementation.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context that lacks a company or a user is replaced entirely by GetContextRequest.
            // A partly filled context is discarded, not merged, so any CustomQuery the caller set
            // on it is lost.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            // Only REST requests are wrapped in try/catch. Non-REST callers receive exceptions
            // from GetByJsonBase as thrown. REST callers receive a fixed JSON object with Type,
            // Key and Response members, and the exception details are dropped.
            if (!IsRESTRequest)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            try
            {

                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            }
            catch (Exception)
            {
                // A generic error message is returned in the response body.
                return Json(new { Type = "error", Key = "exception", Response = "An error occurred while processing the request." });
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter string goes to the business layer unchanged, and the count it returns
            // becomes the success payload.
            var output = secContentTypesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, output);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            
            // dec = true makes GetByKey parse id directly as a Guid string instead of decoding it
            // with Utils.GetPropertyKey, so a malformed id throws FormatException. A record that
            // is not found yields null, which is still returned under "success".
            var output = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, output);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secContentTypeModel> models, ContextRequest contextRequest)
        {
            // The conversion runs before the try block, so an exception thrown by
            // GetBusinessObject is not caught here. The whole list is then deleted in a single
            // business-layer call.
            var _entities = new List<BusinessObjects.secContentType>();
            foreach (var model in models)
                _entities.Add(model.GetBusinessObject());
            try
            {
                // The whole list is deleted in one business-layer call; non-REST callers get the
                // plain text "ok" or a generic error message serialised as JSON.
                secContentTypesBR.Instance.Delete(_entities, contextRequest);
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                // Both branches return the same fixed message. REST callers get it wrapped as type
                // "error" with key "exception", and other callers get it as a bare JSON string.
                // The exception itself is not included.
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secContentTypeModel> models, ContextRequest contextRequest)
        {
            // As in delete, the models are converted before the try block, so conversion failures
            // escape the catch below.
            var _entities = new List<BusinessObjects.secContentType>();
            foreach (var model in models)
                _entities.Add(model.GetBusinessObject());

            try
            {

                // A non-empty SpecificProperties list in the custom query sends every entity
                // through UpdateAgile instead of Update. contextRequest and its CustomQuery are
                // dereferenced inside the try block, so a null there becomes the generic error
                // response. Entities are updated one at a time, so if the third of five fails, the
                // first two have already been passed to the business layer before the error is
                // returned.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var entity in _entities)
                        secContentTypesBR.Instance.UpdateAgile(entity, contextRequest);
                }
                else
                {
                    foreach (var entity in _entities)
                        secContentTypesBR.Instance.Update(entity, contextRequest);
                }

                // Reached only after every entity has been updated without an exception.
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");
            }
        }

        void Validations(secContentTypeModel model)
        {

        }

        #endregion

        #region Service

        /// <summary>
        /// WCF Service validation.
        /// Must return the received object when validation success or null when it fails.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>System.Object.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns the received context unchanged. Under the contract in the summary, any
            // non-null context therefore counts as valid, and a null context comes back as null,
            // which that contract treats as failure.
            return context;
        }

        /// <summary>
        /// Returns all records.
        /// </summary>
        /// <returns>List&lt;secContentTypeModel&gt;.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secContentTypeModel> GetAll()
        {
            // Uses an empty filter and orders by Name ascending. The ContextRequest is new and
            // holds only the CustomQuery, so no company or user from the current request is
            // attached to it.
            var tmpList = secContentTypesBR.Instance.GetBy("", new ContextRequest { CustomQuery = new CustomQuery { OrderBy = "Name", SortDirection = SortDirection.ASC } });
            var List = new List<secContentTypeModel>();
            secContentTypeModel secContentTypeModel = null;

            foreach (var entity in tmpList)
            {
                // Each entity gets a fresh model that Bind fills from it, so the list holds one
                // distinct model per returned entity, in the order the business layer returned
                // them.
                secContentTypeModel = new secContentTypeModel();
                secContentTypeModel.Bind(entity);
                List.Add(secContentTypeModel);
            }
            return List;
        }

        #endregion

        #region UI

        /// <summary>
        /// Caches the property definitions for this controller instance. ASP.NET Core creates
        /// controller instances per request by default, so in practice the cache lasts one request.
        /// The first GetProperties call fixes the list, and its specificProperties, decripted and
        /// id arguments decide the contents.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Forwards to the full overload with decripted = false and no id, so a route "id"
            // value is decoded as an encoded key rather than taken as a raw Guid.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // all stays true when specificProperties is null or empty, in which case every
            // definition below is included.
            bool all = true;
            if (specificProperties != null && specificProperties.Length > 0)  
                all = false;
            List<CustomProperty> CustomProperties = new List<CustomProperty>();
            if (_properties == null)
            {
                List<PropertyDefinition> lista = new List<PropertyDefinition>();
                #region Routing

                // The route or query "id" value is derived here. Without decripted, '-' is
                // replaced by '/' and the result is decoded through Utils.GetPropertyKey for the
                // GuidContentType property. With decripted, the supplied id Guid replaces it only
                // when id has a value.
                string selectedKey = GetRouteDataOrQueryParam("id");
                if (selectedKey != null)
                {
                    if (!decripted)
                        selectedKey = Utils.GetPropertyKey(selectedKey.Replace("-", "/"), "GuidContentType");
                    else
                    {
                        if (id.HasValue)
                            selectedKey = id.Value.ToString();
                    }
                }

                #endregion
                bool includeProperty = true;
                bool showForeignKeyTextProperties = false;
                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.New || uiModel.ContextType == UIModelContextTypes.Show)
                    showForeignKeyTextProperties = true;



                #region Name

                // Every block below follows one pattern: include the property when all is true,
                // otherwise only when its exact name appears in specificProperties. The
                // short-circuit guarantees specificProperties is non-null whenever Contains runs.
                // Contains uses ordinal string equality, so "name" does not match "Name". For
                // example, {"Name", "Bytes"} yields just two definitions, with Orders 100 and 108.
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("Name"))
                {
                    CustomProperties = new List<CustomProperty>();
                    // Name is the only definition with IsDefaultProperty set. With Order 100 it is
                    // the lowest-ordered field, and its text is capped at 255 characters.
                    lista.Add(new PropertyDefinition { Order = 100, 
                                                       CustomProperties = CustomProperties, 
                                                       PropertyName = "Name", 
                                                       MaxLength = 255,
                                                       Nullable = true,
                                                       IsDefaultProperty = true,
                                                       SortBy = "Name",
                                                       TypeName = "String",
                                                       IsNavigationProperty = false,
                                                       IsNavigationPropertyMany = false,
                                                       PathName ="SOLLAVOCoreSecurity/" });
                }
                #endregion

                #region ContentTypeKey

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("ContentTypeKey"))
                {
                    CustomProperties = new List<CustomProperty>();
                    // ContentTypeKey is an optional string capped at 20 characters, shorter than
                    // the 255-character name fields.
                    lista.Add(new PropertyDefinition { Order = 101, 
                                                       CustomProperties = CustomProperties, 
                                                       PropertyName = "ContentTypeKey", 
                                                       MaxLength = 20,
                                                       Nullable = true, 
                                                       IsDefaultProperty = false, 
                                                       SortBy = "ContentTypeKey", 
                                                       TypeName = "String",
                                                       IsNavigationProperty = false, 
                                                       IsNavigationPropertyMany = false, 
                                                       PathName ="SOLLAVOCoreSecurity/" });
                }

                #endregion

                #region GuidContentType

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("GuidContentType"))
                {
                    CustomProperties = new List<CustomProperty>();
                    // GuidContentType is the record key, so it is the only required definition. It
                    // starts hidden and is tagged SystemProperties.CompanyKey. In GetContextModel,
                    // New unhides it and its system-property hiding skips CompanyKey, so the key
                    // stays visible. Edit skips CompanyKey when unhiding, so it stays hidden. List
                    // unhides it explicitly.
                    lista.Add(new PropertyDefinition { Order = 102, 
                                                       CustomProperties = CustomProperties,
                                                       PropertyName = "GuidContentType", 
                                                       MaxLength = 0,
                                                       IsRequired = true,
                                                       IsHidden = true,
                                                       SystemProperty = SystemProperties.CompanyKey,
                                                       IsDefaultProperty = false,
                                                       SortBy = "GuidContentType",
                                                       TypeName = "Guid",
                                                       IsNavigationProperty = false,
                                                       IsNavigationPropertyMany = false,
                                                       PathName ="SOLLAVOCoreSecurity/" });
                }

                #endregion

                #region Name_ES

                // Name_ES, Name_EN, PluralName, PluralName_ES and PluralName_EN take consecutive
                // Orders 103 to 107 with identical optional 255-character string settings, so
                // adding another localized name means continuing that numbering.
                includeProperty = all;
                if (includeProperty || specificProperties.Contains("Name_ES"))
                {
                    CustomProperties = new List<CustomProperty>();
                    lista.Add(new PropertyDefinition { Order = 103, 
                                                       CustomProperties = CustomProperties, 
                                                       PropertyName = "Name_ES", 
                                                       MaxLength = 255,
                                                       Nullable = true, 
                                                       IsDefaultProperty = false, 
                                                       SortBy = "Name_ES", 
                                                       TypeName = "String",
                                                       IsNavigationProperty = false, 
                                                       IsNavigationPropertyMany = false, 
                                                       PathName ="SOLLAVOCoreSecurity/" });
                }

                #endregion

                #region Name_EN

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("Name_EN"))
                {
                    CustomProperties = new List<CustomProperty>();
                    lista.Add(new PropertyDefinition { Order = 104, 
                                                       CustomProperties = CustomProperties, 
                                                       PropertyName = "Name_EN", 
                                                       MaxLength = 255,
                                                       Nullable = true, 
                                                       IsDefaultProperty = false, 
                                                       SortBy = "Name_EN", 
                                                       TypeName = "String",
                                                       IsNavigationProperty = false, 
                                                       IsNavigationPropertyMany = false, 
                                                       PathName ="SOLLAVOCoreSecurity/" });
                }

                #endregion

                #region PluralName

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("PluralName"))
                {
                    CustomProperties = new List<CustomProperty>();
                    lista.Add(new PropertyDefinition { Order = 105, 
                                                       CustomProperties = CustomProperties, 
                                                       PropertyName = "PluralName", 
                                                       MaxLength = 255,
                                                       Nullable = true, 
                                                       IsDefaultProperty = false, 
                                                       SortBy = "PluralName", 
                                                       TypeName = "String",
                                                       IsNavigationProperty = false, 
                                                       IsNavigationPropertyMany = false, 
                                                       PathName ="SOLLAVOCoreSecurity/" });
                }

                #endregion

                #region PluralName_ES

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("PluralName_ES"))
                {
                    CustomProperties = new List<CustomProperty>();
                    lista.Add(new PropertyDefinition { Order = 106, 
                                                       CustomProperties = CustomProperties, 
                                                       PropertyName = "PluralName_ES", 
                                                       MaxLength = 255,
                                                       Nullable = true, 
                                                       IsDefaultProperty = false, 
                                                       SortBy = "PluralName_ES", 
                                                       TypeName = "String",
                                                       IsNavigationProperty = false, 
                                                       IsNavigationPropertyMany = false, 
                                                       PathName ="SOLLAVOCoreSecurity/" });
                }

                #endregion

                #region PluralName_EN

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("PluralName_EN"))
                {
                    CustomProperties = new List<CustomProperty>();
                    lista.Add(new PropertyDefinition { Order = 107, 
                                                       CustomProperties = CustomProperties, 
                                                       PropertyName = "PluralName_EN", 
                                                       MaxLength = 255,
                                                       Nullable = true, 
                                                       IsDefaultProperty = false, 
                                                       SortBy = "PluralName_EN", 
                                                       TypeName = "String",
                                                       IsNavigationProperty = false, 
                                                       IsNavigationPropertyMany = false, 
                                                       PathName ="SOLLAVOCoreSecurity/" });
                }

                #endregion

                #region Bytes

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    CustomProperties = new List<CustomProperty>();
                    // Bytes is an Int32 tagged SystemProperties.TotalWithoutFormat. Because that
                    // tag is a system property other than CompanyKey, GetContextModel hides it on
                    // the New form.
                    lista.Add(new PropertyDefinition { Order = 108, 
                                                       CustomProperties = CustomProperties, 
                                                       PropertyName = "Bytes", 
                                                       MaxLength = 0,
                                                       Nullable = true, 
                                                       IsDefaultProperty = false, 
                                                       SortBy = "Bytes",
                                                       SystemProperty = SystemProperties.TotalWithoutFormat,
                                                       TypeName = "Int32",
                                                       IsNavigationProperty = false, 
                                                       IsNavigationPropertyMany = false, 
                                                       PathName ="SOLLAVOCoreSecurity/" });
                }

                #endregion

                #region CreatedDate

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    CustomProperties = new List<CustomProperty>();
                    // CreatedDate carries the CreatedDate system tag, so it too is hidden on the
                    // New form.
                    lista.Add(new PropertyDefinition { Order = 109, 
                                                       CustomProperties = CustomProperties, 
                                                       PropertyName = "CreatedDate", 
                                                       MaxLength = 0,
                                                       Nullable = true, 
                                                       IsDefaultProperty = false, 
                                                       SortBy = "CreatedDate",
                                                       SystemProperty = SystemProperties.CreatedDate,
                                                       TypeName = "DateTime",
                                                       IsNavigationProperty = false, 
                                                       IsNavigationPropertyMany = false, 
                                                       PathName ="SOLLAVOCoreSecurity/" });
                }

                #endregion

                #region UpdatedDate

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    CustomProperties = new List<CustomProperty>();
                    // UpdatedDate uses Order 122 although it is added before secContents (Order
                    // 111). List position follows insertion, while anything that sorts by Order
                    // places it after secContents. It is also flagged IsUpdatedDate, and
                    // GetContextModel's default sort uses this field.
                    lista.Add(new PropertyDefinition { Order = 122, 
                                                       CustomProperties = CustomProperties, 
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
                                                       PathName ="SOLLAVOCoreSecurity/" });
                }

                #endregion

                #region secContents

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("secContents"))
                {
                    // secContents is a one-to-many navigation to secContent records. The custom
                    // properties name secContentType as the foreign key on the other side,
                    // secContents.GuidContent as the path used for filtering, and secContents as
                    // the business object set. Sorting goes by the related Title.
                    CustomProperties = new List<CustomProperty>();
                    CustomProperties.Add(new CustomProperty { Name = "Fk", Value = "secContentType" });
                    CustomProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContents.GuidContent" });
                    CustomProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContents" });
                    lista.Add(new PropertyDefinition { Order = 111, 
                                                       ModuleKey = "SOLLAVOCoreSecurity",
                                                       BusinessObjectKey = "secContent",
                                                       BusinessObjectSet = "secContents",
                                                       CustomProperties = CustomProperties, 
                                                       PropertyName = "secContents", 
                                                       MaxLength = 0,
                                                       Nullable = true, 
                                                       IsDefaultProperty = false, 
                                                       SortBy = "secContents.Title", 
                                                       TypeName = "SOLLAVOCoreSecurityModel.secContent",
                                                       IsNavigationProperty=true,
                                                       IsNavigationPropertyMany=true,
                                                       PathName ="SOLLAVOCoreSecurity/secContents"  });
                }

                #endregion

                // Stores the list in the cache. Later calls return this same list object, so
                // IsHidden changes that GetContextModel or Showing make to these
                // PropertyDefinition instances remain visible to every later caller on this
                // controller instance.
                _properties = lista;
                return _properties;
            }
            else
            {
                return _properties;
            }

        }

        #region controller

        /// <summary>
        /// Handles the Showing event of the View control.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        void Showing(ref UIModel<secContentTypeModel> uiModel)
        {
            // The layout hook runs first. When the request's ApiWrapper asks for AllFields, every
            // property is then unhidden, overriding the visibility chosen by GetContextModel.
            // Copying e.UIModel back through ref lets a hook that replaces the model hand the
            // replacement to the caller.
            var e = new MyEventArgs<UIModel<secContentTypeModel>> { UIModel = uiModel };
            OnVirtualLayoutSettings(this, e);

            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);

            if (e != null)
                uiModel = e.UIModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secContentTypeModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // Request is null when there is no HttpContext, for example when the method is called
            // directly, so the "q" lookup is skipped. Decoding turns a filter such as
            // "Name%3D%27A%27" into "Name='A'" before any "q" text is added.
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

            // A missing context is replaced by a new one that carries only
            // My.Context.CurrentContext. This differs from GetByJson, which uses
            // GetContextRequest.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = My.Context.CurrentContext;
            }
            // Paging, ordering and GetUseMode() are all passed through, so the page size and page
            // number are applied by the business layer, not here.
            var tmpList = secContentTypesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secContentTypeModel secContentTypeModel = null;
            var list = new List<secContentTypeModel>();
            UIModel<secContentTypeModel> uiModel;

            foreach (var e in tmpList)
            {
                secContentTypeModel = new secContentTypeModel();
                secContentTypeModel.Bind(e);
                list.Add(secContentTypeModel);
            }

            // The List form model is built before Items is assigned, so its property metadata and
            // visibility are settled first, and Showing applies the layout hooks last, over both.
            uiModel = GetContextModel(UIModelContextTypes.List, null);
            uiModel.Items = list;
            Showing(ref uiModel);
            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secContentTypeModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the full list pipeline, including GetContextModel and Showing, then keeps only
            // the bound items and discards the UI metadata.
            var objIn = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return objIn.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secContentTypeModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Passes includes as null, so no related data is requested unless the business layer
            // adds it by default.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secContentTypeModel GetByKey(string id, string includes, bool dec)
        {
            // Passes contextRequest as null, which makes the full overload obtain one from
            // GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// The instance field e is shared by every GetByKey call on this controller. When it is
        /// non-null, its Cancel flag and preset Item decide whether the business-layer lookup runs
        /// or the preset item is returned instead.
        /// </summary>
        ControllerEventArgs<secContentTypeModel> e = null;
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secContentTypeModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secContentTypeModel model = null;
            // Encoded keys travel in URLs with '-' in place of '/', so the character is restored
            // before Utils.GetPropertyKey decodes the key.
            var key = id.Replace("-", "/");
            bool cancel = false;
            secContentTypeModel item = null;
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }

            if (!cancel && item == null)
            {
                Guid guid = Guid.Empty;
                // The dec path parses the raw id rather than key, because key has had its hyphens
                // replaced. For example, "3f2504e0-4f89-11d3-9a0c-0305e82c3301" becomes
                // "3f2504e0/4f89/11d3/9a0c/0305e82c3301", which the Guid constructor rejects.
                if (dec)
                {
                    guid = new Guid(id);
                }
                else
                {
                    guid = new Guid(Utils.GetPropertyKey(key, null));
                }
                model = new secContentTypeModel();

                if (contextRequest == null)
                    contextRequest = GetContextRequest();

                // includes is forwarded so the business layer can load related data, and the
                // current use mode is applied to the lookup.
                var secContentType = secContentTypesBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);
                // A missing record returns null immediately, before IsNew is set. Callers such as
                // ApiGetByKeyJson must accept a null result.
                if (secContentType != null)
                    model.Bind(secContentType);
                else
                    return null;
            }
            else
            {
                model = item;
            }

            // Both the looked-up model and a preset item are marked as existing records before
            // they are returned.
            model.IsNew = false;
            return model;
        }

        #endregion

        #region MVC

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secContentTypeModel> GetContextModel(UIModelContextTypes formMode, secContentTypeModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        UIModel<secContentTypeModel> GetContextModel(UIModelContextTypes formMode, secContentTypeModel model, bool decript, Guid? id)
        {
            // A new UIModel is built on every call. Only its Properties list is shared, through
            // the _properties cache.
            UIModel<secContentTypeModel> uiModel = new UIModel<secContentTypeModel>(true, "secContentTypes");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secContentType";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secContentType";
            uiModel.EntitySetName = "secContentTypes";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secContentTypes";
            uiModel.PropertyKeyName = "GuidContentType";
            // No specific names are passed here, so the first call on an instance gets every
            // definition. Any later call receives the cached list, including whatever IsHidden
            // changes earlier calls made.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // The default sort is by UpdatedDate descending, so the most recently updated records
            // come first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Desc;

            switch (formMode)
            {
                #region Case New
                case UIModelContextTypes.New:
                    // New first unhides every property that is not named "Id" and is not a foreign
                    // key, then hides every property with a system tag other than CompanyKey. The
                    // net effect is that Bytes, CreatedDate and UpdatedDate are hidden while
                    // GuidContentType remains visible.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.CompanyKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                #endregion

                #region Case Edit
                case UIModelContextTypes.Edit:
                    // Edit unhides non-foreign-key properties other than "Id" and other than those
                    // tagged CompanyKey, so GuidContentType keeps its default hidden state while
                    // the system date and size fields become visible.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.CompanyKey && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                #endregion

                #region Case Show
                case UIModelContextTypes.Show:
                    break;
                #endregion

                #region Case New_Loyout
                case UIModelContextTypes.New_Layout:
                    break;
                #endregion

                #region Case Edit_Layout
                case UIModelContextTypes.Edit_Layout:
                    break;
                #endregion

                #region Other
                case UIModelContextTypes.List:
                    // List unhides only Name, UpdatedDate and GuidContentType, and each only if it
                    // is present, because a cached list built from specific property names may
                    // lack any of them. The other properties keep whatever IsHidden value the
                    // cached definitions hold.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Name") != null)
                        uiModel.Properties.Find(p => p.PropertyName == "Name").IsHidden = false;
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidContentType") != null)
                        uiModel.Properties.Find(p => p.PropertyName == "GuidContentType").IsHidden = false;
                    break;
                case UIModelContextTypes.Unknow:
                    break;
                    #endregion
            }
            // Runs after the mode-specific visibility changes, so the settings applied by
            // SetDefaultProperties take effect on top of them.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
        #endregion
    }

       #endregion

}
