/*
 * Exposes the secWFActivity entity through a controller that connects the ControllerBase pipeline
 * to the secWFActivitiesBR.Instance business rules. Write actions (create, bulk create, update,
 * delete) turn incoming secWFActivityModel objects into business objects with GetBusinessObject
 * and pass them to the rules class. Read actions go the other way, binding each returned entity
 * into a new model. GetProperties builds the field metadata list once per controller instance and
 * keeps it in _properties. GetContextModel wraps that list in a UIModel whose hidden flags depend
 * on the form mode. GetByForShow puts query results into that UIModel and finishes with Showing,
 * which lets layout hooks adjust it.
 */
#pragma warning disable CS1591,CS0618,CS0108,CS1998,CS0162,CS0168,IDE1006
using SE = SOLLAVO.Core.Entities;
using ST = SOLLAVO.Core.Data;
using System.Collections.Generic;
using System;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using System.Web;
using System.Linq.Expressions;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secWFActivities;

namespace SOLLAVO.Core.Security.Api.Controllers {
    /// <summary>
    /// Controlador para API web que administra la entidad secWFActivity
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secWFActivitiesController : ControllerBase<secWFActivityModel>
    {
        private ControllerEventArgs<secWFActivityModel> e = null;
        /// <summary>
        /// Cache for the property definitions built by GetProperties; it starts null, is filled on
        /// the first call, and is handed back unchanged on every later call on the same controller
        /// instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// Cuando se desea seleccionar algo en una ventana de diálogo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secWFActivityModel>> e) { }
        /// <summary>
        /// Empty override: the export-actions hook of the base controller does nothing extra for
        /// this entity.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secWFActivityModel>> e) { }

        /// <summary>
        /// Empty override: the download hook adds no behaviour, so the base controller's download
        /// flow runs on its own.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secWFActivityModel>> e) { }


        /// <summary>
        /// Indica al Mantenimiento que es lo que se va a mostrar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secWFActivityModel>> e) { }

        /// <summary>
        /// Configuraciones de UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secWFActivityModel>> e) { }

        /// <summary>
        /// Leaves the authorization decision to the value the base already computed in
        /// e.ValidResult, so this controller neither grants nor denies anything beyond it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e) { 
            return e.ValidResult;
        }

        #region Acciones API

