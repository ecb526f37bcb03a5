/*
 * Serves the company interface settings records through a controller that turns incoming models
 * into business objects and hands them to secCompUISettingsBR.Instance for create, bulk create,
 * update, delete, count and read. Success and error results are wrapped with ResolveApiResponse
 * for REST calls, and with plain Content or Json for other calls. GetContextModel builds the UI
 * description of the entity by asking GetProperties for property metadata, then sets which
 * properties are visible for the requested context. GetProperties caches that metadata in
 * _properties, so every later call on the same controller instance gets the same list. The read
 * paths (GetByForShow, GetBy, GetByKey) bind each business object into a fresh model, and list
 * reads also pass through Showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models.secCompUISettings;
using System.Web;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// Controlador para manejar solicitudes relacionadas a la configuración de interfaz de la compañía.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secCompUISettingsController : SOLLAVO.Core.Api.Controllers.ControllerBase<secCompUISettingModel>
    {
        /// <summary>
        /// Controller-wide event args of the same type as the local variable in GetByKey. That
        /// local shadows this field, so GetByKey never reads it.
        /// </summary>
        ControllerEventArgs<secCompUISettingModel> e = null;
        /// <summary>
        /// Holds the property definitions that GetProperties builds on its first call. While it is
        /// non-null, GetProperties returns this same list and builds nothing. Any caller that
        /// changes a definition's flags, such as IsHidden, is changing the objects cached here.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        #region Virtual Methods
        /// <summary>
        /// Evento OnVirtualFilterShowing antes de mostrar el filtro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secCompUISettingModel>> e) { }
        /// <summary>
        /// Evento OnVirtualExportActionsCreated antes de Exportar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secCompUISettingModel>> e) { }
        /// <summary>
        /// Evento OnVirtualDownloading antes de descargar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secCompUISettingModel>> e) { }
        /// <summary>
        /// Evento OnShowing antes de mostrar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secCompUISettingModel>> e) { }
        /// <summary>
        /// Evento OnVirtualUISettings antes de mostrar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secCompUISettingModel>> e) { }
        /// <summary>
        /// Evento OnAuthorizationBase en para la autorizacion y validación.
        /// </summary>
        /// <param name="e"></param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            // Returns the ValidResult already carried by the event args and adds no check of its
            // own. Whatever the base authorization flow put in ValidResult, whether true, false or
            // null, decides the outcome.
            return e.ValidResult;
        }
        #endregion

        #region Api
        /// <summary>
        /// Api para el método Create
        /// </summary>
        /// <param name="data">formato osdata con la información de los datos a procesar</param>
        /// <param name="contextRequest">Contexto de la solicitud del servicio.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secCompUISettingModel> data, ContextRequest contextRequest)
        {
            // data.Item must be non-null, because GetBusinessObject is called on it directly. The
            // business layer returns the created item, and the response model is built from that
            // returned item, not from the incoming data.Item.
            var item = secCompUISettingsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // ReturnType chooses the payload. If it is null, no data is returned. If it is "key",
            // only the new record's Id is returned. Any other non-null value, for example "full",
            // returns the whole model built from the created item. The status is "success" in all
            // three cases.
            if (data.ReturnType != null)
            {
                // Building the model from the value that Create returned means any values the
                // business layer set or changed during creation appear in the response.
                secCompUISettingModel model = new secCompUISettingModel(item);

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
                // No ReturnType was given, so the caller gets only the success status and a null
                // payload.
                return ResolveApiResponse("success", null, null, null);
            }
        }
        /// <summary>
        /// Api para el método Create
        /// </summary>
        /// <param name="data">formato osdata con la información de los datos a procesar</param>
        /// <param name="contextRequest">Contexto de la solicitud del servicio.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secCompUISettingModel> data, ContextRequest contextRequest)
        {
            // Each incoming model is converted in order, so NewItems keeps the same order as
            // data.Items. data.Items must be non-null. An empty list goes through to CreateBulk as
            // an empty list.
            List<secCompUISetting> NewItems = new List<secCompUISetting>();

            foreach (secCompUISettingModel model in data.Items)
            {
                NewItems.Add(model.GetBusinessObject());
            }

            // No try/catch surrounds this call, so any exception from CreateBulk leaves this
            // method. In that case no error envelope is built here.
            secCompUISettingsBR.Instance.CreateBulk(NewItems, contextRequest);


            // The bulk path always returns a null payload, even when the caller sets ReturnType.
            // Unlike ApiCreateGen, it ignores that field.
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Api para el método get
        /// </summary>
        /// <param name="filter">Texto del filtro a aplicar como SQL cuando se usa ApiOData</param>
        /// <param name="pageSize">Define el número de elementos por página que devollerá el método</param>
        /// <param name="page">Número de página a consultar</param>
        /// <param name="orderBy">Columna del sort</param>
        /// <param name="orderDir">Dirección del order by puede ASC o DESC</param> 
        /// <param name="contextRequest">Contexto de la solicitud del servicio.</param>
        /// <param name="extraParams">Parámetros extras</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Hands the request straight to GetByJson with all arguments unchanged, so the context
            // fallback and REST error handling below also apply here.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        ///  Api para el método get json
        /// </summary>
        /// <param name="filter">Texto del filtro a aplicar como SQL cuando se usa ApiOData</param>
        /// <param name="pageSize">Define el número de elementos por página que devollerá el método</param>
        /// <param name="page">Número de página a consultar</param>
        /// <param name="orderBy">Columna del sort</param>
        /// <param name="orderDir">Dirección del order by puede ASC o DESC</param>
        /// <param name="contextRequest">Contexto de la solicitud del servicio.</param>
        /// <param name="extraParams">Parámetros extras</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {

            // If the context is missing, or has no Company or no User, the whole context is
            // replaced with GetContextRequest(). Any other values the caller put in the original
            // context are then dropped.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            // Non-REST calls run without a try/catch, so exceptions reach the caller. REST calls
            // go through the same GetByJsonBase, but inside a catch that turns any exception into
            // a JSON error object.
            if (IsRESTRequest == false)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            else
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception exception)
                {
                    // The JSON error object has a fixed shape (status, description,
                    // longDescription) and a fixed message. The exception text is not written into
                    // the response.
                    return Json(new { status = "error", description = "exception", longDescription = "An error occurred while processing the request." });
                }
            }
        }

        /// <summary>
        /// Api para el método GetCount
        /// </summary>
        /// <param name="filter">Texto del filtro a aplicar</param>
        /// <param name="contextRequest">Contexto de la solicitud del servicio.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter text goes to the business layer's GetCount exactly as given, with no URL
            // decoding. This differs from GetByForShow, which decodes its filter. The count is
            // returned as the payload of a success response.
            var result = secCompUISettingsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, result);
        }

        /// <summary>
        /// Api para el método GetByKey
        /// </summary>
        /// <param name="id">Llave del registro a recuperar</param>
        /// <param name="contextRequest">Contexto de la solicitud del servicio.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // Passing dec = true makes GetByKey parse id directly as a Guid string, with no key
            // translation. If no record matches, GetByKey returns null, and the response is still
            // "success" with a null payload.
            var result = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, result);
        }

        /// <summary>
        /// Api para el método Delete.
        /// </summary>
        /// <param name="models">Registros a procesar</param>
        /// <param name="contextRequest">Contexto de la solicitud del servicio.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secCompUISettings.secCompUISettingModel> models, ContextRequest contextRequest)
        {
            // All models are converted before the try block. An exception thrown while converting
            // therefore escapes this method, while an exception from Delete itself is turned into
            // an error response.
            List<secCompUISetting> items = new List<secCompUISetting>();

            foreach (secCompUISettingModel model in models)
            {
                items.Add(model.GetBusinessObject());
            }

            try
            {
                // The whole list goes to the business layer in one Delete call, not one call per
                // item.
                secCompUISettingsBR.Instance.Delete(items, contextRequest);
                // REST callers get the standard success envelope. Other callers get the plain text
                // "ok".
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null, null);
                else
                    return Content("ok");
            }
            catch (Exception)
            {
                // On any exception from Delete, REST callers get an error envelope with a fixed
                // message. Other callers get that same message serialized as a JSON string.
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");
            }
        }

        /// <summary>
        /// Api para el método Update
        /// </summary>
        /// <param name="models">Registros a procesar</param>
        /// <param name="contextRequest">Contexto de la solicitud del servicio.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secCompUISettingModel> models, ContextRequest contextRequest)
        {
            // As in the delete path, the conversion to business objects runs outside the try
            // block. Conversion exceptions propagate, while update exceptions are caught below.
            List<secCompUISetting> items = new List<secCompUISetting>();

            foreach (secCompUISettingModel model in models)
            {
                items.Add(model.GetBusinessObject());
            }

            try
            {
                // If the request names specific properties, each item goes through UpdateAgile.
                // Otherwise each item goes through the full Update. contextRequest and its
                // CustomQuery must be non-null. If either is null, the NullReferenceException is
                // thrown inside the try and becomes the error response.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (secCompUISetting item in items)
                    {
                        // Items are updated one at a time in list order. If the third of five
                        // items throws, the first two have already been passed to the business
                        // layer and the loop does not revisit them.
                        secCompUISettingsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (secCompUISetting item in items)
                    {
                        secCompUISettingsBR.Instance.Update(item, contextRequest);
                    }
                }

                // As in delete, REST callers get a success envelope and other callers get "ok".
                // The response does not say how many items were updated.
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
        #endregion

        #region Funciones de apoyo
        private void Validations(secCompUISettingModel model)
        {
        }

        /// <summary>
        /// Api para el método para la autorización de la llamada del servicio.
        /// </summary>
        /// <param name="context">Objeto de entrada con la intefación del componente de autorización a utilizar.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns the given context object exactly as received, without reading or changing
            // it.
            return context;

        }

        /// <summary>
        /// Función para obtener todos los registros de catalogo pera el ciclo
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secCompUISettingModel> GetAll()
        {
            // Reads every record with an empty filter, sorted by Title ascending. The
            // ContextRequest built here contains only the CustomQuery, so no Company or User is
            // set on it by this method.
            var items = secCompUISettingsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Title", SortDirection = SortDirection.Ascending } });
            List<secCompUISettingModel> models = new List<secCompUISettingModel>();
            secCompUISettingModel model = null;

            foreach (secCompUISetting item in items) 
            {
                // A new model is created for each business object, so entries in the returned list
                // never share an instance. Bind copies the item's values into that model.
                model = new secCompUISettingModel();
                model.Bind(item);

                models.Add(model);
            }
            // Returns an empty list when the business layer finds no records.
            return models;
        }
        #endregion


        /// <summary>
        /// Función que obtiene las propiedades
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Forwards with decripted = false and id = null. The specific property names pass
            // through unchanged.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Función que obtiene las propiedades
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // A null or empty specificProperties means "all properties". Otherwise only the
            // definitions whose names appear in that array are built.
            bool allproperties = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                allproperties = false;
            }

            List<CustomProperty> customProperties = new List<CustomProperty>();
            // The definitions are built only when _properties is null. After the first call,
            // specificProperties, decripted and id have no effect, and the cached list comes back
            // as built. For example, if the first call asked only for "Title", a later call asking
            // for everything still gets a one-item list.
            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();
                var id_QS_RV = this.GetRouteDataOrQueryParam("id");
                if (id_QS_RV != null)
                {
                    if (!decripted)
                        id_QS_RV = SOLLAVO.Core.Entities.Utils.GetPropertyKey(id_QS_RV.Replace("-", "/"), "GuidCompUISetting");
                    else if (id.HasValue)
                        id_QS_RV = id.Value.ToString();
                }

                #region GuidCompUISetting
                // Every property block follows the same pattern: start from allproperties, and if
                // that is false, check whether the name appears in specificProperties. LINQ
                // Contains on strings is case-sensitive, so "title" would not select "Title". For
                // example, with { "Title", "BGColor" }, only those two definitions are added, in
                // the order the blocks appear.
                bool propertySelected = true;

                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("GuidCompUISetting");
                if (propertySelected)
                {
                    // A new CustomProperty list is made for each definition, so definitions never
                    // share the list. Custom entries added for one navigation property therefore
                    // cannot appear on another.
                    customProperties = new List<CustomProperty>();

                    // The key property is required, hidden by default, and tagged with
                    // SystemProperties.Guid. A MaxLength of 0 is used here and on the other
                    // non-text properties. Because of the Guid tag, Search mode does not hide it
                    // through SetHide, and Advanced mode does not un-hide it.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidCompUISetting",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Guid,
                        IsDefaultProperty = false,
                        SortBy = "GuidCompUISetting",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region PrimaryButtonsBG
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("PrimaryButtonsBG");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    // The first of the colour-style text properties: nullable and limited to 50
                    // characters. The blocks after it repeat this shape with Order values counting
                    // upward.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "PrimaryButtonsBG",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "PrimaryButtonsBG",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region PrimaryButtonsTextColor
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("PrimaryButtonsTextColor");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 102,
                        CustomProperties = customProperties,
                        PropertyName = "PrimaryButtonsTextColor",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "PrimaryButtonsTextColor",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region TopMenuBG
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("TopMenuBG");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = "TopMenuBG",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TopMenuBG",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region TopCompanyLogoBG
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("TopCompanyLogoBG");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "TopCompanyLogoBG",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TopCompanyLogoBG",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region AppMenuBG
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("AppMenuBG");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 105,
                        CustomProperties = customProperties,
                        PropertyName = "AppMenuBG",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "AppMenuBG",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region BGColor
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("BGColor");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 106,
                        CustomProperties = customProperties,
                        PropertyName = "BGColor",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "BGColor",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region FormBG
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("FormBG");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 107,
                        CustomProperties = customProperties,
                        PropertyName = "FormBG",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "FormBG",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region InputFocusedBG
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("InputFocusedBG");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 108,
                        CustomProperties = customProperties,
                        PropertyName = "InputFocusedBG",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "InputFocusedBG",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region Title
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("Title");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    // Title is the only property marked IsDefaultProperty. It is also required and
                    // allows 100 characters. GetAll sorts by it, and List mode makes it visible.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 109,
                        CustomProperties = customProperties,
                        PropertyName = "Title",
                        MaxLength = 100,
                        IsRequired = true,
                        IsDefaultProperty = true,
                        SortBy = "Title",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region CreatedBy
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("CreatedBy");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    // CreatedBy, UpdatedBy, CreatedDate, UpdatedDate and Bytes carry a
                    // SystemProperty tag. Search mode hides these through SetHide after first
                    // un-hiding all properties.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 110,
                        CustomProperties = customProperties,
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
                #endregion

                #region UpdatedBy
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("UpdatedBy");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 111,
                        CustomProperties = customProperties,
                        PropertyName = "UpdatedBy",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedBy",
                        SystemProperty = SystemProperties.UpdatedBy,
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region CreatedDate
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("CreatedDate");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    // CreatedDate is typed DateTime with MaxLength 0. It is tagged
                    // SystemProperties.CreatedDate, so it follows the same Search-mode hiding as
                    // the other system properties.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 112,
                        CustomProperties = customProperties,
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
                #endregion

                #region UpdatedDate
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("UpdatedDate");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    // UpdatedDate has Order 149, higher than every other Order in this list (100
                    // to 133). It is the only definition with IsUpdatedDate set. GetContextModel
                    // uses it as the default sort column, and List mode shows it.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 149,
                        CustomProperties = customProperties,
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
                #endregion

                #region TextLinkColor
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("TextLinkColor");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 114,
                        CustomProperties = customProperties,
                        PropertyName = "TextLinkColor",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TextLinkColor",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region ListHeaderTextColor
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("ListHeaderTextColor");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 115,
                        CustomProperties = customProperties,
                        PropertyName = "ListHeaderTextColor",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ListHeaderTextColor",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region ListHeaderBG
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("ListHeaderBG");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 116,
                        CustomProperties = customProperties,
                        PropertyName = "ListHeaderBG",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ListHeaderBG",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region Bytes
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("Bytes");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    // Bytes is the only Int32 property here, and it carries the Bytes system tag,
                    // so Search mode hides it along with the audit fields.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 117,
                        CustomProperties = customProperties,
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
                #endregion

                #region WarningColorLiteBG
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("WarningColorLiteBG");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 118,
                        CustomProperties = customProperties,
                        PropertyName = "WarningColorLiteBG",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "WarningColorLiteBG",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region ErrorColorLiteBG
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("ErrorColorLiteBG");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 119,
                        CustomProperties = customProperties,
                        PropertyName = "ErrorColorLiteBG",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ErrorColorLiteBG",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region SuccessColorLiteBG
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("SuccessColorLiteBG");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 120,
                        CustomProperties = customProperties,
                        PropertyName = "SuccessColorLiteBG",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "SuccessColorLiteBG",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region CssCode
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("CssCode");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    // CssCode allows 100000 characters, far more than the 50 or 100 allowed for
                    // the other text properties.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 121,
                        CustomProperties = customProperties,
                        PropertyName = "CssCode",
                        MaxLength = 100000,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CssCode",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region BodyClasses
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("BodyClasses");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    // BodyClasses allows 100 characters, twice the limit of the colour fields
                    // around it.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 122,
                        CustomProperties = customProperties,
                        PropertyName = "BodyClasses",
                        MaxLength = 100,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "BodyClasses",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region TextTitle1Color
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("TextTitle1Color");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 123,
                        CustomProperties = customProperties,
                        PropertyName = "TextTitle1Color",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TextTitle1Color",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region TextTitle2Color
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("TextTitle2Color");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 124,
                        CustomProperties = customProperties,
                        PropertyName = "TextTitle2Color",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "TextTitle2Color",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region ListItemOverBG
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("ListItemOverBG");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 125,
                        CustomProperties = customProperties,
                        PropertyName = "ListItemOverBG",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ListItemOverBG",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region UserProfileInSideMenu
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("UserProfileInSideMenu");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    // The only Boolean property. Like the other non-text types here, it uses
                    // MaxLength 0.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 126,
                        CustomProperties = customProperties,
                        PropertyName = "UserProfileInSideMenu",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UserProfileInSideMenu",
                        TypeName = "Boolean",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region IconsDefaultColor
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("IconsDefaultColor");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 127,
                        CustomProperties = customProperties,
                        PropertyName = "IconsDefaultColor",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "IconsDefaultColor",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region ControlFillColorDefault
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("ControlFillColorDefault");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 128,
                        CustomProperties = customProperties,
                        PropertyName = "ControlFillColorDefault",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "ControlFillColorDefault",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                #endregion

                #region GuidModule
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("GuidModule");
                if (propertySelected)
                {
                    customProperties = new List<CustomProperty>();

                    // GuidModule is flagged IsForeignKey. Both Search and Advanced modes skip
                    // foreign keys when un-hiding, so its visibility there stays as built.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 129,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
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
                #endregion

                #region Navegación (Lockup)
                #region secCompany
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("secCompany");
                if (propertySelected)
                {
                    #region CustomProperties
                    // These three entries give the secCompany navigation its Fk name, the path
                    // used for filtering, and the target set name. The concatenation yields the
                    // path "secCompany.GuidCompany".
                    customProperties = new List<CustomProperty>();

                    customProperties.Add(new CustomProperty()
                    {
                        Name = "Fk",
                        Value = "secCompUISettings"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "FiltrablePropertyPathName",
                        Value = "secCompany" + "." + "GuidCompany"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "BusinessObjectSetName",
                        Value = "secCompanies"
                    });
                    #endregion

                    // Single-valued navigation to secCompany, shown as a Lockup. Options come from
                    // a GetAll method on the target, with Name as the display text and GuidCompany
                    // as the value. Sorting goes through "secCompany.Name".
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 130,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompany",
                        BusinessObjectSet = "secCompanies",
                        PropertyNavigationKey = "GuidCompany",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.Lockup,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidCompany",
                        CustomProperties = customProperties,
                        PropertyName = "secCompany",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompany.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompany",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/" + "secCompanies"
                    });
                }
                #endregion

                #region secCompanies (List)
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("secCompanies");
                if (propertySelected)
                {
                    #region CustomProperties
                    customProperties = new List<CustomProperty>();

                    // The collection side of the company navigation. Its Fk entry uses the
                    // singular "secCompUISetting", while the single-valued navigation above uses
                    // the plural "secCompUISettings".
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "Fk",
                        Value = "secCompUISetting"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "FiltrablePropertyPathName",
                        Value = "secCompanies" + "." + "GuidCompany"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "BusinessObjectSetName",
                        Value = "secCompanies"
                    });
                    #endregion

                    // IsNavigationPropertyMany is true, and no navigation key, display text or
                    // GetMethod fields are set. Nothing here describes how to load selectable
                    // options for the collection.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 131,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompany",
                        BusinessObjectSet = "secCompanies",
                        CustomProperties = customProperties,
                        PropertyName = "secCompanies",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secCompanies.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secCompany",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/" + "secCompanies"
                    });
                }
                #endregion

                #region secModule
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("secModule");
                if (propertySelected)
                {
                    #region CustomProperties
                    // Same three custom entries as for secCompany, pointed at the module set. The
                    // filter path becomes "secModule.GuidModule".
                    customProperties = new List<CustomProperty>();

                    customProperties.Add(new CustomProperty()
                    {
                        Name = "Fk",
                        Value = "secCompUISettings"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "FiltrablePropertyPathName",
                        Value = "secModule" + "." + "GuidModule"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "BusinessObjectSetName",
                        Value = "secModules"
                    });
                    #endregion

                    // The module navigation is set up like the company one, but uses
                    // NavigationPropertyTypes.SimpleDropDown instead of Lockup. Its key GuidModule
                    // matches the foreign-key property defined earlier.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 132,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModule",
                        BusinessObjectSet = "secModules",
                        PropertyNavigationKey = "GuidModule",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.SimpleDropDown,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidModule",
                        CustomProperties = customProperties,
                        PropertyName = "secModule",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModule.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/" + "secModules"
                    });
                }
                #endregion

                #region secModules (List)
                propertySelected = allproperties;
                if (!propertySelected)
                    propertySelected = specificProperties.Contains("secModules");
                if (propertySelected)
                {
                    #region CustomProperties
                    customProperties = new List<CustomProperty>();

                    customProperties.Add(new CustomProperty()
                    {
                        Name = "Fk",
                        Value = "secCompUISetting"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "FiltrablePropertyPathName",
                        Value = "secModules" + "." + "GuidModule"
                    });
                    customProperties.Add(new CustomProperty()
                    {
                        Name = "BusinessObjectSetName",
                        Value = "secModules"
                    });
                    #endregion

                    // Collection-side module navigation, mirroring secCompanies. It sets only the
                    // business object keys and sort path, with IsNavigationPropertyMany true.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 133,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secModule",
                        BusinessObjectSet = "secModules",
                        CustomProperties = customProperties,
                        PropertyName = "secModules",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secModules.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secModule",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/" + "secModules"
                    });
                }
                #endregion
                #endregion
                // The list is cached before being returned, so this first result, built for
                // whatever specificProperties were requested, is what all later calls on this
                // instance receive.
                _properties = properties;
                return _properties;
            }
            else
            {
                // Cached path: returns the same list instance. Filters and arguments from this
                // call are not applied.
                return _properties;
            }
        }

        /// <summary>
        /// Método que llena el modelo para ser mostrado al usuario.
        /// </summary>
        /// <param name="uiModel">Modelo en el que se llenan los valore</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<Models.secCompUISettings.secCompUISettingModel> uiModel)
        {
            // Wraps the model in event args so the OnVirtualLayoutSettings hook can adjust it, or
            // replace e.UIModel, before the result is written back through the ref parameter.
            var e = new MyEventArgs<UIModel<Models.secCompUISettings.secCompUISettingModel>>
            {
                UIModel = uiModel,
            };
            OnVirtualLayoutSettings(this, e);

            // ApiWrapper.AllFields un-hides every property. It runs after the layout hook, so it
            // overrides any hiding the hook or the context mode applied. Because _properties is
            // shared, this also changes the cached definitions.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }

            if (e != null)
            {
                // Writes the possibly replaced model back to the caller's variable, which is why
                // uiModel is passed by ref.
                uiModel = e.UIModel;
            }
        }

        /// <summary>
        /// Función para obtener los registros del catálogo
        /// </summary>
        /// <param name="filter">Texto de filtro para obtener los datos</param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="orderBy"></param>
        /// <param name="orderDir"></param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<Models.secCompUISettings.secCompUISettingModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The filter is URL-decoded, and then any non-empty "q" query value is appended
            // directly, with no separator. For example, filter "A" and q "B" give "AB", so q must
            // already be written to follow the filter text.
            filter = HttpUtility.UrlDecode(filter);
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

            // A missing context is replaced by a new one that carries only CurrentContext. Unlike
            // GetByJson, this does not call GetContextRequest().
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            // Paging, ordering, the controller's use mode and any extra parameters all go to the
            // business layer, which applies them. This method does no filtering of its own.
            var items = secCompUISettingsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, this.GetUseMode(), contextRequest, extraParams);
            Models.secCompUISettings.secCompUISettingModel model = null;
            List<Models.secCompUISettings.secCompUISettingModel> models = new List<Models.secCompUISettings.secCompUISettingModel>();
            foreach (secCompUISetting item in items)
            {
                model = new Models.secCompUISettings.secCompUISettingModel();
                model.Bind(item);

                models.Add(model);
            }

            // The List context model decides which properties are visible. The bound models are
            // attached as Items, and Showing applies the layout hook and the AllFields override
            // last.
            var uiModel = GetContextModel(UIModelContextTypes.List, null);
            uiModel.Items = models;

            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Función para obtener los registros del catálogo
        /// </summary>
        /// <param name="filter">Texto de filtro para obtener los datos</param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="orderBy"></param>
        /// <param name="orderDir"></param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secCompUISettingModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the full list path, including the layout hook and visibility rules, and then
            // returns only the items, not the UI metadata.
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        /// <summary>
        /// Función para obtener un registro del catálogo
        /// </summary>
        /// <param name="id">Llave del registro a recuperar</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secCompUISettingModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Overload with no includes. All GetByKey overloads end in the four-argument version.
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Función para obtener un registro del catálogo
        /// </summary>
        /// <param name="id">Llave del registro a recuperar</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secCompUISettingModel GetByKey(string id, string includes, bool dec)
        {
            // Overload with no context. The four-argument version then falls back to
            // GetContextRequest().
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Función para obtener un registro del catálogo
        /// </summary>
        /// <param name="id">Llave del registro a recuperar</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secCompUISettingModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secCompUISettingModel model = null;

            // This local is assigned null and nothing sets it, so cancel stays false and item
            // stays null below. The lookup branch therefore always runs.
            ControllerEventArgs<secCompUISettingModel> e = null;

            // Each "-" in the key text becomes "/" before the text goes to Utils.GetPropertyKey;
            // for example "ab-cd" becomes "ab/cd". id must be non-null, or Replace throws before
            // any lookup.
            string pKey = id.Replace("-", "/");
            var cancel = false;
            var item = default(secCompUISettingModel);
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }

            if (!cancel && item == null)
            {
                Guid pId = Guid.Empty;
                if (dec)
                {
                    // In decoded mode, the raw id, with its hyphens intact, is parsed as a Guid,
                    // and pKey is not used. A string that is not a valid Guid makes the
                    // constructor throw FormatException.
                    pId = new Guid(id);
                }
                else
                {
                    // In encoded mode, the translated key text must parse as a Guid, or the
                    // constructor throws. The property name passed here is null, while
                    // GetProperties passes "GuidCompUISetting".
                    pId = new Guid(Utils.GetPropertyKey(pKey, null));

                }
                model = new secCompUISettingModel();

                if (contextRequest == null)
                {
                    // Only a null context is replaced. A context without Company or User is used
                    // as given, which differs from GetByJson.
                    contextRequest = GetContextRequest();
                }

                var foundSetting = secCompUISettingsBR.Instance.GetByKey(pId, this.GetUseMode(), contextRequest, includes);

                // When no record matches, the method returns null right away instead of an empty
                // model. Callers such as ApiGetByKeyJson pass that null on as the payload.
                if (foundSetting != null)
                    model.Bind(foundSetting);
                else
                    return null;
            }
            else
                model = item;

            // Records read from storage are marked IsNew = false.
            model.IsNew = false;
            return model;
        }

        /// <summary>
        /// Función para generar el modelo de captura y listados
        /// </summary>
        /// <param name="formMode">Tipo de contexto del modelo</param>
        /// <param name="model">Registro asociado al modelo</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secCompUISettingModel> GetContextModel(UIModelContextTypes formMode, secCompUISettingModel model)
        {
            // Public-facing overload: the key is treated as not yet decoded, and no id is
            // supplied.
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Función para generar el modelo de captura y listados
        /// </summary>
        /// <param name="formMode">Tipo de contexto del modelo</param>
        /// <param name="model">Registro asociado al modelo</param>
        /// <param name="decript">Indica si la llave ya viene desencriptada</param>
        /// <param name="id">Llave del registro</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secCompUISettingModel> GetContextModel(UIModelContextTypes formMode, secCompUISettingModel model, bool decript, Guid? id)
        {


            // Each call builds a new UIModel, but its Properties comes from the cached _properties
            // list, so the visibility changes below apply to shared definitions. The string fields
            // tie the model to this area, controller, entity and key property.
            UIModel<secCompUISettingModel> uiModel = new UIModel<secCompUISettingModel>(true, "secCompUISettings");
            uiModel.UseMode = this.GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = this.GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secCompUISetting";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secCompUISetting";
            uiModel.EntitySetName = "secCompUISettings";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secCompUISettings";
            uiModel.PropertyKeyName = "GuidCompUISetting";

            // No specific property names are passed, so an empty cache is filled with every
            // definition. If the cache already exists, it is returned as is.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // Lists sort by UpdatedDate ascending by default, the property that has IsUpdatedDate
            // set.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Ascending;

            switch (formMode)
            {
                case UIModelContextTypes.Search:


                    // Search runs in two steps. First, every property not named "Id" and not a
                    // foreign key is un-hidden. Then SetHide is applied to properties whose
                    // SystemProperty is set and is not Guid. This keeps GuidCompUISetting visible
                    // and hides CreatedBy, UpdatedBy, CreatedDate, UpdatedDate and Bytes.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Guid).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));



                    break;

                case UIModelContextTypes.Advanced:
                    // Advanced un-hides everything except Guid-tagged, foreign-key and "Id"
                    // properties. A property with no SystemProperty compares as not equal to Guid,
                    // so it is included. Unlike Search, this leaves the audit and Bytes fields
                    // visible.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Guid && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);

                    break;

                // Export, Import and AutoComplete make no visibility changes, so the flags stay as
                // built or as left by earlier calls on the cached definitions.
                case UIModelContextTypes.Export:
                    break;

                case UIModelContextTypes.Import:
                    break;

                case UIModelContextTypes.List:
                    // List mode shows only Title, UpdatedDate and the GuidCompUISetting key. Each
                    // Find is null-checked because a definition may be missing when the cache was
                    // first built for specific property names.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Title") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Title").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidCompUISetting") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidCompUISetting").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.AutoComplete:
                    break;
            }

            // propiedades por default 
            SetDefaultProperties(uiModel);

            // SetDefaultProperties has already run, so the returned model carries both the
            // context-specific visibility and those defaults.
            return uiModel;
        }
    }
}
