/*
 * Serves the tag records of the SOLLAVOCoreSecurity area over HTTP. It turns request models into
 * secTag business objects and hands them to the secTagsBR singleton to create, bulk create,
 * update, delete, count and query. Reads go through GetByForShow, which filters through the
 * business layer, binds each result into a secTagModel and wraps the list in a UIModel built by
 * GetContextModel. GetContextModel takes its property descriptors from GetProperties, which fills
 * the _properties field on first use and returns that same list on every later call in the
 * controller instance. Write endpoints answer REST callers with the ResolveApiResponse envelope
 * and other callers with plain content or a JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using System.Collections.Generic;
using Utils = SOLLAVO.Core.Entities.Utils;
using System;
using System.Web;
using SOLLAVO.Core;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.Api.Models.secTags;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using System.Dynamic;
using System.Linq;
using System.IO;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;

namespace SOLLAVO.Core.Security.Api.Controllers {
    /// <summary>
    /// With ASP.NET Core token replacement, the route resolves to "SOLLAVOCoreSecurity/secTags",
    /// because the Controller suffix is dropped from the class name.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]

    public class secTagsController : ControllerBase<secTagModel> {


        ControllerEventArgs<secTagModel> e = null;


        /// <summary>
        /// Filtra las entidades administradas en el controlador.
        /// </summary>
        /// <param name="sender">Objeto que invoca este método.</param>
        /// <param name="e">Argumento del evento, contiene además una instancia de Propiedades de Controlador.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secTagModel>> e) {
        }


        /// <summary>
        /// Edita los comandos exportables, que incluyen: excel, word, pdf y exportación masiva.
        /// </summary>
        /// <param name="sender">Objeto que invoca este método.</param>
        /// <param name="e">Argumento del evento, contiene además una instancia de la colección de acciones de contexto.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secTagModel>> e) {
        }


        /// <summary>
        /// Evento disparador previo a la descarga de documentos.
        /// </summary>
        /// <param name="sender">Objeto que invoca este método.</param>
        /// <param name="e">Argumento del evento, contiene además una instancia con las acciones de contexto de descarga de documentos.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secTagModel>> e) {
        }


        /// <summary>
        /// Editar el descriptor UIModel para tabular, buscar, exportar, crear, editar, eliminar y otros tópicos referentes al UI.
        /// </summary>
        /// <param name="sender">Objeto que invoca este método.</param>
        /// <param name="e">Argumento del evento, contiene además una instancia de descriptor UIModel.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secTagModel>> e) {
        }
        

		
		/// <summary>
        /// Seteo de valores referente a la conexión UI de detalle (Grid, Expand Collection, etc)
        /// </summary>
        /// <param name="sender">Objeto que invoca este método.</param>
        /// <param name="e">Argumento del evento, contiene además una instancia de la nueva configuración de UI .</param>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secTagModel>> e) {
        }


        /// <summary>
        /// Acciona los procesos necesario ante una evento de autorización (a nivel de akcion de API) del usuario actualmente logueado con cada uno de los 
		/// endpoints del API, esto permite definir reglas de negocio del lado del servidor.
        /// </summary>
        /// <param name="e">Argumento del evento, contiene además información del mensaje, resultado, sessión de usuario y el 
        /// endpoint que se quiere autorizar.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e) {
            //ESTO SE EJECUTA EN CADA CALL A UN ENDPOINT DEL API, ESTO ES PARA VALIDAR A NIVEL DE SERVICIO LA SEGURIDAD DE LA INVOCACIÓN DE UN ENDPOINT
            //NOTA: NO CONFUNDIR CON AUTENTICACIÓN - AL MOMENTO DE ENTRAR AQUI, SE ENTIENDE QUE EL USUARIO AYA PASADO LA AUTENTICACIÓN
            return e.ValidResult;
        }

        /// <summary>
        /// Creates one tag and shapes the reply from data.ReturnType. With ReturnType null the
        /// payload is null. With "key" it is only the new Id. With any other value, for example
        /// "item", it is the whole model built from the created secTag.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateGen(ApiWrapperCreate<secTagModel> data, ContextRequest contextRequest) {
            // The wrapped model is turned into a business object, and the business layer's return
            // value is what gets echoed back, not the incoming item.
            var secTag = secTagsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // A null ReturnType skips building the reply model entirely and still reports success
            // with no payload.
            if (data.ReturnType != null) { //sino hay valor debe devolver ok o algo que no rompa el script
                // The reply model is built from the object Create returned, so its Id carries
                // whatever key the business layer assigned.
                var returnValue = new secTagModel(secTag);

                if (data.ReturnType == "key") {
                    return this.ResolveApiResponse("success", null, null, returnValue.Id);

                } else {
                    return this.ResolveApiResponse("success", null, null, returnValue);
                }
            } else {
                return this.ResolveApiResponse("success", null, null, null);
            }

        }

        /// <summary>
        /// Converts every item in data.Items first and then passes the whole list to CreateBulk in
        /// a single call. The reply is always a success envelope with no payload, so created keys
        /// are not returned.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secTagModel> data, ContextRequest contextRequest) {
            var secTags = new List<secTag>();
            foreach (var item in data.Items) {
                secTags.Add(item.GetBusinessObject());
            }
            secTagsBR.Instance.CreateBulk(secTags, contextRequest);
            // No try/catch surrounds CreateBulk, so a failure there propagates out of this method
            // instead of producing an error envelope.
            return this.ResolveApiResponse("success", null, null, null);
        }
                

        /// <summary>
        /// Delegates straight to GetByJson, which supplies the context fallback and REST error
        /// handling.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams) {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// A context that lacks a Company or a User counts as missing and is replaced whole, not
        /// patched field by field.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams) {
            // The null checks run left to right, so Company and User are only read when
            // contextRequest itself is non-null.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null) {
                contextRequest = GetContextRequest();
            }
            // Only REST calls wrap the query in try/catch and turn an exception into a JSON error
            // holding a generic error message. Other calls let the exception propagate.
            if (!IsRESTRequest) {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            } else {
                try {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                } catch (Exception) {
                    return Json(new { status = "error", internalCode = "exception", internalError = "An error occurred while processing the request." });
                }
            }
        }

        /// <summary>
        /// Returns the number of tags matching the filter as the success payload. Filter
        /// interpretation is left entirely to secTagsBR.GetCount.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest) {
            int count = secTagsBR.Instance.GetCount(filter, contextRequest);
            return this.ResolveApiResponse("success", null, null, count);
        }

        /// <summary>
        /// Reads one tag by its plain Guid text: dec is true, so GetByKey parses id directly
        /// instead of decoding it. When no tag matches, GetByKey returns null and that null is sent
        /// as the payload of a success reply.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest) {
            secTagModel secTag = this.GetByKey(id, contextRequest, true);
            return this.ResolveApiResponse("success", null, null, secTag);
        }

        /// <summary>
        /// Converts all models before the try block and then deletes them in one call. An exception
        /// during conversion therefore escapes, while one from Delete becomes an error reply whose
        /// shape depends on IsRESTRequest.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiDeleteGen(List<secTagModel> models, ContextRequest contextRequest) {
            var secTags = new List<secTag>();
            foreach (var model in models) {
                secTags.Add(model.GetBusinessObject());
            }

            try {
                // The whole list goes to the business layer at once, so success or failure is
                // reported for the batch, not per item.
                secTagsBR.Instance.Delete(secTags, contextRequest);
                // REST callers get the standard envelope. Other callers get the plain text "ok",
                // or a generic error message serialized as JSON.
                if (IsRESTRequest) {
                    return this.ResolveApiResponse("success", null, null, null);
                } else {
                    return Content("ok");
                }
            } catch (Exception) {
                if (IsRESTRequest) {
                    return this.ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                } else {
                    return Json("An error occurred while processing the request.");
                }
            }
        }

        /// <summary>
        /// Updates each model in turn. When the request names specific properties, every item goes
        /// through UpdateAgile; otherwise every item goes through Update. The whole batch uses one
        /// path, never a mix.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override ActionResult ApiUpdateGen(List<secTagModel> models, ContextRequest contextRequest) {
            var secTags = new List<secTag>();
            foreach (var model in models) {
                secTags.Add(model.GetBusinessObject());
            }

            try {
                // Reading CustomQuery.SpecificProperties sits inside the try, so a failure here is
                // reported like any other update error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0) {
                    // Items are sent one by one. If one throws, the loop stops, and the items
                    // before it have already been passed to the business layer.
                    foreach (var item in secTags) {
                        secTagsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }else {
                    foreach (var item in secTags) {
                        secTagsBR.Instance.Update(item, contextRequest);
                    }
                }
                // The reply mirrors ApiDeleteGen: an envelope for REST callers, the text "ok" for
                // others.
                if (IsRESTRequest) {
                    return this.ResolveApiResponse("success", null, null, null);
                } else {
                    return Content("ok");
                }
            } catch (Exception) {
                if (IsRESTRequest) {
                    return this.ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                } else {
                    return Json("An error occurred while processing the request.");
                }
            }
        }


        private void Validations(secTagModel model) {
        }


        #region METODOS DE INTERFAZ USUARIO - JAVASCRIPT
        /// <summary>
        /// Evento disparador que permite controlar la autenticación. Este método debe de ser editado según se necesite.
        /// </summary>
        /// <param name="context">Recibe el contexto actual para validar que el requerimiento es válido.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context) {
            // Returns the received context unchanged; no check is applied here.
            return context;
        }
        #endregion




        #region METODOS - SERVER

        /// <summary>
        /// traer todos los elementos del controlador actual
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		public List<secTagModel> GetAll() {
            // Uses an empty filter and a fresh ContextRequest carrying only a CustomQuery, so
            // results are ordered by Title ascending and no caller context is passed.
            List<secTag> secTags = secTagsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Title", SortDirection = SortDirection.Ascending } });
            List<secTagModel> secTagModels = new List<secTagModel>();
            secTagModel secTagModel = null;
            // Each business object gets its own new model through Bind, so the returned list holds
            // no shared instances.
            foreach (var secTag in secTags) {
                secTagModel = new secTagModel();
                secTagModel.Bind(secTag);
                secTagModels.Add(secTagModel);
            }
            return secTagModels;
        }


        /// <summary>
        /// Caches the property descriptors for this controller instance. The first GetProperties
        /// call fills it, and later calls return the same list object, so changes made to its
        /// entries stay visible to later callers.
        /// </summary>
        private List<PropertyDefinition> _properties = null;
        /// <summary>
        /// nos devuelve todas las propiedades de la entidad seleccionada
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties) {
            // Forwards with decripted false and no id.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds the descriptor list for the tag entity. When _properties is already set, it
        /// returns that list as is, ignoring the current arguments. For example, a first call with
        /// {"Title"} caches a one-entry list, and a later call with no filter still gets that one
        /// entry.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties) {
            // useAll stays true when specificProperties is null or empty, which means every
            // property is described. Passing {"Title", "Bytes"} sets it false, and only those two
            // descriptors are added.
            bool useAll = true;
            if (specificProperties != null && specificProperties.Length > 0) {
                useAll = false;
            }
            List<CustomProperty> customProperties = new List<CustomProperty>();
            
            // Only the first call in the controller instance builds the list; every later call
            // goes straight to the else branch.
            if (_properties == null) {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();
                
                
                string guidTagText = GetRouteDataOrQueryParam("id");
                if (guidTagText != null) {
                    if (!decripted) {
                        guidTagText = Utils.GetPropertyKey(guidTagText.Replace("-", "/"), "GuidTag");
                    } else {
                        if (id.HasValue) guidTagText = id.Value.ToString();
                    }
                }
                bool includeProperty = true;
                

                    // includeProperty is reset from useAll before each property, so the include
                    // decision for one property never carries over to the next.
                    includeProperty = useAll;
                // Contains is reached only when useAll is false, and useAll is false only when
                // specificProperties is non-null, so this check cannot dereference null.
                if (includeProperty || specificProperties.Contains("GuidTag")) {
                    customProperties = new List<CustomProperty>();
                    
                    // GuidTag is the primary key, marked IdKeyPrimary, required and hidden by
                    // default. GetContextModel relies on that SystemProperty value to tell it
                    // apart from the other system properties.
                    properties.Add(new PropertyDefinition() { Order = 100, CustomProperties = customProperties, PropertyName = "GuidTag", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.IdKeyPrimary, IsDefaultProperty = false, SortBy = "GuidTag", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                
                    includeProperty = useAll;
                if (includeProperty || specificProperties.Contains("Title")) {
                    customProperties = new List<CustomProperty>();
                    
                    // Title is the only required text field and the default property, capped at
                    // 100 characters. GetAll and GetContextModel's Manager mode both refer to it
                    // by name.
                    properties.Add(new PropertyDefinition() { Order = 101, CustomProperties = customProperties, PropertyName = "Title", MaxLength = 100, IsRequired = true, IsDefaultProperty = true, SortBy = "Title", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                
                    includeProperty = useAll;
                if (includeProperty || specificProperties.Contains("Title_EN")) {
                    customProperties = new List<CustomProperty>();
                    
                    // Title_EN and Title_ES are optional 100-character variants of Title.
                    properties.Add(new PropertyDefinition() { Order = 102, CustomProperties = customProperties, PropertyName = "Title_EN", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "Title_EN", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                
                    includeProperty = useAll;
                if (includeProperty || specificProperties.Contains("Title_ES")) {
                    customProperties = new List<CustomProperty>();
                    
                    properties.Add(new PropertyDefinition() { Order = 103, CustomProperties = customProperties, PropertyName = "Title_ES", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = "Title_ES", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                
                    includeProperty = useAll;
                if (includeProperty || specificProperties.Contains("TagKey")) {
                    customProperties = new List<CustomProperty>();
                    
                    // TagKey is optional and limited to 50 characters.
                    properties.Add(new PropertyDefinition() { Order = 104, CustomProperties = customProperties, PropertyName = "TagKey", MaxLength = 50, Nullable = true, IsDefaultProperty = false, SortBy = "TagKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                
                    includeProperty = useAll;
                if (includeProperty || specificProperties.Contains("Bytes")) {
                    customProperties = new List<CustomProperty>();
                    
                    // Bytes carries the StorageLenght system role, so in New mode GetContextModel
                    // hides it again after unhiding the other fields.
                    properties.Add(new PropertyDefinition() { Order = 105, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.StorageLenght, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                
                    includeProperty = useAll;
                if (includeProperty || specificProperties.Contains("CreatedDate")) {
                    customProperties = new List<CustomProperty>();
                    
                    // CreatedDate and UpdatedDate carry system roles; UpdatedDate is also flagged
                    // IsUpdatedDate. Order jumps from 106 to 116 for UpdatedDate, so it sorts
                    // after the navigation property at 108.
                    properties.Add(new PropertyDefinition() { Order = 106, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CdCreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                
                    includeProperty = useAll;
                if (includeProperty || specificProperties.Contains("UpdatedDate")) {
                    customProperties = new List<CustomProperty>();
                    
                    properties.Add(new PropertyDefinition() { Order = 116, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.CdLastUpdated, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                
                    includeProperty = useAll;
                // secContentTags is a one-to-many navigation property. Its custom properties name
                // the foreign-key side ("secTag"), the path used for filtering, and the business
                // object set to load from.
                if (includeProperty || specificProperties.Contains("secContentTags")) { 
                    customProperties = new List<CustomProperty>();
                    
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secTag" });
                    
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secContentTags.GuidContentTag" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secContentTags" });
                    

                         // Sorting on this column goes through secContentTags.GuidContent, while
                         // filtering uses secContentTags.GuidContentTag, as set in the custom
                         // properties above.
                         properties.Add(new PropertyDefinition() { Order = 108, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secContentTag", BusinessObjectSet = "secContentTags", CustomProperties = customProperties, PropertyName = "secContentTags", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secContentTags.GuidContent", TypeName = "SOLLAVOCoreSecurityModel.secContentTag", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secContentTags" });
                         
                }
                
                // The cache is stored whatever subset was requested, so a partial list built here
                // is what every later call receives.
                _properties = properties;

                return _properties;
            } else {
                return _properties;
            }

        }
                

        /// <summary>
        /// Runs the layout hook on the model, then unhides every property when the request's
        /// ApiWrapper asks for all fields. It writes the event's UIModel back through ref, so a
        /// hook that replaces the model takes effect for the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		private void Showing(ref UIModel<secTagModel> uiModel) {
            MyEventArgs<UIModel<secTagModel>> e = new MyEventArgs<UIModel<secTagModel>>() { UIModel = uiModel };

            OnVirtualLayoutSettings(this, e);

            // AllFields is read only when both ContextRequest and its ApiWrapper are present, so
            // an absent wrapper leaves visibility as the hook set it.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields) {
                // This changes IsHidden on the descriptor objects themselves, which are the cached
                // _properties entries when the model came from GetContextModel.
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);

            }
            if (e != null) {
                uiModel = e.UIModel;
            }
        }

        /// <summary>
        /// Queries tags and returns them inside a Manager-mode UIModel. The items are bound from
        /// business objects, and visibility comes from GetContextModel and then Showing.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secTagModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest = null, params object[] extraParams) {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // For example, filter "Title" with q "=x" gives "Title=x". Request is checked first so
            // the method also works when no HTTP request is attached.
            if (Request != null && !string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();

            // A missing context is replaced by a new one carrying only the current Context, not by
            // GetContextRequest as in GetByJson and GetByKey.
            if (contextRequest == null) {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }

            // The combined filter goes to the business layer.
            List<secTag> secTags = secTagsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secTagModel secTagModel = null;
            List<secTagModel> secTagModels = new List<secTagModel>();

            foreach (var secTag in secTags) {
                secTagModel = new secTagModel();
                secTagModel.Bind(secTag);
                secTagModels.Add(secTagModel);
            }

            UIModel<secTagModel> uiModel;
            // The model is built with no current item, and the Manager branch in GetContextModel
            // unhides Title, UpdatedDate and GuidTag for the list view.
            uiModel = GetContextModel(UIModelContextTypes.Manager, null);
            uiModel.Items = secTagModels;
            // Showing must run after Items is set because a layout hook may work on the items as
            // well as the properties.
            Showing(ref uiModel);


            return uiModel;
        }

        /// <summary>
        /// Runs the same query as GetByForShow and keeps only the bound items, discarding the
        /// UIModel wrapper.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override List<secTagModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest = null, params object[] extraParams) {
            UIModel<secTagModel> by = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return by.Items;
        }

        /// <summary>
        /// Passes no includes to the full GetByKey overload.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected secTagModel GetByKey(string id, ContextRequest contextRequest, bool dec) {
            // dec true means id is plain Guid text; dec false means it is an encoded key, decoded
            // below.
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Passes no context, so the full overload falls back to GetContextRequest.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected secTagModel GetByKey(string id, string includes, bool dec) {
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
		protected secTagModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec) {
            secTagModel secTagModel = null;
            ControllerEventArgs<secTagModel> e = null;

            // Dashes are turned back into slashes before decoding. The encoded form travels with
            // "-" in place of "/", the same mapping GetProperties uses on the route id.
            string id_ = id.Replace("-", "/");
            bool cancel = false;
            secTagModel item = null;
            if (e != null) {
                cancel = e.Cancel;
                item = e.Item;
            }
            if (!cancel && item == null) {
                Guid key = Guid.Empty;
                if (dec) {
                    // new Guid throws a FormatException when id is not valid Guid text, and
                    // nothing here catches it.
                    key = new Guid(id);
                } else {
                    // The decoded key text is parsed as a Guid, so a decode result that is not
                    // Guid text also throws here.
                    key = new Guid(Utils.GetPropertyKey(id_));
                }
                secTagModel = new secTagModel();
                // The context is resolved only on the lookup path, after the key has been parsed.
                if (contextRequest == null) {
                    contextRequest = GetContextRequest();
                }

                // includes is handed to the business layer unchanged; a null value means no
                // related sets are requested.
                secTag secTag = secTagsBR.Instance.GetByKey(key, GetUseMode(), contextRequest, includes);
                // A missing record makes the method return null instead of an empty model, so
                // callers must check for null.
                if (secTag != null) secTagModel.Bind(secTag);
                else return null;
            } else {
                secTagModel = item;
            }

            // Marks the result as an existing record.
            secTagModel.IsNew = false;

            return secTagModel;
        }


        /// <summary>
        /// Uses the key-less overload of GetContextModel, which passes decript false and no id to
        /// GetProperties.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected override UIModel<secTagModel> GetContextModel(UIModelContextTypes formMode, secTagModel model) {
            return GetContextModel(formMode, model, false, null);
        }


		
      
        /// <summary>
        /// Builds the UIModel descriptor for the tag entity: identity, module and routing names,
        /// property descriptors, a default sort, and visibility rules per form mode.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		private UIModel<secTagModel> GetContextModel(UIModelContextTypes formMode, secTagModel model, bool decript, Guid? id) {
            UIModel<secTagModel> uiModel = new UIModel<secTagModel>(true, "secTags") {
                UseMode = GetUseMode(),
                Controller = this,
                OverrideApp = GetOverrideApp(null),
                ContextType = formMode,
                Id = "secTag",
                ModuleKey = "SOLLAVOCoreSecurity",
                ModuleNamespace = "SOLLAVO.Core.Security",
                EntityKey = "secTag",
                EntitySetName = "secTags",
                AreaAction = "SOLLAVOCoreSecurity",
                ControllerAction = "secTags",
                PropertyKeyName = "GuidTag"
            };
            // The descriptors come from the _properties cache, so visibility changes made below
            // modify the same objects that later calls in this controller instance receive.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // The default sort is by UpdatedDate ascending, so the least recently updated tags
            // come first unless the request overrides the order.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Ascending;

            switch (formMode) {
                case UIModelContextTypes.New:
                    // New mode first unhides every descriptor except one named "Id" and foreign
                    // keys. For this entity that includes GuidTag, Bytes, CreatedDate and
                    // UpdatedDate.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    // The second pass then hides every property with a system role other than the
                    // primary key, which puts Bytes, CreatedDate and UpdatedDate back out of view.
                    // Swapping these two steps would leave them visible.
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.IdKeyPrimary).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Edit:
                    // Edit mode unhides everything except the primary key, foreign keys and "Id",
                    // so GuidTag keeps the hidden flag it was defined with.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.IdKeyPrimary && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;
                case UIModelContextTypes.Details:
                    break;
                case UIModelContextTypes.Delete:
                    break;
                case UIModelContextTypes.Manager:
                    // Each lookup is guarded because the cached list may hold only a subset of
                    // properties when it was first built for specific ones.
                    if (uiModel.Properties.Find(p => p.PropertyName == "Title") != null) {
                        uiModel.Properties.Find(p => p.PropertyName == "Title").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null) {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }

                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidTag") != null) {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidTag").IsHidden = false;
                    }
                    
                    break;
                case UIModelContextTypes.Search:
                    break;
            }

            // Defaults are applied last, after all mode-specific visibility changes.
            SetDefaultProperties(uiModel);

            return uiModel;
        }

        #endregion
    }
}