        /// <summary>
        /// Acción Api Create
        /// </summary>
        /// <param name="data">Datos para el insert del objeto</param>
        /// <param name="contextRequest">Contexto</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secWFActivityModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The model is converted to a business object first, so the rules layer never sees the
            // API model; the returned entity is what the response is built from.
            var resultValue = secWFActivitiesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // A null ReturnType means the caller wants no payload, so only a success status is
            // produced and resultValue is not wrapped in a model.
            if (data.ReturnType != null)
            {
                var result = new secWFActivityModel(resultValue);
                // The check is an exact, case-sensitive comparison: ReturnType "key" returns just
                // the Id of the created record, while any other non-null value such as "KEY" or
                // "full" returns the whole bound model.
                if (data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, result.Id);
                else
                    return ResolveApiResponse("success", null, null, result);
            }
            else
                return ResolveApiResponse("success", null, null);
        }

        /// <summary>
        /// Acción Api Create Bulk
        /// </summary>
        /// <param name="data"></param>
        /// <param name="contextRequest"></param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(SOLLAVO.Core.Entities.ApiWrapperCreate<secWFActivityModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Each item of data.Items is converted in order, so the list passed to CreateBulk has
            // the same order and count as the request.
            List<SOLLAVO.Core.Security.BusinessObjects.secWFActivity> entities = new List<SOLLAVO.Core.Security.BusinessObjects.secWFActivity>();
            foreach (var item in data.Items)
            {
                entities.Add(item.GetBusinessObject());
            }
            // All converted entities go to the rules layer in one CreateBulk call; there is no
            // try/catch here, so an exception from conversion or from CreateBulk leaves this
            // method unhandled.
            SOLLAVO.Core.Security.BR.secWFActivitiesBR.Instance.CreateBulk(entities, contextRequest);
            // The response carries no created records or keys, only the success status, whatever
            // data.ReturnType says.
            return ResolveApiResponse("success", null, null);
        }

        /// <summary>
        /// Retornar los registros en Json en base a los parámetros especificados
        /// </summary>
        /// <param name="filter">Filtro</param>
        /// <param name="pageSize">Cantidad de registros máximo</param>
        /// <param name="page">Página actual de los resultados</param>
        /// <param name="orderBy">Campo por el que se va a ordenar</param>
        /// <param name="orderDir">Dirección del ordenamiento</param>
        /// <param name="contextRequest">Contexto del request: parámetros extra, modo de uso, etc.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams) {
            // Forwards every argument unchanged, so the API path and the MVC path share the
            // context repair and error handling in GetByJson.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Retornar los registros en Json en base a los parámetros especificados
        /// </summary>
        /// <param name="filter">Filtro</param>
        /// <param name="pageSize">Cantidad de registros máximo</param>
        /// <param name="page">Página actual de los resultados</param>
        /// <param name="orderBy">Campo por el que se va a ordenar</param>
        /// <param name="orderDir">Dirección del ordenamiento</param>
        /// <param name="contextRequest">Contexto del request: parámetros extra, modo de uso, etc.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            //Reglas para cuando es una llamada normal de MVC y no API
            if(contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            // Outside REST requests, exceptions propagate to the caller. REST requests get an
            // error JSON containing a generic error message instead.
            if (!IsRESTRequest)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            // Only REST requests reach this point; any exception from GetByJsonBase is swallowed
            // here and turned into the fixed error JSON below.
            try
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            catch (Exception)
            {
                // The payload has the fixed fields Status, Type and Message, and carries no detail
                // of the exception that was caught.
                return Json(new { Status = "error", Type = "exception", Message = "An error occurred while processing the request." });
            }
        }

        /// <summary>
        /// Retornar la cantidad de registros que cumplen el filtro en Json
        /// </summary>
        /// <param name="filter">Filtro</param>
        /// <param name="contextRequest">Contexto del request: parámetros extra, modo de uso, etc.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest) {
            // The filter string goes straight to the rules layer's GetCount with the given
            // context; no context repair is done here, unlike GetByJson.
            var result = secWFActivitiesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, result);
        }
        
        /// <summary>
        /// Retornar un registro en específico dado su id.
        /// </summary>
        /// <param name="id">Id del registro a seleccionar.</param>
        /// <param name="contextRequest">Contexto del request: parámetros extra, modo de uso, etc.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest) {
            // Passing true as dec makes GetByKey parse id directly as a Guid string instead of
            // running it through Utils.GetPropertyKey; a malformed id throws from the Guid
            // constructor before any lookup.
            var result = GetByKey(id, contextRequest, true);
            // When no entity matches the key, GetByKey returns null and that null is passed on as
            // the result of a success response.
            return ResolveApiResponse("success", null, null, result);
        }

        /// <summary>
        /// Acción Api Delete
        /// </summary>
        /// <param name="models">Registros que se van a eliminar</param>
        /// <param name="contextRequest">Contexto del request: parámetros extra, modo de uso, etc.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secWFActivityModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Conversion runs before the try block, so a failure inside GetBusinessObject is not
            // caught by the handler below.
            List<SOLLAVO.Core.Security.BusinessObjects.secWFActivity> entities = new List<SOLLAVO.Core.Security.BusinessObjects.secWFActivity>();
            foreach (var model in models)
            {
                entities.Add(model.GetBusinessObject());
            }
            try
            {
                // All entities are deleted through one Delete call, so the rules layer receives
                // the whole batch at once.
                secWFActivitiesBR.Instance.Delete(entities, contextRequest);
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null);
                // Non-REST callers get the plain text "ok" instead of the structured success
                // response.
                return Content("ok");
            }
            catch (Exception)
            {
                // The error payload holds a generic error message.
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                // Non-REST callers receive the error message as a JSON string value, not as an
                // object with status fields.
                return Json("An error occurred while processing the request.");
            }
        }

        /// <summary>
        /// Acción Api Update
        /// </summary>
        /// <param name="models">Registros que se van a actualizar</param>
        /// <param name="contextRequest">Contexto</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secWFActivityModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // As in delete, conversion happens outside the try block, so conversion errors are not
            // turned into an error response.
            List<SOLLAVO.Core.Security.BusinessObjects.secWFActivity> entities = new List<SOLLAVO.Core.Security.BusinessObjects.secWFActivity>();
            foreach (var model in models)
            {
                entities.Add(model.GetBusinessObject());
            }
            try
            {
                // contextRequest and its CustomQuery must be non-null here. When
                // SpecificProperties lists at least one property, each entity goes through
                // UpdateAgile; with an empty list each goes through the full Update. Entities are
                // sent one at a time, so if the third of five throws, the first two have already
                // been passed to the rules layer before the error response is built.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                    foreach (var entity in entities)
                        SOLLAVO.Core.Security.BR.secWFActivitiesBR.Instance.UpdateAgile(entity, contextRequest);
                else
                    foreach (var entity in entities)
                        SOLLAVO.Core.Security.BR.secWFActivitiesBR.Instance.Update(entity, contextRequest);
                // Success is only reported after every entity in the list has been processed
                // without an exception.
                if (IsRESTRequest)
                    return ResolveApiResponse("success", null, null);
                return Content("ok");
            }
            catch (Exception)
            {
                // Any exception from either update loop ends up here with the same generic
                // message, whichever entity failed.
                if (IsRESTRequest)
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                return Json("An error occurred while processing the request.");
            }
        }
        #endregion

        private void Validations(secWFActivityModel model)
        {

        }

        #region Seguridades

        /// <summary>
        /// Permite validacion extra de las acciones que se ejecutan
        /// Se ejecuta ANTES de la autorizacion del action del API
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Hands back the same context object it received, so this hook lets every action
            // through unchanged.
            return context;
        }

        #endregion

        #region Metodos privados de los controles generados

        #region Metodos básicos

        /// <summary>
        /// Retorna un listado de todos los registros
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secWFActivityModel> GetAll()
        {
            // Uses an empty filter and a fresh ContextRequest carrying only a CustomQuery that
            // sorts by Title ascending; the context of the current request is not used here.
            var entities = SOLLAVO.Core.Security.BR.secWFActivitiesBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Title", SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending } });
            List<secWFActivityModel> models = new List<secWFActivityModel>();
            // One reusable variable is enough because each loop pass assigns it a new model before
            // adding it, so the list never holds the same instance twice.
            secWFActivityModel aux = null;
            foreach (var item in entities)
            {
                aux = new secWFActivityModel();
                // Bind copies the entity's values into the model; the list keeps the order
                // returned by GetBy, which is ascending by Title.
                aux.Bind(item);
                models.Add(aux);
            }

            // An empty result from the rules layer gives an empty list, not null.
            return models;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Convenience overload that treats the key as not yet decoded and passes no id,
            // forwarding the requested property names unchanged.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Retorna un json con la estructura de las propiedades
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // getAll stays true when specificProperties is null or empty, so every definition
            // below is added; a non-empty array switches to inclusion by exact, case-sensitive
            // name.
            var getAll = true;
            if (specificProperties != null && specificProperties.Length > 0)
                getAll = false;

            // This initial list is replaced before each definition is built, so every
            // PropertyDefinition gets its own CustomProperties list.
            List<CustomProperty> customProperties = new List<CustomProperty>();
            // The metadata is built only while the cache is empty. The first caller's
            // specificProperties decide what is cached, and later calls get that same list back
            // whatever names they pass.
            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();

                var uiId = GetRouteDataOrQueryParam("id");
                if (uiId != null)
                {
                    if (!decripted)
                        uiId = Utils.GetPropertyKey(uiId.Replace("-", "/"), "GuidWFActivity");
                    else
                    {
                        if (id.HasValue)
                            uiId = id.ToString();
                    }
                }

                // includeProperty is reset from getAll before each block, so a match for one name
                // never carries over into the next block.
                bool includeProperty = true;
                var isConsult = false;


                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Add || uiModel.ContextType == UIModelContextTypes.Consult)
                    isConsult = true;

                includeProperty = getAll;
                // GuidWFActivity is the key: it is the only definition marked IsHidden = true and
                // tagged SystemProperties.Id, which GetContextModel later uses to keep it hidden
                // in edit mode.
                if (includeProperty || specificProperties.Contains("GuidWFActivity"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        CustomProperties = customProperties,
                        PropertyName = "GuidWFActivity",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Id,
                        IsDefaultProperty = false,
                        SortBy = "GuidWFActivity",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }


                includeProperty = getAll;
                // Title is the only definition with IsDefaultProperty = true and the only one with
                // a MaxLength (255); it is also required, like the key.
                if (includeProperty || specificProperties.Contains("Title"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "Title",
                        MaxLength = 255,
                        IsRequired = true,
                        IsDefaultProperty = true,
                        SortBy = "Title",
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }


                includeProperty = getAll;
                // CreatedDate, CreatedBy, UpdatedBy, UpdatedDate and Bytes carry a SystemProperty
                // tag, which in add mode makes GetContextModel hide them again after unhiding.
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 102,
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


                includeProperty = getAll;
                if (includeProperty || specificProperties.Contains("CreatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 103,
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


                includeProperty = getAll;
                if (includeProperty || specificProperties.Contains("UpdatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 104,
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


                includeProperty = getAll;
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    // UpdatedDate gets Order 129 while its neighbours run from 100 to 122, so
                    // sorting by Order puts it after every other definition built here; it alone
                    // sets IsUpdatedDate.
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 129,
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


                includeProperty = getAll;
                // The raw foreign-key Guids (GuidProcess, DecisionYes, DecisionNo, GuidFromState,
                // GuidReusable_ActivityType) are marked IsForeignKey, so neither add nor edit mode
                // unhides them.
                if (includeProperty || specificProperties.Contains("GuidProcess"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 106,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidProcess",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidProcess",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }


                includeProperty = getAll;
                // DecisionYes holds a Guid as a foreign key; its navigation counterpart with a
                // display text is secDecisionYes_WFState further down.
                if (includeProperty || specificProperties.Contains("DecisionYes"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 107,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "DecisionYes",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "DecisionYes",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }


                includeProperty = getAll;
                // DecisionNo is the Guid foreign key behind the secDecisionNo_WFState navigation
                // property.
                if (includeProperty || specificProperties.Contains("DecisionNo"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 108,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "DecisionNo",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "DecisionNo",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }


                includeProperty = getAll;
                // GuidFromState is the Guid foreign key behind the secFromState_WFState navigation
                // property.
                if (includeProperty || specificProperties.Contains("GuidFromState"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 109,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidFromState",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidFromState",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }


                includeProperty = getAll;
                // GuidReusable_ActivityType is the Guid foreign key behind the
                // secReusable_ActivityType navigation property built from the reusable catalog.
                if (includeProperty || specificProperties.Contains("GuidReusable_ActivityType"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 110,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidReusable_ActivityType",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidReusable_ActivityType",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }


                includeProperty = getAll;
                // OrderActivity is a nullable Int32 with no system tag, so it follows the ordinary
                // show/hide rules of each form mode.
                if (includeProperty || specificProperties.Contains("OrderActivity"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 111,
                        CustomProperties = customProperties,
                        PropertyName = "OrderActivity",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "OrderActivity",
                        TypeName = "Int32",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }


                includeProperty = getAll;
                // Bytes is typed Int32 and carries the SystemProperties.Bytes tag, so add mode
                // hides it like the audit fields.
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 112,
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


                //Por nombre de propiedad
                includeProperty = getAll;
                // Single-valued navigation to secWFState: the list to choose from comes from
                // GetAll on the target set, showing Title and storing GuidWFState, and sorting
                // uses the related Title.
                if (includeProperty || specificProperties.Contains("secDecisionNo_WFState"))
                {
                    customProperties = new List<CustomProperty>();
                        // Foreign Keywords
                        customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secDecisionNO_WFActivities" });
                        // FiltrablePropertyPathName names the path through the navigation property
                        // to the related key, here secDecisionNo_WFState.GuidWFState.
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secDecisionNo_WFState.GuidWFState" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFStates" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 113,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFState",
                        BusinessObjectSet = "secWFStates",
                        PropertyNavigationKey = "GuidWFState",
                        PropertyNavigationText = "Title",
                        NavigationPropertyType = NavigationPropertyTypes.Foreign,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Title",
                        GetMethodDisplayValue= "GuidWFState",
                        CustomProperties = customProperties,
                        PropertyName = "secDecisionNo_WFState",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secDecisionNo_WFState.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFState",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secWFStates"
                    });
                }


                //Por nombre de propiedad
                includeProperty = getAll;
                // Same shape as the previous block, pointing at the same secWFStates set; only the
                // property name, Order and the Fk value differ.
                if (includeProperty || specificProperties.Contains("secDecisionYes_WFState"))
                {
                    customProperties = new List<CustomProperty>();
                        // Foreign Keywords
                        customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secDecisionYES_WFActivities" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secDecisionYes_WFState.GuidWFState" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFStates" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 114,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFState",
                        BusinessObjectSet = "secWFStates",
                        PropertyNavigationKey = "GuidWFState",
                        PropertyNavigationText = "Title",
                        NavigationPropertyType = NavigationPropertyTypes.Foreign,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Title",
                        GetMethodDisplayValue= "GuidWFState",
                        CustomProperties = customProperties,
                        PropertyName = "secDecisionYes_WFState",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secDecisionYes_WFState.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFState",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secWFStates"
                    });
                }


                //Por nombre de propiedad
                includeProperty = getAll;
                // A third reference to secWFStates; the three references are told apart by
                // PropertyName and by their Fk custom property values.
                if (includeProperty || specificProperties.Contains("secFromState_WFState"))
                {
                    customProperties = new List<CustomProperty>();
                        // Foreign Keywords
                        customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secFromState_WFActivities" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secFromState_WFState.GuidWFState" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFStates" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 115,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFState",
                        BusinessObjectSet = "secWFStates",
                        PropertyNavigationKey = "GuidWFState",
                        PropertyNavigationText = "Title",
                        NavigationPropertyType = NavigationPropertyTypes.Foreign,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Title",
                        GetMethodDisplayValue= "GuidWFState",
                        CustomProperties = customProperties,
                        PropertyName = "secFromState_WFState",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secFromState_WFState.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFState",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secWFStates"
                    });
                }


                //Por nombre de propiedad
                includeProperty = getAll;
                // Navigation to secWFProcess, keyed by GuidProcess and displayed by Title, with
                // its options loaded through GetAll.
                if (includeProperty || specificProperties.Contains("secWFProcess"))
                {
                    customProperties = new List<CustomProperty>();
                        // Foreign Keywords
                        customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secWFActivities" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFProcess.GuidProcess" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFProcesses" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 116,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFProcess",
                        BusinessObjectSet = "secWFProcesses",
                        PropertyNavigationKey = "GuidProcess",
                        PropertyNavigationText = "Title",
                        NavigationPropertyType = NavigationPropertyTypes.Foreign,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Title",
                        GetMethodDisplayValue= "GuidProcess",
                        CustomProperties = customProperties,
                        PropertyName = "secWFProcess",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secWFProcess.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFProcess",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secWFProcesses"
                    });
                }


                //Por nombre de propiedad
                includeProperty = getAll;
                // Collection navigation (IsNavigationPropertyMany = true): unlike the single
                // references it sets no PropertyNavigationKey, NavigationPropertyType or GetMethod
                // fields.
                if (includeProperty || specificProperties.Contains("secWFActivityUsers"))
                {
                    customProperties = new List<CustomProperty>();
                        // Foreign Keywords
                        customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secWFActivity" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFActivityUsers.GuidWFActivityUser" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFActivityUsers" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 117,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFActivityUser",
                        BusinessObjectSet = "secWFActivityUsers",
                        
                        CustomProperties = customProperties,
                        PropertyName = "secWFActivityUsers",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secWFActivityUsers.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFActivityUser",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFActivityUsers"
                    });
                }


                //Por nombre de propiedad
                includeProperty = getAll;
                // Collection of secWFActivityUserLog records; its SortBy uses the related Comments
                // field instead of a Title.
                if (includeProperty || specificProperties.Contains("secWFActivityUserLogs"))
                {
                    customProperties = new List<CustomProperty>();
                        // Foreign Keywords
                        customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secWFActivity" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFActivityUserLogs.GuidWFActivityUserLog" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFActivityUserLogs" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 118,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFActivityUserLog",
                        BusinessObjectSet = "secWFActivityUserLogs",
                        
                        CustomProperties = customProperties,
                        PropertyName = "secWFActivityUserLogs",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secWFActivityUserLogs.Comments",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFActivityUserLog",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFActivityUserLogs"
                    });
                }


                //Por catalogo reusable
                includeProperty = getAll;
                // Reference to a reusable catalog value: options are loaded with GetBy and a
                // predicate string instead of GetAll, and UseMode is set to the catalog key.
                if (includeProperty || specificProperties.Contains("secReusable_ActivityType"))
                {
                    customProperties = new List<CustomProperty>();
                        // ReusableCatalogKey carries the same "WFActivityType" value as the
                        // UseMode set below.
                        customProperties.Add(new CustomProperty() { Name = "ReusableCatalogKey", Value = "WFActivityType" });
                        // Foreign Keywords
                        customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secWFActivities" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secReusable_ActivityType.GuidReusableCatalogValue" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 119,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secReusableCatalogValue",
                        BusinessObjectSet = "secReusableCatalogValues",
                        PropertyNavigationKey = "GuidReusableCatalogValue",
                        PropertyNavigationText = "Title",
                        NavigationPropertyType = NavigationPropertyTypes.Foreign,
                        GetMethodName = "GetBy",
                        GetMethodParameters = "p => p.secReusableCatalog.NameKey == \"\"",
                        GetMethodDisplayText = "Title",
                        GetMethodDisplayValue = "GuidReusableCatalogValue",
                        CustomProperties = customProperties,
                        PropertyName = "secReusable_ActivityType",
                        MaxLength = 0,
                        Nullable = true,
                        UseMode = "WFActivityType",
                        IsDefaultProperty = false,
                        SortBy = "secReusable_ActivityType.Title",
                        TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalogValue",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secReusableCatalogValues"
                    });
                }


                //Por nombre de propiedad
                includeProperty = getAll;
                // First of two collections over the same secWFConnectors set; this one carries the
                // Fk value secWFActivityFrom.
                if (includeProperty || specificProperties.Contains("secWFConnectors"))
                {
                    customProperties = new List<CustomProperty>();
                        // Foreign Keywords
                        customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secWFActivityFrom" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFConnectors.GuidWFConnector" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFConnectors" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 120,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFConnector",
                        BusinessObjectSet = "secWFConnectors",
                        
                        CustomProperties = customProperties,
                        PropertyName = "secWFConnectors",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secWFConnectors.GuidWFConnector",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFConnector",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFConnectors"
                    });
                }


                //Por nombre de propiedad
                includeProperty = getAll;
                // Second collection over secWFConnectors, carrying the Fk value secWFActivityTo;
                // the suffix 1 keeps its PropertyName and SortBy distinct from the first.
                if (includeProperty || specificProperties.Contains("secWFConnectors1"))
                {
                    customProperties = new List<CustomProperty>();
                        // Foreign Keywords
                        customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secWFActivityTo" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secWFConnectors1.GuidWFConnector" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secWFConnectors" });
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 121,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secWFConnector",
                        BusinessObjectSet = "secWFConnectors",
                        
                        CustomProperties = customProperties,
                        PropertyName = "secWFConnectors1",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secWFConnectors1.GuidWFConnector",
                        TypeName = "SOLLAVOCoreSecurityModel.secWFConnector",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFConnectors"
                    });
                }


                includeProperty = getAll;
                // Users is a plain string field with no SortBy and no system or key tag.
                if (includeProperty || specificProperties.Contains("Users"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition()
                    {
                        Order = 122,
                        CustomProperties = customProperties,
                        PropertyName = "Users",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        TypeName = "String",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }



                // Storing the list makes every later call return these same PropertyDefinition
                // objects, so flag changes made by callers stay on them. For example, a first call
                // with specificProperties {"Title", "UpdatedDate"} caches two definitions with
                // Orders 101 and 129, and later calls get only those two.
                _properties = properties;

                return _properties;
            }
            else
            {
                // Cache hit: none of the arguments are consulted on this path.
                return _properties;
            }
        }

        /// <summary>
        /// Virtual para showear el mantenimiento
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secWFActivityModel> uiModel)
        {
            // The event args wrap the caller's model so that the layout hook can change it or
            // replace it.
            var e = new MyEventArgs<UIModel<secWFActivityModel>>()
            {
                UIModel = uiModel
            };
            // The layout hook runs before the AllFields check, so the AllFields override below
            // wins over any hiding done by the hook.
            this.OnVirtualLayoutSettings(this, e);
            // When the request's ApiWrapper asks for AllFields, every property of the model is
            // unhidden, including the key that is hidden by default.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);

            if (e != null)
                uiModel = e.UIModel;
        }

        /// <summary>
        /// Retorna el modelo de GetByForShow
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secWFActivityModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // With no HTTP request available, only the URL-decoded filter is used.
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();
            // A missing context is replaced by a new one holding just the current context, unlike
            // GetByJson, which falls back to GetContextRequest.
            if (contextRequest == null)
            {
                contextRequest = new SOLLAVO.Core.My.ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            // Paging, ordering and the use mode all go to the rules layer; this method does no
            // sorting or paging of its own.
            var entities = SOLLAVO.Core.Security.BR.secWFActivitiesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secWFActivityModel model = null;
            List<secWFActivityModel> models = new List<secWFActivityModel>();
            foreach (var entity in entities)
            {
                model = new secWFActivityModel();
                model.Bind(entity);
                models.Add(model);
            }
            // The UIModel is built in GetBy mode, so Title, UpdatedDate and GuidWFActivity are
            // made visible before Showing runs.
            var uiModel = GetContextModel(UIModelContextTypes.GetBy, null);
            uiModel.Items = models;
            // Showing may replace uiModel through the ref parameter, so the returned object can
            // differ from the one built above.
            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Retorna el modelo de GetBy
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secWFActivityModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            // Runs the full UI pipeline, including the layout hook and property metadata, and then
            // keeps only the bound items.
            var result = this.GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return result.Items;
        }

        /// <summary>
        /// Retorna el modelo de getByKey
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secWFActivityModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            // Overload for callers that want no related data loaded: includes is passed as null.
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Retorna el modelo de getByKey
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secWFActivityModel GetByKey(string id, string includes, bool dec)
        {
            // Overload for callers with no context at hand; the main overload then resolves one
            // through GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Retorna el modelo de GetByKey
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secWFActivityModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            secWFActivityModel result = null;
            ControllerEventArgs<secWFActivityModel> e = null;
            // Dashes become slashes before the encoded-key path; the decoded path below parses the
            // original id and does not use this value. A null id throws here, before any branch is
            // taken.
            var uiId = id.Replace("-", "/");
            var isCancel = false;
            secWFActivityModel item = null;
            if (e != null)
            {
                isCancel = e.Cancel;
                item = e.Item;
            }

            if (!isCancel && item == null)
            {
                Guid? uid = Guid.Empty;
                // dec = true means id is already a plain Guid string such as
                // "3f2504e0-4f89-11d3-9a0c-0305e82c3301"; otherwise it is first passed through
                // Utils.GetPropertyKey and the result is parsed.
                if (dec)
                {
                    uid = new Guid(id);
                }
                else
                {
                    uid = new Guid(Utils.GetPropertyKey(uiId));
                }
                result = new secWFActivityModel();
                // Context is resolved only when it is needed, so callers that pass null still get
                // a lookup with the current request's context.
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                // uid.Value is safe to read here because both branches above assign a parsed Guid;
                // includes is passed through so the rules layer can load related data.
                var entity = secWFActivitiesBR.Instance.GetByKey(uid.Value, GetUseMode(), contextRequest, includes);
                // A missing record makes the method return null at once, so callers must check for
                // null before using the model.
                if(entity != null)
                    result.Bind(entity);
                else
                    return null;
            }
            else
            {
                result = item;
            }

            // Every model returned from this method is marked as existing, so later saves treat it
            // as an update and not an insert.
            result.IsNew = false;
            return result;
        }

        /// <summary>
        /// Retorna el modelo para un mantenimiento
        /// </summary>
        /// <param name="formMode">Modo del mantenimiento</param>
        /// <param name="model">Modelo del registro</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secWFActivityModel> GetContextModel(UIModelContextTypes formMode, secWFActivityModel model)
        {
            // Public form of the builder: the key is treated as not decoded and no id is supplied.
            return GetContextModel(formMode, model, false, null) ;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secWFActivityModel> GetContextModel(UIModelContextTypes formMode, secWFActivityModel model, bool decript, Guid? id)
        {
            // A new UIModel is made on every call, but its Properties come from the shared cache
            // of GetProperties.
            UIModel<secWFActivityModel> uiModel = new UIModel<secWFActivityModel>(true, "secWFActivities");


            // These identifiers tie the UI model to this module, entity set and controller route;
            // PropertyKeyName must match the key definition built in GetProperties.
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = this.GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secWFActivity";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secWFActivity";
            uiModel.EntitySetName = "secWFActivities";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secWFActivities";
            uiModel.PropertyKeyName = "GuidWFActivity";
            // The definitions come from the cache, so the visibility changes made below are made
            // on the shared definitions themselves.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // The default list order is newest update first, using UpdatedDate.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;


            switch (formMode)
            {
                case UIModelContextTypes.Add:
                    // Add mode first unhides every non-foreign-key definition not named "Id";
                    // GuidWFActivity is included because its name is not "Id" and it is not a
                    // foreign key.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    // Then every definition tagged with a system property other than Id is hidden
                    // again through SetHide. CreatedDate is unhidden by the line above and hidden
                    // by this one, so the order of these two steps matters.
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Edit:
                    // Edit mode unhides non-foreign-key definitions whose SystemProperty is not
                    // Id; an untagged one has a null SystemProperty, which also passes.
                    // GuidWFActivity keeps the IsHidden = true it was built with, while the audit
                    // fields become visible.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                case UIModelContextTypes.Read:
                    break;
                case UIModelContextTypes.Consult:
                    break;
                case UIModelContextTypes.GetBy:
            // List mode shows Title, UpdatedDate and the key. Each lookup is guarded because a
            // cached list built for specific properties may lack any of them.
            if (uiModel.Properties.Find(p => p.PropertyName == "Title") != null)
            {
                uiModel.Properties.Find(p => p.PropertyName == "Title").IsHidden = false;
            }
            if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
            {
                uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
            }
            if (uiModel.Properties.Find(p => p.PropertyName == "GuidWFActivity") != null)
            {
                uiModel.Properties.Find(p => p.PropertyName == "GuidWFActivity").IsHidden = false;
            }
                    break;
                case UIModelContextTypes.Unknown:
                    break;
            }

            // Runs after the form-mode switch, so it works on the flags already set for the chosen
            // mode.
            SetDefaultProperties(uiModel);

            // Read, Consult and Unknown modes leave the flags exactly as the cache holds them.
            return uiModel;
        }
        #endregion

        #endregion

    }
}
