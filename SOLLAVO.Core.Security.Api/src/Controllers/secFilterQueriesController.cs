/*
 * Serves the REST endpoints and UI metadata for filter-query records by turning incoming
 * secFilterQueryModel objects into secFilterQuery business objects, passing them to
 * secFilterQueriesBR.Instance, and wrapping the outcome with ResolveApiResponse, Content or Json.
 * Reads go through GetByForShow, which fetches entities, binds each into a model and packs them
 * into a UIModel built by GetContextModel. GetContextModel takes its property metadata from
 * GetProperties, which caches the list it builds in _properties on the controller instance.
 * Visibility of that metadata is then adjusted by form mode and by the Showing step, which raises
 * the layout hook and can unhide every field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SOLLAVO.Core;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Security.Api.Models.secFilterQueries;

namespace SOLLAVO.Core.Security.Api.Controllers
{	
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]	
    public class secFilterQueriesController : ControllerBase<secFilterQueryModel>
    {            
        private ControllerEventArgs<secFilterQueryModel> e = null;
        /// <summary>
        /// Cache for the property metadata. It is filled by the first GetProperties call and
        /// returned as-is by every later call on the same controller instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        #region "Override Virtual API"
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secFilterQueryModel>> e)
            {
    
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secFilterQueryModel>> e)
            {
    
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secFilterQueryModel>> e)
            {
    
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secFilterQueryModel>> e)
            {
    
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secFilterQueryModel>> e)
            {
    
            }

            /// <summary>
            /// Hands back the authorization result the base already computed, so this controller
            /// adds no rule of its own.
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
            {
                return e.ValidResult;
            }
        #endregion

        #region "Api"

            /// <summary>
            /// Inserta Uno Mediante API
            /// </summary>
            /// <param name="data">Modelo a insertar</param>
            /// <returns>Resultado de la actualización (ok o error)</returns>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiCreateGen(ApiWrapperCreate<secFilterQueryModel> data, ContextRequest contextRequest)
            {
                // The model is converted to a business object before the create call, so the
                // stored entity is what secFilterQueriesBR returns, not the incoming model.
                var createdQuery  = secFilterQueriesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
                // ReturnType chooses the response body: null returns no data, "key" returns only
                // the new record's Id, and any other value returns the whole model rebuilt from
                // the created entity.
                if (data.ReturnType != null)
                {
                    var v = new secFilterQueryModel(createdQuery);
                    if (data.ReturnType == "key")
                    {
                        return ResolveApiResponse("success", null, null, v.Id);
                    }
                    return ResolveApiResponse("success", null, null, v);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, null);
                }
            }
            /// <summary>
            /// Inserta Varios Mediante API
            /// </summary>
            /// <param name="data">Modelos a insertar</param>
            /// <returns>Resultado de la actualización (ok o error)</returns>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secFilterQueryModel> data, ContextRequest contextRequest)
            {
                // Every model is converted before anything is stored, and the whole list then goes
                // to the business layer in a single CreateBulk call. There is no try/catch here,
                // so any exception from conversion or creation propagates to the caller.
                var array = new List<secFilterQuery>();
                foreach (secFilterQueryModel model in data.Items)
                {  
                    array.Add(model.GetBusinessObject());
                }
                secFilterQueriesBR.Instance.CreateBulk(array, contextRequest);
                return ResolveApiResponse("success", null, null, null);
            }
            /// <summary>
            /// Retorna datos almacenados (En un formato de representacion Json) en el origen de datos, se puede especificar
            /// una Expresion (parámetro filter) con el lenguaje de consultas AbcExpressionLanguage 
            /// la cual sera ejecutada en el motor de datos, ejempo ?filter=Id>5
            /// </summary>
            /// <returns>Resultado (ok or error)</returns>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
            {
                return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            [ApiExplorerSettings(IgnoreApi = true)]
            protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
            {
                // A context missing its company or user is replaced as a whole by
                // GetContextRequest(), not merged field by field.
                if (contextRequest==null || contextRequest.Company == null || contextRequest.User == null)
                {
                    contextRequest = GetContextRequest();
                }
                // Only REST requests turn exceptions into a JSON error body carrying a generic
                // error message; other requests let the exception propagate.
                if (IsRESTRequest)
                {
                    try
                    {
                        return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                    }
                    catch (Exception)
                    {
                        return Json(new
                        {
                            status = "error",
                            errorType = "exception",
                            errorDescription = "An error occurred while processing the request."
                        });
                    }
                }
                else
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
            }            
            /// <summary>
            /// Obtiene Registros por Filtro Aplicado
            /// </summary>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
            {
                // Returns only the count of records matching the filter, not the records
                // themselves.
                var items = secFilterQueriesBR.Instance.GetCount(filter, contextRequest);
                return ResolveApiResponse("success", null, null, items);
            }
            /// <summary>
            /// Recorado por Clave
            /// </summary>
            /// <param name="id">Clave del Registro</param>
            /// <returns>Resultado (ok or error)</returns>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
            {
                // Passes dec = true, so id must be a plain Guid string and is parsed directly.
                // When no record matches, GetByKey returns null and the response is still
                // "success" with a null item.
                var item = GetByKey(id, contextRequest, true);
                return ResolveApiResponse("success", null, null, item);
            }
            /// <summary>
            /// Borrar Uno o Varios
            /// </summary>
            /// <param name="models">Modelos a Borrar</param>
            /// <returns>Resultado de la actualización (ok o error)</returns>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiDeleteGen(List<secFilterQueryModel> models, ContextRequest contextRequest)
            {
                // The conversion runs outside the try block, so a failure while converting a model
                // propagates instead of producing the error response below.
                var objs = new List<secFilterQuery>();
                foreach (secFilterQueryModel model in models)
                {  
                    objs.Add(model.GetBusinessObject());
                }  
                try
                {            
                    // All business objects are deleted in one call. REST callers get a
                    // ResolveApiResponse body, while other callers get the plain text "ok", or a
                    // JSON string on failure.
                    secFilterQueriesBR.Instance.Delete(objs, contextRequest);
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
            /// <summary>
            /// Update Uno o Varios
            /// </summary>
            /// <param name="models">Modelos a Actualizar</param>
            /// <returns>Resultado </returns>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiUpdateGen(List<secFilterQueryModel> models, ContextRequest contextRequest)
            {
                var objs = new List<secFilterQuery>();
                foreach (secFilterQueryModel model in models)
                {  
                    objs.Add(model.GetBusinessObject());
                }  
                try
                {
                    // When the request names specific properties, each object goes through
                    // UpdateAgile instead of the full Update. This reads
                    // contextRequest.CustomQuery, so both it and its SpecificProperties must be
                    // non-null.
                    if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                    {
						// Objects are updated one at a time. If one fails, the objects before it
						// have already been passed to the business layer, and the catch then
						// reports an error for the whole batch.
						foreach (secFilterQuery o in objs)
						{
							secFilterQueriesBR.Instance.UpdateAgile(o, contextRequest);
						}
                    }
                    else
                    {
						foreach (secFilterQuery o in objs)
						{
							secFilterQueriesBR.Instance.Update(o, contextRequest);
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
            private void Validations(secFilterQueryModel model)
            {
            
            }
            /// <summary>
            /// Método Autorización
            /// </summary>
            /// <param name="context">Contexto con el que vino el usuario</param>
            [ApiExplorerSettings(IgnoreApi = true)]
            public object Authorization(object context)
            {
                // Returns the given context unchanged.
                return context;
            }
        #endregion

        #region "Internal Methods"
            [ApiExplorerSettings(IgnoreApi = true)]
            public List<secFilterQueryModel> GetAll()
            {
                // Loads every record with an empty filter, using a fresh ContextRequest sorted by
                // Title ascending, so the caller's context and use mode play no part here.
                List<secFilterQuery> items = secFilterQueriesBR.Instance.GetBy("",new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Title", SortDirection = SortDirection.Asc } });
                List<secFilterQueryModel> models = new List<secFilterQueryModel>();
                secFilterQueryModel vm = null;
                foreach (secFilterQuery entity in items)
                {
                    // Each model is created and bound separately, so every list element is its own
                    // instance.
                    vm = new secFilterQueryModel();
                    vm.Bind(entity);
                    models.Add(vm);
                }
                return models;
            } 
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
            {
                // Forwards with decripted = false and no id. Given the caching below, the result
                // is the cached list whenever one already exists.
                return GetProperties(uiModel, false, null, specificProperties);
            }
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
            {
                // When specificProperties is null or empty, every property is included. Otherwise
                // each block below adds its property only if its name is listed, e.g. ("Title",
                // "IsShared") yields just those two definitions. Because `all` is false only when
                // specificProperties is non-null, the Contains calls never run on null.
                var all = true;
                if (specificProperties != null && specificProperties.Length > 0)
                {
                    all = false;
                }
                var customProperties = new List<CustomProperty>();
                // Once a list is cached, it is returned whatever uiModel, decripted, id or
                // specificProperties this call receives. A call that first cached a subset
                // therefore makes every later call on this instance see that same subset.
                if (_properties != null)
                {
                    return _properties;
                }
                var properties = new List<PropertyDefinition>();
                var key = GetRouteDataOrQueryParam("id");
                if (key != null)
                {
                    if (!decripted)
                    {
                        key = Utils.GetPropertyKey(key.Replace("-", "/"), "GuidFilterQuery");
                    }
                    else
                    {
                        if (id != null)
                            key = id.Value.ToString();
                    }
                }

                var includeProperty = true;
                bool showAll = false;

                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.New || uiModel.ContextType == UIModelContextTypes.Lookup)
                    showAll = true;
                includeProperty = all;
                // Title is the only property marked IsDefaultProperty, and it is required with a
                // 255-character limit. Its Order of 100 starts the sequence that runs through 113
                // for the following blocks.
                if (includeProperty || specificProperties.Contains("Title"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
						Order=100,
                        CustomProperties = customProperties,
                        PropertyName = "Title",
                        MaxLength = 255,
                        IsRequired = true,
                        IsDefaultProperty = true,
                        SortBy = "Title",
                        TypeName = "String",
                            IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                includeProperty = all;
                // MaxLength 0 is used here and on most other text and non-text fields, while only
                // Title (255) and UseMode (50) carry a positive limit.
                if (includeProperty || specificProperties.Contains("QueryLinq"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
						Order=101,
                        CustomProperties = customProperties,
                        PropertyName = "QueryLinq",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "QueryLinq",
                        TypeName = "String",
                            IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("HtmlContent"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
						Order=102,
                        CustomProperties = customProperties,
                        PropertyName = "HtmlContent",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "HtmlContent",
                        TypeName = "String",
                            IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("IsShared"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
						Order=103,
                        CustomProperties = customProperties,
                        PropertyName = "IsShared",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "IsShared",
                        TypeName = "Boolean",
                            IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                includeProperty = all;
                // The four audit fields CreatedBy, UpdatedBy, CreatedDate and UpdatedDate are
                // tagged with SystemProperty values. GetContextModel uses those tags to hide them
                // on the New form.
                if (includeProperty || specificProperties.Contains("CreatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
						Order=104,
                        CustomProperties = customProperties,
                        PropertyName = "CreatedBy",MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedBy",
                        SystemProperty = SystemProperties.CreatedBy,
                        TypeName = "Guid",
                            IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("UpdatedBy"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
						Order=105,
                        CustomProperties = customProperties,
                        PropertyName = "UpdatedBy",MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedBy",
                        SystemProperty = SystemProperties.UpdatedBy,
                        TypeName = "Guid",
                            IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
						Order=106,
                        CustomProperties = customProperties,
                        PropertyName = "CreatedDate",MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "CreatedDate",
                        SystemProperty = SystemProperties.CreatedDate,
                        TypeName = "DateTime",
                            IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();
                    // UpdatedDate has Order 122, apart from the 100–113 range of the other fields.
                    // It is the only property flagged IsUpdatedDate, and it is also the column
                    // that GetContextModel sets as the default sort, descending.
                    properties.Add(new PropertyDefinition
                    {
						Order=122,
                        CustomProperties = customProperties,
                        PropertyName = "UpdatedDate",MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UpdatedDate",
                        IsUpdatedDate = true,
                        SystemProperty = SystemProperties.UpdatedDate,
                        TypeName = "DateTime",
                            IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("UseMode"))
                {
                    customProperties = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition
                    {
						Order=108,
                        CustomProperties = customProperties,
                        PropertyName = "UseMode",
                        MaxLength = 50,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "UseMode",
                        TypeName = "String",
                            IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("GuidBusinessObject"))
                {
                    customProperties = new List<CustomProperty>();
                    // GuidBusinessObject is the only definition with IsForeignKey = true. Because
                    // of that, the New and Edit branches of GetContextModel skip it when they
                    // unhide fields.
                    properties.Add(new PropertyDefinition
                    {
						Order=109,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidBusinessObject",
                        MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidBusinessObject",
                        TypeName = "Guid",
                            IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("GuidFilterQuery"))
                {
                    customProperties = new List<CustomProperty>();
                    // GuidFilterQuery carries SystemProperty Id and matches the PropertyKeyName
                    // set in GetContextModel, so it acts as the record key. It starts hidden, but
                    // the Default list view unhides it.
                    properties.Add(new PropertyDefinition
                    {
						Order=110,
                        CustomProperties = customProperties,
                        PropertyName = "GuidFilterQuery",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Id,
                        IsDefaultProperty = false,
                        SortBy = "GuidFilterQuery",
                        TypeName = "Guid",
                            IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();
                    // Bytes is tagged as the TimeStamp system property, so the New form hides it
                    // along with the audit fields.
                    properties.Add(new PropertyDefinition
                    {
						Order=111,
                        CustomProperties = customProperties,
                        PropertyName = "Bytes",MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "Bytes",
                        SystemProperty = SystemProperties.TimeStamp,
                        TypeName = "Int32",
                            IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("secBusinessObject"))
                {
                    customProperties = new List<CustomProperty>();
                    // These custom entries describe the many-to-one link. Filtering goes through
                    // secBusinessObject.GuidBusinessObject, and options come from the
                    // secBusinessObjects set via a GetAll method, showing Name and storing
                    // GuidBusinessObject.
                    customProperties.Add(new CustomProperty {Name = "Fk", Value = "secFilterQueries"});
                    customProperties.Add(new CustomProperty {Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject"});
                    customProperties.Add(new CustomProperty {Name = "BusinessObjectSetName", Value = "secBusinessObjects"});
                    properties.Add(new PropertyDefinition
                    {
						Order=112,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secBusinessObject",
                        BusinessObjectSet = "secBusinessObjects",
                        PropertyNavigationKey = "GuidBusinessObject",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.FKManyToOne,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidBusinessObject",
                        CustomProperties = customProperties,
                        PropertyName = "secBusinessObject",MaxLength = 0,
                        Nullable = true,
                        IsDefaultProperty = false,
                        SortBy = "secBusinessObject.Name",
                        TypeName = "SOLLAVOCoreSecurityModel.secBusinessObject",
                            IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secBusinessObjects",
                    });
                }

                includeProperty = all;
                if (includeProperty || specificProperties.Contains("QueryDisplay"))
                {
                    customProperties = new List<CustomProperty>();
                    // QueryDisplay has TypeName "Include" and no SortBy, unlike every other
                    // definition here. Its single custom entry sets FormLayout to "Field".
                    customProperties.Add(new CustomProperty {Name = "FormLayout", Value = "Field"});
                    properties.Add(new PropertyDefinition
                    {
						Order=113,
                        CustomProperties = customProperties,
                        PropertyName = "QueryDisplay",
                        MaxLength = 0,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        TypeName = "Include",
                            IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/",
                    });
                }

                _properties = properties;
               return _properties;
           }
           [ApiExplorerSettings(IgnoreApi = true)]
           private void Showing(ref UIModel<secFilterQueryModel> uiModel)
           {
                // The layout hook receives a wrapper around the model, and the handler may replace
                // the wrapper's UIModel. That is why the result is copied back through the ref
                // parameter at the end.
                var entityArgs = new MyEventArgs<UIModel<secFilterQueryModel>>() { UIModel = uiModel };
                OnVirtualLayoutSettings(this, entityArgs);
                // When the API wrapper asks for all fields, every property is unhidden after the
                // hook runs, which overrides any hiding done by the hook or by GetContextModel.
                if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
                {
                    entityArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
                }
                if (entityArgs != null)
                {
                    uiModel = entityArgs.UIModel;
                }
            }
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override UIModel<secFilterQueryModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
            {
                // The caller's filter is URL-decoded, then the "q" query value is appended directly
                // to it with no separator.
                filter = HttpUtility.UrlDecode(filter);
                // For example, a decoded filter of Title="a" combined with q=" and IsShared=true"
                // becomes Title="a" and IsShared=true, so any needed spacing has to come from q
                // itself.
                if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();                
                // A context is created only when none was passed, and it takes just the current
                // context. Unlike GetByJson, this method does not call GetContextRequest().
                if (contextRequest == null)
                {
                    contextRequest = new ContextRequest();
                    contextRequest.CurrentContext = Core.My.Context.CurrentContext;
                }
                // Paging, ordering and the controller's use mode are passed straight to the
                // business layer, so they are applied there rather than in this method.
                var items = secFilterQueriesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
                secFilterQueryModel vm = null;
                var models = new List<secFilterQueryModel>();
                UIModel <secFilterQueryModel> uiModel;
                
                foreach (secFilterQuery entity in items)
                {
                    vm = new secFilterQueryModel();
                    vm.Bind(entity);
                    models.Add(vm);
                }
                // The list view always uses the Default form mode, which unhides Title,
                // UpdatedDate and GuidFilterQuery before Showing runs.
                uiModel = GetContextModel(UIModelContextTypes.Default, null);
                uiModel.Items = models;
                Showing(ref uiModel);
                return uiModel;
            }
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<secFilterQueryModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
            {
                // Builds the full UIModel and returns only its bound items, so the Showing hook
                // still runs even though only the list is used.
                var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                return uiModel.Items;
            }  
             [ApiExplorerSettings(IgnoreApi = true)]
            protected secFilterQueryModel GetByKey(string id, ContextRequest contextRequest, bool dec)
            {
                // Forwards with no includes.
                return GetByKey(id, null, contextRequest, dec);
            }
            [ApiExplorerSettings(IgnoreApi = true)]
            protected secFilterQueryModel GetByKey(string id, string includes, bool dec)
            {
                // Forwards with no context, so the three-argument overload below fetches one
                // through GetContextRequest().
                return GetByKey(id, includes, null, dec);
            }
            [ApiExplorerSettings(IgnoreApi = true)]
            protected secFilterQueryModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
            {
                secFilterQueryModel model = null;
                ControllerEventArgs<secFilterQueryModel> e = null;
                         
                // Dashes in the incoming key are turned into slashes before it is handed to
                // Utils.GetPropertyKey. The direct-Guid path ignores this converted value and
                // parses the raw id.
                var key = id.Replace("-", "/");
                bool cancel = false;
                secFilterQueryModel item = null;
                if (e != null)
                {
                    cancel = e.Cancel;
                    item = e.Item;
                }
                if(!cancel && item == null)
                {
                    Guid guid = Guid.Empty;          
                    // With dec true, id must already be a Guid string such as
                    // "3f2504e0-4f89-11d3-9a0c-0305e82c3301". With dec false, the result of
                    // GetPropertyKey is parsed instead. A malformed value makes the Guid
                    // constructor throw FormatException.
                    if(dec)
                    {
                        guid = new Guid(id);
                    }
                    else
                    {
                        guid = new Guid(Utils.GetPropertyKey(key, null));
                    } 
                    model = new secFilterQueryModel();
                    if (contextRequest == null)
                    {
                        contextRequest = GetContextRequest();
                    }
                    // A missing record makes this method return null rather than an empty model.
                    // Callers must handle null.
                    var entity = secFilterQueriesBR.Instance.GetByKey(guid, GetUseMode(), contextRequest, includes);
                    if (entity != null) model.Bind(entity);
                    else return null;
                }
                else
                {
                     model = item;
                }
                // Every model returned here is marked IsNew = false, whether it was loaded or
                // taken from an event item.
                model.IsNew = false;
       
      
                return model;
            } 
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override UIModel<secFilterQueryModel> GetContextModel(UIModelContextTypes formMode, secFilterQueryModel model)
            {
                // Forwards with decript false and no id, so GetProperties uses its default key
                // handling.
                return GetContextModel(formMode, model, false, null);
            }  
            [ApiExplorerSettings(IgnoreApi = true)]
            private UIModel<secFilterQueryModel> GetContextModel(UIModelContextTypes formMode, secFilterQueryModel model, bool decript, Guid? id)
            {
                // These settings tie the UI model to the secFilterQueries set, the
                // SOLLAVOCoreSecurity area and the GuidFilterQuery key. The default sort is
                // UpdatedDate, descending.
                var uiModel = new UIModel<secFilterQueryModel>(true, "secFilterQueries");
                uiModel.UseMode = GetUseMode();
                uiModel.Controller = this;
                uiModel.OverrideApp = GetOverrideApp(null);
                uiModel.ContextType = formMode;
                uiModel.Id = "secFilterQuery";
                uiModel.ModuleKey = "SOLLAVOCoreSecurity";
                uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
                uiModel.EntityKey = "secFilterQuery";
                uiModel.EntitySetName = "secFilterQueries";
                uiModel.AreaAction = "SOLLAVOCoreSecurity";
                uiModel.ControllerAction = "secFilterQueries";
                uiModel.HeaderPartialView = "Header" + uiModel.Id;
                uiModel.PropertyKeyName = "GuidFilterQuery";
                // The list assigned here comes from GetProperties, and on a cached instance it is
                // the same list each time. The visibility changes below act on those definitions.
                uiModel.Properties = GetProperties(uiModel, decript, id);
                uiModel.SortBy = "UpdatedDate";
                uiModel.SortDirection = UIModelSortDirection.Desc;
                switch (formMode)
                {
                    case UIModelContextTypes.New:
                        // The two steps run in order. First every non-foreign-key field other than
                        // "Id" is unhidden, then every system property except the Id one is hidden
                        // through SetHide. This leaves the audit fields and Bytes hidden on the
                        // New form, while GuidFilterQuery keeps the visibility set by the first
                        // step.
                        uiModel.Properties.Where(p => p.PropertyName != "Id").Where(p => !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                        uiModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                    case UIModelContextTypes.Edit:
                        // Edit unhides everything except the Id system property, foreign keys and
                        // any "Id" field. GuidFilterQuery and GuidBusinessObject keep their
                        // visibility, while the audit fields and Bytes become visible.
                        uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id" ).ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)  
                    {
                         
                    }
                    break;
                    case UIModelContextTypes.Show:
                     
                    break;	
                    case UIModelContextTypes.Lookup:
                     
                    break;	
                    case UIModelContextTypes.Default:
                        // Each lookup is guarded because the properties list can lack a field when
                        // it was built from specific properties.
                        if (uiModel.Properties.Find(p => p.PropertyName == "Title") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "Title").IsHidden = false;
                        }
                        if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                        }
                        if (uiModel.Properties.Find(p => p.PropertyName == "GuidFilterQuery") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "GuidFilterQuery").IsHidden = false;
                        }
                    break;
                    case UIModelContextTypes.DefaultProperties:
                     
                    break;	
                }
                // Runs after the form-mode changes, so it sees the visibility already set by the
                // switch.
                SetDefaultProperties(uiModel);
            return uiModel;
            }
        #endregion
    }	
}
