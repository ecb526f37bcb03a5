/*
 * Exposes secEventApp records through an API controller in the SOLLAVOCoreSecurity area,
 * converting incoming models into business objects and handing them to the secEventAppsBR
 * singleton for create, bulk create, count, lookup, update and delete. Read paths run from
 * GetByJson, GetByForShow and GetBy: business objects are fetched, bound into new secEventAppModel
 * instances and wrapped in a UIModel. GetContextModel builds that UIModel's metadata from the
 * property definitions returned by GetProperties, which builds its list once per controller
 * instance and keeps it in _properties. Write paths answer REST callers with a status envelope
 * from ResolveApiResponse and other callers with plain content or JSON text. Several overridden
 * base hooks have empty bodies and change nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Web;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using SOLLAVO.Core;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Security.Api;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secEventApps;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;

    #region SOLLAVOCoreSecurity project

    //En el namespace usaremos el mismo nombre y area donde reside del proyecto. Por ej: SOLLAVOCoreSecurity
    namespace SOLLAVO.Core.Security.Api.Controllers
    {
        /// <summary>Module BusinessName. Eg. security, intranet...</summary>
        [Area("SOLLAVOCoreSecurity")]
        /// <summary>Base url to access (if is Rest Service then it is controller name)</summary>
        [Route("[area]/[controller]")]
        [ApiController]
        public class secEventAppsController : ControllerBase<secEventAppModel>
        {

        	/// <summary>
        	/// Empty override of a base-class hook, so showing the filter adds nothing for this
        	/// entity; IgnoreApi keeps this member, like the others here, out of the API explorer
        	/// description.
        	/// </summary>
        	[ApiExplorerSettings(IgnoreApi = true)]
        	protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secEventAppModel>> e)
        	{
        	}
        	
        	/// <summary>
        	/// Empty override: no export actions are added for this entity.
        	/// </summary>
        	[ApiExplorerSettings(IgnoreApi = true)]
            protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secEventAppModel>> e)
            {
            }

        	/// <summary>
        	/// Empty override: downloads get no entity-specific handling.
        	/// </summary>
        	[ApiExplorerSettings(IgnoreApi = true)]
            protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secEventAppModel>> e)
        	{
        	}
        	
        	/// <summary>
        	/// Empty override: showing a UIModel gets no extra handling here.
        	/// </summary>
        	[ApiExplorerSettings(IgnoreApi = true)]
        	protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secEventAppModel>> e)
        	{
        	}

        	/// <summary>
        	/// Empty override: no entity-specific UI settings are applied.
        	/// </summary>
        	[ApiExplorerSettings(IgnoreApi = true)]
        	protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secEventAppModel>> e)
        	{
        	}
            
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
            {
                // Returns the result already held in e.ValidResult unchanged, so this controller
                // adds no authorization rule of its own.
                return e.ValidResult;
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiCreateGen(ApiWrapperCreate<secEventAppModel> data, ContextRequest contextRequest)
            {
                // The response is built from the business object returned by Create, not from the
                // posted model, so it shows whatever the business layer handed back.
                secEventApp businessObject = secEventAppsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
                // ReturnType picks the payload: null gives success with no data, "key" gives only
                // the new model's Id, and any other value gives the whole model.
                if (data.ReturnType != null)
                {
                    secEventAppModel m = new secEventAppModel(businessObject);
                    if (data.ReturnType == "key")
                    {
                        return ResolveApiResponse("success", null, null, m.Id);
                    }
                    else
                    {
                        return ResolveApiResponse("success", null, null, m);
                    }
                }
                else
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secEventAppModel> data, ContextRequest contextRequest)
            {
                // Every posted item is converted before any is created; a null Items list makes
                // the foreach throw before CreateBulk runs.
                List<secEventApp> businessObjects = new List<secEventApp>();
                foreach (var m in data.Items)
                {
                    businessObjects.Add(m.GetBusinessObject());
                }
                // All objects go to the business layer in one CreateBulk call, and the response
                // carries no data whatever ReturnType holds.
                secEventAppsBR.Instance.CreateBulk(businessObjects, contextRequest);
            
                return ResolveApiResponse("success", null, null, null);
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
            {
                // Forwards to GetByJson, which fills in a missing context and decides how errors
                // reach the caller.
                return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            
            /// <summary>
            /// Devuelve los secEventApps 
            /// </summary>
            /// <returns>
            /// Si la solicitud es mediante REST devuelve un ActionResult
            /// La estructura del Json que retorna es de la forma: 
            /// {
            ///     status:"success|error",
            ///     errorCode:"codigo de error",
            ///     message:"mensaje de error",
            ///     data:{Datos}
            /// }
            /// </returns>
            [ApiExplorerSettings(IgnoreApi = true)]
            protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
            {
                //Solo toma el contexto cuando "no viene" de una llamada interna por codigo en el manager, ya que en estos casos, no se lanzan los eventos desde aqui
                if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                {
                    // The whole context is replaced, so any other values set on a passed context
                    // lacking Company or User are dropped.
                    contextRequest = GetContextRequest();
                }

                
                // Non-REST callers get exceptions raised to them. REST callers get them wrapped as
                // an error JSON with a generic message.
                if (!IsRESTRequest)
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                else
                {
                    try
                    {
                        // Only exceptions thrown by the base GetByJsonBase call are turned into
                        // the error object below; the context handling above runs outside the try.
                        return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                    }
                    catch (Exception)
                    {
                        // This builds the envelope inline instead of through ResolveApiResponse.
                        // The message is generic and carries no exception details.
                        return Json(new { status = "error", errorCode = "exception", message = "An error occurred while processing the request." });
                    }                     
                }                
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
            {
                // The filter string goes straight to the business layer's count; the integer comes
                // back as the data of a success envelope, for example data: 12.
                int count = secEventAppsBR.Instance.GetCount(filter, contextRequest);
               
                return ResolveApiResponse("success", null, null, count);
            }
            
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
            {
                // Passing true as dec means id is parsed directly as a Guid string; when no record
                // matches, GetByKey returns null and the envelope still reports success with null
                // data.
                secEventAppModel m = GetByKey(id, contextRequest, true);
                
                return ResolveApiResponse("success", null, null, m);
            }
        
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiDeleteGen(List<secEventAppModel> models, ContextRequest contextRequest)
            {
                // Models are converted outside the try block, so an exception during conversion
                // escapes to the caller instead of becoming the error response below.
                List<secEventApp> businessObjects = new List<secEventApp>();
                foreach (var secEventApp in models)
                {
                    businessObjects.Add(secEventApp.GetBusinessObject());
                }
                
                try
                {
                    // All objects are passed to Delete in a single call.
                    secEventAppsBR.Instance.Delete(businessObjects, contextRequest);

                    if (IsRESTRequest)
                    {
                        return ResolveApiResponse("success", null, null, null);
                    }
                    else
                    {
                        // Non-REST callers get the literal text ok on success.
                        return Content("ok");
                    }
                }
                catch (Exception)
                {
                    // Delete errors are returned, not thrown. REST callers get the error envelope,
                    // other callers get a generic error message serialized as JSON.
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

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override ActionResult ApiUpdateGen(List<secEventAppModel> models, ContextRequest contextRequest)
            {
                List<secEventApp> businessObjects = new List<secEventApp>();
                foreach (var secEventApp in models)
                {
                    businessObjects.Add(secEventApp.GetBusinessObject());
                }
                
                try
                {
                    // A null contextRequest or CustomQuery throws inside the try and so comes back
                    // as the error response.
                    if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                    {
                        foreach (var m in businessObjects)
                        {
                            // When the request names specific properties, each object goes through
                            // UpdateAgile with an empty string array instead of the full Update.
                            secEventAppsBR.Instance.UpdateAgile(m, contextRequest, new string[] {});
                        }
                    }
                    else
                    {
                        // Objects are updated one at a time; the first exception ends the loop and
                        // the catch below answers the caller.
                        foreach (var m in businessObjects)
                        {
                            secEventAppsBR.Instance.Update(m, contextRequest);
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
                        // Update errors are reported the same way as delete errors: error envelope
                        // for REST, a generic JSON string otherwise.
                        return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                    }
                    else
                    {
                        return Json("An error occurred while processing the request.");
                    }                                        
                }
            }

            void Validations(secEventAppModel model)
            {
                
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            public object Authorization(object context)
            {
                // Returns the given object as it is.
                return context;
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            public List<secEventAppModel> GetAll()
            {               
                // Uses an empty filter and a fresh ContextRequest holding only an ascending
                // NameKey sort, so no company or user from the current request is passed on.
                List<secEventApp> secEventApps = secEventAppsBR.Instance.GetBy("", new ContextRequest(){ CustomQuery = new CustomQuery() { OrderBy = "NameKey", SortDirection = SortDirection.Ascending } });
                List<secEventAppModel> models = new List<secEventAppModel>();
                secEventAppModel m = null;
                // Each business object is bound into its own new model; when GetBy returns no
                // items the result is an empty list.
                foreach (var secEventApp in secEventApps)
                {
                    m = new secEventAppModel();
                    m.Bind(secEventApp);
                    models.Add(m);
                }                
                return models;
            }
          
            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
            {
                // Delegates with decripted false and no id.
                return GetProperties(uiModel, false, null, specificProperties);
            }


            /// <summary>
            /// Property definition cache for this controller instance, filled by the first
            /// GetProperties call; GetContextModel hands these same objects to each UIModel it
            /// builds.
            /// </summary>
            List<PropertyDefinition> _properties = null;

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
            {
                // Any non-empty specificProperties restricts the list to the named properties;
                // null or empty means all of them.
                var getAllProperties = true;

                //Si vienen propiedades especificas, se buscan solo esas

                if (specificProperties != null && specificProperties.Length > 0)
                {
                    getAllProperties = false;
                }

                List<CustomProperty> customProperties = new List<CustomProperty>();
                // Only the first call builds the list; later calls on the same instance return the
                // stored list whatever specificProperties they pass.
                if (this._properties == null)
                {                
                    List<PropertyDefinition> properties = new List<PropertyDefinition>();
            
                    string oldid = GetRouteDataOrQueryParam("id");
                    if (oldid != null)
                    {
                        if (!decripted)
                        {
                            oldid = Entities.Utils.GetPropertyKey(oldid.Replace("-", "/"), "GuidEventApp");
                        }
                        else
                        {
                            if (id.HasValue) oldid = id.Value.ToString();
                        }
                    }

                    var sendAllPropertyValuesServer = false;
                    if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Insert || uiModel.ContextType == UIModelContextTypes.Api) sendAllPropertyValuesServer = true;

                    // GuidEventApp is the key: marked with SystemProperties.Id, required and
                    // hidden by default; GetContextModel unhides it in Edit and Search.
                    if (getAllProperties || specificProperties.Contains("GuidEventApp"))
                    {
                        customProperties = new List<CustomProperty>();
                        properties.Add(new PropertyDefinition() {Order = 100, CustomProperties = customProperties, PropertyName = "GuidEventApp", MaxLength = 0, IsRequired=true, IsHidden = true, SystemProperty = SystemProperties.Id, IsDefaultProperty = false, SortBy = "GuidEventApp", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
            
                    }


                    if (getAllProperties || specificProperties.Contains("GuidModule"))
                    {
                        customProperties = new List<CustomProperty>();
                        // GuidModule is flagged IsForeignKey, which makes the Edit and Insert
                        // branches of GetContextModel leave its hidden flag untouched.
                        properties.Add(new PropertyDefinition() {Order = 101, IsForeignKey = true,CustomProperties = customProperties, PropertyName = "GuidModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidModule", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
            
                    }


                    if (getAllProperties || specificProperties.Contains("NameKey"))
                    {
                        customProperties = new List<CustomProperty>();
                        // NameKey is the only entry with IsDefaultProperty true; GetAll also sorts
                        // on it.
                        properties.Add(new PropertyDefinition() {Order = 102, CustomProperties = customProperties, PropertyName = "NameKey", MaxLength = 50, Nullable = true, IsDefaultProperty = true, SortBy = "NameKey", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
            
                    }


                    if (getAllProperties || specificProperties.Contains("Name"))
                    {
                        customProperties = new List<CustomProperty>();
                        // Name allows up to 255 characters, against 50 for NameKey.
                        properties.Add(new PropertyDefinition() {Order = 103, CustomProperties = customProperties, PropertyName = "Name", MaxLength = 255, Nullable = true, IsDefaultProperty = false, SortBy = "Name", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
            
                    }


                    if (getAllProperties || specificProperties.Contains("Bytes"))
                    {
                        customProperties = new List<CustomProperty>();
                        // Bytes carries SystemProperties.Concurrency, so the Edit branch of
                        // GetContextModel passes it to SetHide, while Insert unhides it.
                        properties.Add(new PropertyDefinition() {Order = 104, CustomProperties = customProperties, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.Concurrency, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
            
                    }


                    if (getAllProperties || specificProperties.Contains("CreatedDate"))
                    {
                        customProperties = new List<CustomProperty>();
                        // CreatedDate carries a system property, so Edit passes it to SetHide as
                        // well.
                        properties.Add(new PropertyDefinition() {Order = 105, CustomProperties = customProperties, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
                    }

                    if (getAllProperties || specificProperties.Contains("UpdatedDate"))
                    {
                        customProperties = new List<CustomProperty>();
                        // UpdatedDate is flagged IsUpdatedDate and is also the default sort column
                        // set in GetContextModel.
                        properties.Add(new PropertyDefinition() {Order = 115, CustomProperties = customProperties, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/"});
            
                    }


                    if (getAllProperties || specificProperties.Contains("secModule"))
                    {
                        customProperties = new List<CustomProperty>();
                        // secModule is a single-valued navigation; its definition names GetAll as
                        // the method, Name as display text and GuidModule as value, and its custom
                        // properties give secEventApps as Fk and secModule.GuidModule as the
                        // filter path.
                        customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secEventApps" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModules" });
                        properties.Add(new PropertyDefinition() { Order = 107, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secModule", BusinessObjectSet = "secModules", PropertyNavigationKey = "GuidModule", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.Dynamic, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidModule", CustomProperties = customProperties, PropertyName = "secModule", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secModule.Name", TypeName = "SOLLAVOCoreSecurityModel.secModule", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secModules" });

                    }

                    if (getAllProperties || specificProperties.Contains("secEventNotifies"))
                    {
                        customProperties = new List<CustomProperty>();
                        // secEventNotifies is a many-valued navigation with Fk secEventApp, sorted
                        // by secEventNotifies.Conditions.
                        customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secEventApp" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secEventNotifies.GuidEventNotify" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secEventNotifies" });
                        properties.Add(new PropertyDefinition() { Order = 108, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secEventNotify", BusinessObjectSet = "secEventNotifies", CustomProperties = customProperties, PropertyName = "secEventNotifies", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secEventNotifies.Conditions", TypeName = "SOLLAVOCoreSecurityModel.secEventNotify", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = "SOLLAVOCoreSecurity/secEventNotifies" });

                    }
                    

                    // The list built on this first call becomes the cached list for every later
                    // call.
                    this._properties = properties;    
                    return this._properties;
                }
                else
                {
                    return this._properties;
                }
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            private void Showing(ref UIModel<secEventAppModel> uiModel)
            {
                // Wraps the model in event args so OnVirtualLayoutSettings can alter or replace it
                // before it is written back through the ref parameter.
                MyEventArgs<UIModel<secEventAppModel>> eventArgs = new MyEventArgs<UIModel<secEventAppModel>>() {UIModel = uiModel};

                OnVirtualLayoutSettings(this, eventArgs);  
                
                // When the API wrapper asks for AllFields, every property is unhidden after the
                // layout hook, overriding any hidden flags set earlier.
                if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
                {
                    eventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
                }
                
                if (eventArgs != null)
                {
                    uiModel = eventArgs.UIModel;    
                }
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override UIModel<secEventAppModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
            {
                // The caller's filter is URL-decoded, then the "q" query value is appended directly
                // to it with no separator.
                filter = HttpUtility.UrlDecode(filter);
                // The q value is appended only when a request exists and q is non-empty; for
                // example a filter "a" and q "b" give "ab".
                if (Request != null)
                    if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) 
                        filter += Request.Query["q"].ToString();

                // A missing context is replaced by a new one holding only Context.CurrentContext,
                // unlike GetByJson and GetByKey, which call GetContextRequest().
                if (contextRequest ==  null)
                {
        			contextRequest = new ContextRequest();
        			contextRequest.CurrentContext = Context.CurrentContext;
        		}
                // Paging, ordering, the controller's use mode and extraParams all pass through
                // unchanged to the business layer.
                List<secEventApp> secEventApps = secEventAppsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
                
                secEventAppModel m = null;
                List<secEventAppModel> list = new List<secEventAppModel>();
                // Each business object is bound into its own new model in the order GetBy returned
                // them.
                foreach (var secEventApp in secEventApps)
                {
                    m = new secEventAppModel();
                    m.Bind(secEventApp);
                    list.Add(m);
                }
                
                // Metadata is built in Search mode, which unhides NameKey, UpdatedDate and
                // GuidEventApp; the items are attached before Showing so the layout hook sees
                // them.
                UIModel<secEventAppModel> uiModel = GetContextModel(UIModelContextTypes.Search, null);
                
                uiModel.Items = list;     
                
                Showing(ref uiModel); 
                                   
                return uiModel;                
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override List<secEventAppModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
            {
                // Runs the full show path and keeps only the items, discarding the UIModel
                // metadata.
                UIModel<secEventAppModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                
                return uiModel.Items;
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected secEventAppModel GetByKey(string id, ContextRequest contextRequest, bool dec)
            {
                // Overload without includes; the business layer receives null for them.
                return GetByKey(id, null, contextRequest, dec);
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected secEventAppModel GetByKey(string id, string includes, bool dec)
            {
                // Overload without a context; the main overload then calls GetContextRequest().
                return GetByKey(id, includes, null, dec);
            }

            ControllerEventArgs<secEventAppModel> e = null;

            [ApiExplorerSettings(IgnoreApi = true)]
             protected secEventAppModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
            {
                secEventAppModel model = null;

                // Hyphens become slashes before the key is decoded through
                // Entities.Utils.GetPropertyKey; this form is used only when dec is false.
                var oldId = id.Replace("-", "/");
                
                ControllerEventArgs<secEventAppModel> eventArgs = null;

                var cancel =  false;
                secEventAppModel item = null;
                if (eventArgs != null)
                {
                    cancel = eventArgs.Cancel;
                    item = eventArgs.Item;
                }
                                    
                if (!cancel && item == null)
                {               
                    Guid id_guid = Guid.Empty;
                    if (dec)
                    {
                        // With dec true, id must already be a Guid string, or the Guid constructor
                        // throws a FormatException.
                        id_guid = new Guid(id);
                    }
                    else
                    {
                        id_guid = new Guid(Entities.Utils.GetPropertyKey(oldId, null));
                    }
                    model = new secEventAppModel();
                    if (contextRequest == null)
                    {
                        contextRequest = GetContextRequest();
                    }
                    // The includes string is passed through unchanged to the business layer.
                    var secEventApp = secEventAppsBR.Instance.GetByKey(id_guid, GetUseMode(), contextRequest,includes); 

                    if (secEventApp != null)
                        model.Bind(secEventApp);
                    else
                    {
                        // No matching record returns null before IsNew is set, so callers must
                        // handle a null model.
                        return null;
                    }
                }
                else
                {
                    model = item;
                }

                // Loaded records are marked as not new.
                model.IsNew = false;

                return model;
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            protected override UIModel<secEventAppModel> GetContextModel(UIModelContextTypes formMode, secEventAppModel model)
            {
                // Delegates with decript false and no id.
                return GetContextModel(formMode, model, false, null);
            }

            [ApiExplorerSettings(IgnoreApi = true)]
            UIModel<secEventAppModel> GetContextModel(UIModelContextTypes formMode, secEventAppModel model, bool decript, Guid? id)
            {
                //Lo ideal seria obtenerlo desde el url
                UIModel<secEventAppModel> uiModel = new UIModel<secEventAppModel>(true, "secEventApps");

                // Fixed identity settings follow; PropertyKeyName must match the key definition
                // that GetProperties builds for GuidEventApp.
                uiModel.UseMode = this.GetUseMode();
                uiModel.Controller = this;
                uiModel.OverrideApp = this.GetOverrideApp();

                uiModel.ContextType = formMode;
                uiModel.Id = "secEventApp";
                uiModel.ModuleKey = "SOLLAVOCoreSecurity";
                uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
                uiModel.EntityKey = "secEventApp";
                uiModel.EntitySetName = "secEventApps";
                uiModel.AreaAction = "SOLLAVOCoreSecurity";
                uiModel.ControllerAction = "secEventApps";
                uiModel.PropertyKeyName = "GuidEventApp";
                // Properties come from the cached list, so the visibility changes below alter the
                // same PropertyDefinition objects that later calls on this instance receive.
                uiModel.Properties = GetProperties(uiModel, decript, id);
                // Default ordering is newest UpdatedDate first.
                uiModel.SortBy = "UpdatedDate";
                uiModel.SortDirection = UIModelSortDirection.Descending;
                
                switch (formMode)
                {
                    case UIModelContextTypes.Edit:
                        // Edit first unhides every property not named Id and not a foreign key,
                        // then passes every system property other than the key to SetHide: Bytes,
                        // CreatedDate and UpdatedDate, while GuidEventApp stays visible.
                        uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                        uiModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                        break;
                    case UIModelContextTypes.Insert:
                        
                        // Insert unhides everything except the key, foreign keys and any property
                        // named Id; unlike Edit, Bytes, CreatedDate and UpdatedDate are not passed
                        // to SetHide.
                        uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                        if (model != null)
                        {
                            
                        }
                        
                        break;
                    // Api and Export leave visibility as GetProperties set it.
                    case UIModelContextTypes.Api:
                        
                        break;
                    case UIModelContextTypes.Export:
                        
                        break;
                    case UIModelContextTypes.Search:
                        // Search unhides three columns by name; each lookup is null-checked
                        // because the list may lack that name.
                        if (uiModel.Properties.Find(p => p.PropertyName == "NameKey") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "NameKey").IsHidden = false;
                        }
                        
                        if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                        }
                        
                        if (uiModel.Properties.Find(p => p.PropertyName == "GuidEventApp") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "GuidEventApp").IsHidden = false;
                        }
                        break;
                    // Unknown leaves visibility unchanged.
                    case UIModelContextTypes.Unknown:
                        
                        break;
                }
                
                // Base-class defaults are applied last, after the mode-specific visibility
                // changes.
                SetDefaultProperties(uiModel);

                return uiModel;     
            }
        }
    }
    #endregion
