/*
 * Serves the secModComOption records through a web API controller by converting between
 * secModComOptionModel objects and the secModComOption business objects that
 * secModComOptionsBR.Instance handles. Create, bulk create, update and delete first turn each
 * incoming model into a business object with GetBusinessObject, then pass them to the business
 * layer. The result is wrapped with ResolveApiResponse, Content or Json, depending on the call and
 * on IsRESTRequest. Reads go through GetByForShow, which binds each fetched business object to a
 * new model and places the list in a UIModel built by GetContextModel. GetContextModel takes its
 * property list from GetProperties, which builds it once, keeps it in _properties for the
 * controller instance, and then adjusts which properties are hidden for the requested form mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Security.Api.Models.secModComOptions;
namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// With the standard route tokens the path becomes the area name followed by the controller
    /// name without its Controller suffix, here SOLLAVOCoreSecurity/secModComOptions.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secModComOptionsController : ControllerBase<secModComOptionModel>
    {
        private ControllerEventArgs<secModComOptionModel> e = null;
        /// <summary>
        /// This override and the four after it leave the base class hooks for filter display,
        /// export actions, downloads, showing and UI settings without added behavior.
        /// ApiExplorerSettings keeps each of them out of the generated API description.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(Object sender, MyEventArgs<UIModel<secModComOptionModel>> e)
        {
            
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(Object sender, MyEventArgs<UIModel<secModComOptionModel>> e)
        {
            
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(Object sender, MyEventArgs<ContextActionModel<secModComOptionModel>> e)
        {
            
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(Object sender, MyEventArgs<UIModel<secModComOptionModel>> e)
        {

        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(Object sender, MyEventArgs<UIModel<secModComOptionModel>> e)
        {

        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Boolean? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // The decision is whatever result the event args already hold, so this controller adds
            // no authorization rule of its own.
            return e.ValidResult;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secModComOptionModel> data, ContextRequest contextRequest)
        {
            // The model is converted before Create runs. The response is built from the object
            // Create returns, not from the incoming model.
            secModComOption businessObject = secModComOptionsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // ReturnType selects the payload. Null gives a success response with no data, "key"
            // gives only the new record's Id, and any other value gives the whole bound model.
            if (data.ReturnType != null)
            {
                secModComOptionModel model = new secModComOptionModel(businessObject);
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
                return ResolveApiResponse("success", null, null, null);
            }
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secModComOptionModel> data, ContextRequest contextRequest)
        {
            // All models are converted before CreateBulk is called, so a failing conversion stops
            // the request before anything reaches the business layer. There is no try/catch here,
            // so exceptions from either step leave the method.
            List<secModComOption> secModComOptions = new List<secModComOption>();
            foreach (secModComOptionModel model in data.Items)
            {
                secModComOptions.Add(model.GetBusinessObject());
            }
            secModComOptionsBR.Instance.CreateBulk(secModComOptions, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(String filter, int? pageSize, int? page, String orderBy, String orderDir, ContextRequest contextRequest, Object[] extraParams)
        {
            // Delegates to GetByJson, which supplies the context and the REST error handling.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(String filter, int? pageSize, int? page, String orderBy, String orderDir, ContextRequest contextRequest, Object[] extraParams)
        {
            // If the context is missing its company or user, it is replaced entirely by
            // GetContextRequest, so any other settings the caller put in it are not kept.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }
            // Outside REST calls exceptions propagate to the caller; REST callers get a JSON error
            // object with a generic error message instead.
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
                    return Json(new { result = "error", errorType = "exception", message = "An error occurred while processing the request." });
                }
            }
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(String filter, ContextRequest contextRequest)
        {
            // The filter string is passed to GetCount exactly as received, and the plain integer
            // count becomes the response data.
            int count = SOLLAVO.Core.Security.BR.secModComOptionsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, count);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(String id, ContextRequest contextRequest)
        {
            // Passing true for dec means id must already be a plain Guid string rather than an
            // encoded key. If no record matches, GetByKey returns null, and that null is sent as
            // the response data.
            secModComOptionModel model = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, model);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secModComOptionModel> models, ContextRequest contextRequest)
        {
            // The conversion happens outside the try block, so exceptions from GetBusinessObject
            // are not turned into the generic error response.
            List<secModComOption> secModComOptions = new List<secModComOption>();
            foreach (secModComOptionModel model in models)
            {
                secModComOptions.Add(model.GetBusinessObject());
            }
            try
            {
                // The whole list goes to a single Delete call, not one call per record.
                SOLLAVO.Core.Security.BR.secModComOptionsBR.Instance.Delete(secModComOptions, contextRequest);
                // REST callers get the standard wrapped response; other callers get plain "ok"
                // text or a generic error message as JSON.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success");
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
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secModComOptionModel> models, ContextRequest contextRequest)
        {
            // As in delete, models are converted before the try block, so conversion failures
            // escape uncaught.
            List<secModComOption> secModComOptions = new List<secModComOption>();
            foreach (secModComOptionModel model in models)
            {
                secModComOptions.Add(model.GetBusinessObject());
            }
            try
            {
                // CustomQuery must be non-null here, because SpecificProperties is read without a
                // check; a null throws inside the try and is reported as the generic error. If the
                // request names specific properties, each item goes through UpdateAgile; otherwise
                // each goes through Update.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var item in secModComOptions)
                    {
                        SOLLAVO.Core.Security.BR.secModComOptionsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    // Items are sent one at a time. When an exception is caught, the items before
                    // the failing one have already been passed to the business layer.
                    foreach (var item in secModComOptions)
                    {
                        SOLLAVO.Core.Security.BR.secModComOptionsBR.Instance.Update(item, contextRequest);
                    }
                }
                // The response format follows the delete method: a wrapped success for REST
                // callers and plain "ok" text for others.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success");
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
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.");
                }
                else
                {
                    return Json("An error occurred while processing the request.");
                }
            }
        }


        private void Validations(secModComOptionModel model)
        {
            
        }


        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns the context object it receives, unchanged.
            return context;
        }



        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secModComOptionModel> GetAll()
        {
            // Loads all records with an empty filter, sorted by ValueString ascending. It uses a
            // new ContextRequest that only has CustomQuery set, not the current request's context.
            List<secModComOption> businessObject = secModComOptionsBR.Instance.GetBy("", new ContextRequest()
            {
                CustomQuery = new CustomQuery() { OrderBy = "ValueString", SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending }
            });
            List<secModComOptionModel> secModComOptions = new List<secModComOptionModel>();
            secModComOptionModel secModComOptionModel = null;
            foreach (var item in businessObject)
            {
                // A new model is created and bound for each business object, so the returned
                // models do not share instances.
                secModComOptionModel = new secModComOptionModel();
                secModComOptionModel.Bind(item);
                secModComOptions.Add(secModComOptionModel);
            }
            return secModComOptions;
        }

        /// <summary>
        /// Holds the definitions built on the first GetProperties call. Later calls return this
        /// same list, so its contents follow that first call's arguments. Changes made to its
        /// elements, such as the IsHidden switches in GetContextModel, remain for the life of this
        /// controller instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // This overload passes decripted false and no id to the full overload.
            return GetProperties(uiModel, false, null, specificProperties);
        }
      
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            //Control de propiedades especificas. se recuperan todas si especifiedProps.Count==0
            bool all = true;
            // all stays true when specificProperties is null or empty. For example, passing
            // "ValueInt" and "secCompany" sets all to false, and only those two definitions are
            // added.
            if (specificProperties != null && specificProperties.Length != 0)
            {
                all = false;
            }

            List<CustomProperty> custom = new List<CustomProperty>();
            if (_properties == null)
            {
                List<PropertyDefinition> properties = new List<PropertyDefinition>();
                string s = GetRouteDataOrQueryParam("id");
                if (s != null)
                {
                    if (!decripted)
                    {
                        s = Utils.GetPropertyKey(s.Replace("-", "/"), "GuidModCompOption");
                    }
                    else
                    {
                        if (id.HasValue) s = id.Value.ToString();
                    }
                }
                bool isMainContext = true;
                bool isVirtualProperty = false;
                if ((uiModel.ContextType == UIModelContextTypes.Create || uiModel.ContextType == UIModelContextTypes.Edit) || uiModel.ContextType == UIModelContextTypes.Popup)
                    isVirtualProperty = true;
                // Each block adds one definition when all is true or when its name was requested.
                // Order sets the position: 100 to 108, 110 and 111 for the navigation properties,
                // and 122 for UpdatedDate.
                if (all || specificProperties.Contains("GuidModCompOption"))
                {
                    custom = new List<CustomProperty>();
                    // The key property is required and hidden by default. Its SystemProperty value
                    // of Id is what the Create and Edit branches of GetContextModel test.
                    properties.Add(new PropertyDefinition { Order = 100, CustomProperties = custom, PropertyName = "GuidModCompOption", MaxLength = 0, IsRequired = true, IsHidden = true, SystemProperty = SystemProperties.Id, IsDefaultProperty = false, SortBy = "GuidModCompOption", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (all || specificProperties.Contains("ValueInt"))
                {
                    custom = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 101, CustomProperties = custom, PropertyName = "ValueInt", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ValueInt", TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (all || specificProperties.Contains("ValueString"))
                {
                    custom = new List<CustomProperty>();
                    // ValueString is the only definition with IsDefaultProperty set and the only
                    // one with a length limit, 300.
                    properties.Add(new PropertyDefinition { Order = 102, CustomProperties = custom, PropertyName = "ValueString", MaxLength = 300, Nullable = true, IsDefaultProperty = true, SortBy = "ValueString", TypeName = "String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (all || specificProperties.Contains("ValueBoolean"))
                {
                    custom = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 103, CustomProperties = custom, PropertyName = "ValueBoolean", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ValueBoolean", TypeName = "Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (all || specificProperties.Contains("ValueDecimal"))
                {
                    custom = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 104, CustomProperties = custom, PropertyName = "ValueDecimal", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ValueDecimal", TypeName = "Decimal", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (all || specificProperties.Contains("ValueDateTime"))
                {
                    custom = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 105, CustomProperties = custom, PropertyName = "ValueDateTime", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "ValueDateTime", TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (all || specificProperties.Contains("GuidModuleOption"))
                {
                    custom = new List<CustomProperty>();
                    // Because IsForeignKey is set, the Create and Edit branches of GetContextModel
                    // skip this property when they unhide fields.
                    properties.Add(new PropertyDefinition { Order = 106, IsForeignKey = true, CustomProperties = custom, PropertyName = "GuidModuleOption", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "GuidModuleOption", TypeName = "Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (all || specificProperties.Contains("Bytes"))
                {
                    custom = new List<CustomProperty>();
                    // Bytes, CreatedDate and UpdatedDate carry a non-Id SystemProperty, so the
                    // Create branch of GetContextModel hides all three through SetHide.
                    properties.Add(new PropertyDefinition { Order = 107, CustomProperties = custom, PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "Bytes", SystemProperty = SystemProperties.Bytes, TypeName = "Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (all || specificProperties.Contains("CreatedDate"))
                {
                    custom = new List<CustomProperty>();
                    properties.Add(new PropertyDefinition { Order = 108, CustomProperties = custom, PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (all || specificProperties.Contains("UpdatedDate"))
                {
                    custom = new List<CustomProperty>();
                    // UpdatedDate is also flagged with IsUpdatedDate, and GetContextModel uses it
                    // as the default sort column.
                    properties.Add(new PropertyDefinition { Order = 122, CustomProperties = custom, PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "UpdatedDate", IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = "DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/" });
                }
                if (all || specificProperties.Contains("secModuleOption"))
                {
                    custom = new List<CustomProperty>();
                    // The navigation definition names GetAll as its get method, Name as the
                    // display text and GuidModuleOption as the display value.
                    // FiltrablePropertyPathName points filtering at the related key, while SortBy
                    // orders by the related Name.
                    custom.Add(new CustomProperty() { Name = "Fk", Value = "secModComOptions" });
                    custom.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secModuleOption.GuidModuleOption" });
                    custom.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secModuleOptions" });
                    properties.Add(new PropertyDefinition{Order=110, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secModuleOption", BusinessObjectSet = "secModuleOptions", PropertyNavigationKey = "GuidModuleOption", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.GetMethod, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidModuleOption", CustomProperties = custom, PropertyName = "secModuleOption", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secModuleOption.Name", TypeName = "SOLLAVOCoreSecurityModel.secModuleOption", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secModuleOptions" });
                }
                if (all || specificProperties.Contains("secCompany"))
                {
                    custom = new List<CustomProperty>();
                    // Same pattern as secModuleOption, this time for the secCompanies set, keyed
                    // by GuidCompany and displayed by Name.
                    custom.Add(new CustomProperty() { Name = "Fk", Value = "secModComOptions" });
                    custom.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" });
                    custom.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompanies" });
                    properties.Add(new PropertyDefinition{Order=111, ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secCompany", BusinessObjectSet = "secCompanies", PropertyNavigationKey = "GuidCompany", PropertyNavigationText = "Name", NavigationPropertyType = NavigationPropertyTypes.GetMethod, GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidCompany", CustomProperties = custom, PropertyName = "secCompany", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = "secCompany.Name", TypeName = "SOLLAVOCoreSecurityModel.secCompany", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = "SOLLAVOCoreSecurity/secCompanies" });
                }

                // The list is cached before it is returned, so it is built only once.
                _properties = properties;
                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secModComOptionModel> uiModel)
        {
            // Wraps the model in event args so the layout hook can adjust it or replace it.
            MyEventArgs<UIModel<secModComOptionModel>> e = new MyEventArgs<UIModel<secModComOptionModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, e);
            // If the request's ApiWrapper asks for AllFields, every property is unhidden. This
            // overrides the per-mode hiding set earlier by GetContextModel.
            if( ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields )
            {
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            if(e!=null)
            {
                // Because the parameter is ref, the caller receives e.UIModel, which may be a
                // different object from the one passed in.
                uiModel = e.UIModel;
            } 
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secModComOptionModel> GetByForShow(String filter, int? pageSize, int? page, String orderBy, String orderDir, ContextRequest contextRequest, params Object[] extraParams)
        {
                // The caller's filter is URL-decoded, then the "q" query value is appended directly
                // to it with no separator.
                filter = HttpUtility.UrlDecode(filter);
                if(this.Request != null) if (!string.IsNullOrEmpty(this.Request.Query["q"].ToString())) filter += this.Request.Query["q"].ToString(); 
            

            // A missing context is replaced with a new one that carries only the current context.
            // This differs from GetByJson and GetByKey, which use GetContextRequest.
            if(contextRequest==null){
            contextRequest=new ContextRequest();
            contextRequest.CurrentContext=SOLLAVO.Core.My.Context.CurrentContext;
            }


            // The combined filter goes to the business layer.
            List<secModComOption> businessObjects = SOLLAVO.Core.Security.BR.secModComOptionsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            // Each business object is bound to its own new model, keeping the order returned by
            // GetBy.
            secModComOptionModel secModComOptionModel = null;
            List<secModComOptionModel> secModComOptions = new List<secModComOptionModel>();
            foreach (var item in businessObjects)
            {
                secModComOptionModel = new secModComOptionModel();
                secModComOptionModel.Bind(item);
                secModComOptions.Add(secModComOptionModel);
            }
            
                // The Show context model is built after the items are loaded. Showing runs last,
                // so its hook and the AllFields switch act on the final property list.
                UIModel<secModComOptionModel> uiModel = GetContextModel(UIModelContextTypes.Show, null);
                uiModel.Items = secModComOptions;
                Showing(ref uiModel);

            return uiModel;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secModComOptionModel> GetBy(String filter, int? pageSize, int? page, String orderBy, String orderDir, ContextRequest contextRequest, params Object[] extraParams)
        {
            // Only the items are returned; the UI settings built by GetByForShow are discarded.
            UIModel<secModComOptionModel> uiModel = GetByForShow(filter, pageSize,page,orderBy,orderDir,contextRequest,extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModComOptionModel GetByKey(String id, ContextRequest contextRequest, bool dec)
        {
            // Overload without includes.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModComOptionModel GetByKey(String id, string includes, bool dec)
        {
            // Overload without a context; the full overload then falls back to GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secModComOptionModel GetByKey(String id, string includes, ContextRequest contextRequest, bool dec)
        { 
            
            secModComOptionModel secModComOptionModel;
            ControllerEventArgs<secModComOptionModel> e = null;
            // Dashes in the incoming id are turned back into slashes, and the result is used only
            // when dec is false and the key is decoded through Utils.GetPropertyKey.
            var keyProp = id.Replace("-", "/");
            bool cancel = false;
            secModComOptionModel item = null;
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }
            if (!cancel && item == null)
            {
                Guid key = Guid.Empty;
                // dec chooses the key format. True means id is parsed directly as a Guid string;
                // false means the encoded key is first turned into a Guid string. In both cases a
                // malformed value makes the Guid constructor throw rather than return null.
                if (dec)
                {
                    key = new Guid(id);
                }
                else
                {
                    key = new Guid(Utils.GetPropertyKey(keyProp));
                }
                secModComOptionModel = new secModComOptionModel();
                // The context is resolved only after the key parses, so a bad id fails before
                // GetContextRequest is called.
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                } 
                secModComOption businessObject = SOLLAVO.Core.Security.BR.secModComOptionsBR.Instance.GetByKey(key, GetUseMode(), contextRequest, includes);
                // A missing record returns null right away, so IsNew is never set on an unbound
                // model.
                if (businessObject != null)
                    secModComOptionModel.Bind(businessObject);
                else
                    return null;
            }
            else
            {
                secModComOptionModel = item;
            }
            // The bound model is marked as not new before it is returned.
            secModComOptionModel.IsNew = false;
            return secModComOptionModel;
        }    


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secModComOptionModel> GetContextModel(UIModelContextTypes formMode, secModComOptionModel model)
        {
            // The public override always asks for undecoded properties with no id.
            return GetContextModel(formMode, model, false, null);
        }
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secModComOptionModel> GetContextModel(UIModelContextTypes formMode, secModComOptionModel model , bool decript, Guid? id)
        {
            // The entity, module and controller identifiers set below are fixed strings for this
            // entity. They must match the route and the property names used in GetProperties.
            UIModel<secModComOptionModel> uiModel = new UIModel<secModComOptionModel>(true, "secModComOptions") { UseMode = GetUseMode(), Controller = this, OverrideApp = GetOverrideApp(null) };
            uiModel.ContextType = formMode;
            uiModel.Id = "secModComOption";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security"; 
            uiModel.EntityKey = "secModComOption";
            uiModel.EntitySetName = "secModComOptions";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secModComOptions";
            uiModel.PropertyKeyName = "GuidModCompOption";
            // The properties come from the cached list in GetProperties, so the hiding changes
            // below act on shared definition objects.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // The default order is newest change first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;
            switch (formMode)
            {
                case UIModelContextTypes.Create:
                    {
                        // Create unhides every property except foreign keys and any named Id. It
                        // then hides each system property other than the key. For example,
                        // GuidModCompOption becomes visible, while Bytes, CreatedDate and
                        // UpdatedDate end up hidden through SetHide.
                        uiModel.Properties.Where(p => (p.PropertyName != "Id" && !p.IsForeignKey)).ToList().ForEach(p => p.IsHidden = false);
                        uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                        break;
                    }
                case UIModelContextTypes.Edit:
                    {
                        // Edit unhides everything except the key, foreign keys and any property
                        // named Id. So GuidModCompOption keeps its definition's hidden flag, while
                        // Bytes, CreatedDate and UpdatedDate become visible.
                        uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                        if (model != null) { }                        
                        break;
                    }
                case UIModelContextTypes.Show:
                    {
                        
                        // Show unhides only ValueString, UpdatedDate and the key. Each lookup is
                        // null-checked because a list built from specific properties may not
                        // contain them.
                        if (uiModel.Properties.Find(p => p.PropertyName == "ValueString") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "ValueString").IsHidden = false;
                        }
                        if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                        }
                        if (uiModel.Properties.Find(p => p.PropertyName == "GuidModCompOption") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "GuidModCompOption").IsHidden = false;
                        }
                        break;
                    }
                // Filter, Popup and Undefined leave the property list exactly as GetProperties
                // built it.
                case UIModelContextTypes.Filter:
                    {
                        break;
                    }
                case UIModelContextTypes.Popup:
                    {
                        break;
                    }
                case UIModelContextTypes.Undefined:
                    {
                        break;
                    }
            }

            // Defaults are applied after the mode-specific hiding.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
    }
}
