/*
 * Exposes company configuration records, each keyed by a company Guid and a reusable catalog Guid,
 * through an ASP.NET Core controller. The controller turns request models into business objects
 * and hands them to the singleton secCompanyConfigurationsBR for create, bulk create, count, read,
 * update and delete. Reads come back from the business layer and are bound into
 * secCompanyConfigurationModel instances, and list reads are wrapped in a UIModel whose property
 * definitions come from GetProperties. GetProperties builds its PropertyDefinition list once per
 * controller instance and keeps it in _properties, so GetContextModel and every later caller on
 * that instance share the same objects. Delete, update and REST list reads catch exceptions and
 * answer with a generic message instead of exception details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.Api.Models.secCompanyConfigurations;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using Microsoft.AspNetCore.Mvc;


namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The route template resolves to SOLLAVOCoreSecurity/secCompanyConfigurations, because [area]
    /// takes the Area value and [controller] takes the class name without its Controller suffix.
    /// The protected Api* methods below override ControllerBase members and are reached through it,
    /// not through routes of their own.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secCompanyConfigurationsController : ControllerBase<secCompanyConfigurationModel>
    {
        /// <summary>
        /// Stays null until the first GetProperties call fills it. After that, the list and its
        /// PropertyDefinition objects are shared by every later call on this instance, so IsHidden
        /// changes made on them carry over.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        #region Overriding methods

        /// <summary>
        /// Every member here is marked IgnoreApi, which keeps it out of ASP.NET Core API explorer
        /// output such as generated API descriptions. This hook and the next four overrides have
        /// empty bodies, so they add no work for this entity.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
                protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secCompanyConfigurationModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secCompanyConfigurationModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secCompanyConfigurationModel>> e)
        {
            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secCompanyConfigurationModel>> e)
        {

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secCompanyConfigurationModel>> e)
        {

        }

        /// <summary>
        /// Hands back the result already held by the event args, unchanged, so this controller adds
        /// no authorization rule of its own.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        #region Api methods
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secCompanyConfigurationModel> data, ContextRequest contextRequest)
        {
            // The model is converted to a business object and created first. Only afterwards does
            // ReturnType decide what goes back, so the record is created whatever the caller asked
            // to receive.
            secCompanyConfiguration secCompanyConfiguration = secCompanyConfigurationsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            // A null ReturnType gives a success response with no payload. Any non-null value
            // builds a model from the created business object, so values set by the business layer
            // during Create appear in the reply.
            if (data.ReturnType != null)
            {
                secCompanyConfigurationModel item = new secCompanyConfigurationModel(secCompanyConfiguration);

                // Only the exact, case-sensitive string "key" returns just the Id. Any other
                // non-null value, such as "Key" or "item", returns the whole model.
                if (data.ReturnType == "key")
                    return ResolveApiResponse(@"success", null, null, item.Id);
                else
                    return ResolveApiResponse(@"success", null, null, item);
            }
            return ResolveApiResponse(@"success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secCompanyConfigurationModel> data, ContextRequest contextRequest)
        {
            // Every incoming model is converted before anything is written, and the whole list
            // goes to CreateBulk in one call. An empty Items list still reaches CreateBulk, and
            // the reply carries no payload in any case.
            List<secCompanyConfiguration> secCompanyConfigurations = new List<secCompanyConfiguration>();
            foreach (secCompanyConfigurationModel model in data.Items)
            {
                secCompanyConfigurations.Add(model.GetBusinessObject());
            }
            secCompanyConfigurationsBR.Instance.CreateBulk(secCompanyConfigurations, contextRequest);
            return ResolveApiResponse(@"success", null, null, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Passes straight through to GetByJson, which chooses the context and the error
            // handling.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // The whole context is replaced when it is null or when either Company or User is
            // missing, so any other values the caller set on it are dropped in that case.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // Non-REST requests run without a try block, so their exceptions reach the caller
            // unchanged. Only REST requests get the generic JSON error body below.
            if (!IsRESTRequest)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            try
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            catch (Exception)
            {

                // The error body holds a generic message; exception details are not sent back.
                return Json(new { status = @"error", code=@"exception", description = @"An error occurred while processing the request." });
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter string goes to the business layer unchanged, and the count is sent back
            // as the payload of a success response.
            int count = secCompanyConfigurationsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse(@"success", null, null, count);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is passed as true, so id must be the plain "company|catalog" form that GetByKey
            // splits on '|'. When no row matches, GetByKey returns null and the success response
            // carries a null payload.
            secCompanyConfigurationModel item = GetByKey(id, contextRequest, true);
            return ResolveApiResponse(@"success", null, null, item);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secCompanyConfigurationModel> models, ContextRequest contextRequest)
        {
            // Every model is converted first, and then the whole list goes to Delete in one call
            // inside the try block. An exception there is answered in the style of the request,
            // not rethrown.
            List<secCompanyConfiguration> secCompanyConfigurations = new List<secCompanyConfiguration>();
            foreach (secCompanyConfigurationModel item in models)
            {
                secCompanyConfigurations.Add(item.GetBusinessObject());
            }

            try
            {
                // REST callers get a structured success response, while other callers get the
                // plain text "ok".
                secCompanyConfigurationsBR.Instance.Delete(secCompanyConfigurations, contextRequest);
                if (IsRESTRequest)
                    return ResolveApiResponse(@"success", null, null, null);
                else
                    return Content(@"ok");
            }
            catch (Exception)
            {
                if (IsRESTRequest)
                    return ResolveApiResponse(@"error", @"exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secCompanyConfigurationModel> models, ContextRequest contextRequest)
        {
            List<secCompanyConfiguration> secCompanyConfigurations = new List<secCompanyConfiguration>();
            foreach (secCompanyConfigurationModel item in models)
            {
                secCompanyConfigurations.Add(item.GetBusinessObject());
            }

            try
            {
                // contextRequest and its CustomQuery must be non-null here. When
                // SpecificProperties names at least one property, every item goes through
                // UpdateAgile; otherwise every item goes through a full Update.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Items are updated one at a time. If item three of five throws, items one and
                    // two have already been passed to the business layer, and the catch still
                    // answers with the generic error.
                    foreach (secCompanyConfiguration item in secCompanyConfigurations)
                    {
                        secCompanyConfigurationsBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    foreach (secCompanyConfiguration item in secCompanyConfigurations)
                    {
                        secCompanyConfigurationsBR.Instance.Update(item, contextRequest);
                    }
                }
                if (IsRESTRequest)
                    return ResolveApiResponse(@"success", null, null, null);
                else
                    return Content(@"ok");
            }
            catch (Exception)
            {
                // REST callers get a structured error response. Other callers get a generic error
                // message as JSON instead of "ok".
                if (IsRESTRequest)
                    return ResolveApiResponse(@"error", @"exception", "An error occurred while processing the request.", null);
                else
                    return Json("An error occurred while processing the request.");
            }
        }


        private void Validations(secCompanyConfigurationModel model)
        {
        }
        #endregion
        #endregion

        #region Known methods
        [ApiExplorerSettings(IgnoreApi = true)]
                public object Authorization(object context)
        {
            return context;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
                public List<secCompanyConfigurationModel> GetAll()
        {
            // Builds its own ContextRequest with an empty filter and ascending ValueString order,
            // so it does not use the current request's context or paging. Every row the business
            // layer returns for that request is converted.
            List<secCompanyConfiguration> secCompanyConfigurations = secCompanyConfigurationsBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "ValueString", SortDirection = SortDirection.Ascending }});

            List<secCompanyConfigurationModel> secCompanyConfigurationModels = new List<secCompanyConfigurationModel>();
            secCompanyConfigurationModel model = null;
            foreach (secCompanyConfiguration aux in secCompanyConfigurations)
            {
                // Each entity is bound into a fresh model. Reusing one instance would leave every
                // list entry pointing at the same object.
                model = new secCompanyConfigurationModel();
                model.Bind(aux);
                secCompanyConfigurationModels.Add(model);
            }
            return secCompanyConfigurationModels;
        }
        #endregion

        #region Properties
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Delegates with decripted false and no id, so the route id is treated as an encoded
            // key. The specific property names pass through unchanged.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // An empty or null specificProperties array means every definition is built. For
            // example, a call with {"ValueInt"} builds only the ValueInt entry, as long as
            // _properties was still null.
            bool fullRetrieve = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                fullRetrieve = false;
            }

            List<CustomProperty> customProperties = new List<CustomProperty>();
            // The build runs only on the first call. Later calls return the stored list whatever
            // uiModel, decripted, id or specificProperties they pass.
            if (_properties == null)
            {
                var properties = new List<PropertyDefinition>();
                var specificKey = GetRouteDataOrQueryParam("id");
                if (specificKey != null)
                {
                    if (!decripted)
                        specificKey = Utils.GetPropertyKey(specificKey.Replace("-", "/"), "GuidCompany");
                    else
                    { if (id != null) specificKey = id.Value.ToString(); }
                }
                                
                #region GuidReusableCatalog
                // The catalog key is a required foreign key marked as the principal key and hidden
                // by default. GetContextModel later relies on those flags when it decides which
                // entries to show per mode.
                if (fullRetrieve || specificProperties.Contains("GuidReusableCatalog"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition() {
                        Order = 100,
                        IsForeignKey = true,

                        CustomProperties = customProperties,
                        PropertyName = "GuidReusableCatalog",
                        MaxLength = 0, 
                        IsRequired = true, 
                        IsHidden = true, 
                        SystemProperty = SystemProperties.PrincipalKey, 
                        IsDefaultProperty = false, 
                        SortBy = "GuidReusableCatalog", 
                        TypeName = "Guid", 
                        IsNavigationProperty = false, 
                        IsNavigationPropertyMany = false, 
                        PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion		
                                
                #region ValueString
                // ValueString is the default property, is limited to 20 characters and may be
                // null. GetAll also orders by it.
                if (fullRetrieve || specificProperties.Contains("ValueString"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition() {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "ValueString",
                        MaxLength = 20, 
                        Nullable = true, 
                        
                        IsDefaultProperty = true, 
                        SortBy = "ValueString", 
                        TypeName = "String", 
                        IsNavigationProperty = false, 
                        IsNavigationPropertyMany = false, 
                        PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion		
                                
                #region ValueInt
                // ValueInt has no length limit and may be null.
                if (fullRetrieve || specificProperties.Contains("ValueInt"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition() {
                        Order = 102,
                        CustomProperties = customProperties,
                        PropertyName = "ValueInt",
                        MaxLength = 0, 
                        Nullable = true, 
                        
                        IsDefaultProperty = false, 
                        SortBy = "ValueInt", 
                        TypeName = "Int32", 
                        IsNavigationProperty = false, 
                        IsNavigationPropertyMany = false, 
                        PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion		
                                
                #region ValueBoolean
                // ValueBoolean has no length limit and may be null.
                if (fullRetrieve || specificProperties.Contains("ValueBoolean"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition() {
                        Order = 103,
                        CustomProperties = customProperties,
                        PropertyName = "ValueBoolean",
                        MaxLength = 0, 
                        Nullable = true, 
                        
                        IsDefaultProperty = false, 
                        SortBy = "ValueBoolean", 
                        TypeName = "Boolean", 
                        IsNavigationProperty = false, 
                        IsNavigationPropertyMany = false, 
                        PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion		
                                
                #region Bytes
                // Bytes carries the Size system property, which makes the Create view hide it in
                // GetContextModel.
                if (fullRetrieve || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition() {
                        Order = 104,
                        CustomProperties = customProperties,
                        PropertyName = "Bytes",
                        MaxLength = 0, 
                        Nullable = true, 
                        
                        IsDefaultProperty = false, 
                        SortBy = "Bytes", 
                        SystemProperty = SystemProperties.Size, 
                        TypeName = "Int32", 
                        IsNavigationProperty = false, 
                        IsNavigationPropertyMany = false, 
                        PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion		
                                
                #region CreatedDate
                // CreatedDate carries the CreatedDate system property, so it is hidden on Create
                // like the other system-marked entries.
                if (fullRetrieve || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition() {
                        Order = 105,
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
                        PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion		
                                
                #region UpdatedDate
                // UpdatedDate is flagged both as IsUpdatedDate and as the UpdatedDate system
                // property. It has Order 116, while the navigation entries that follow have 107
                // and 108, so ordering by Order does not follow the order in which entries are
                // added.
                if (fullRetrieve || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(new PropertyDefinition() {
                        Order = 116,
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
                        PathName = "SOLLAVOCoreSecurity/"});
                }
                #endregion		
                                
                #region secReusableCatalog
                // Navigation entry for the catalog. Its values are looked up through a GetAll
                // method on the secReusableCatalogs set, show NameKey and store
                // GuidReusableCatalog, and sorting uses secReusableCatalog.NameKey.
                if (fullRetrieve || specificProperties.Contains("secReusableCatalog"))
                {
                    customProperties = new List<CustomProperty>();
                    // These custom properties carry the foreign-key set name, the path used for
                    // filtering and the related set name, as name/value pairs.
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompanyConfigurations" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secReusableCatalog.GuidReusableCatalog" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secReusableCatalogs" });

                    properties.Add(new PropertyDefinition() {
                        Order = 107,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secReusableCatalog",
                        BusinessObjectSet = "secReusableCatalogs",
                        PropertyNavigationKey = "GuidReusableCatalog",
                        PropertyNavigationText = "NameKey",
                        NavigationPropertyType = NavigationPropertyTypes.InLine,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "NameKey",
                        GetMethodDisplayValue = "GuidReusableCatalog",
                        CustomProperties = customProperties,
                        PropertyName = "secReusableCatalog", 
                        MaxLength = 0, 
                        IsRequired = true, 
                        
                        IsDefaultProperty = false, 
                        SortBy = "secReusableCatalog.NameKey", 
                        TypeName = "SOLLAVOCoreSecurityModel.secReusableCatalog", 
                        IsNavigationProperty = true, 
                        IsNavigationPropertyMany = false, 
                        PathName = "SOLLAVOCoreSecurity/secReusableCatalogs"});
                }
                #endregion		
                                
                #region secCompany
                // Navigation entry for the company, built the same way as the catalog entry. It
                // shows Name, stores GuidCompany and sorts on secCompany.Name.
                if (fullRetrieve || specificProperties.Contains("secCompany"))
                {
                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompanyConfigurations" });
                    customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" });
                    customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompanies" });

                    properties.Add(new PropertyDefinition() {
                        Order = 108,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompany",
                        BusinessObjectSet = "secCompanies",
                        PropertyNavigationKey = "GuidCompany",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.InLine,
                        GetMethodName = "GetAll",
                        GetMethodParameters = "",
                        GetMethodDisplayText = "Name",
                        GetMethodDisplayValue = "GuidCompany",
                        CustomProperties = customProperties,
                        PropertyName = "secCompany", 
                        MaxLength = 0, 
                        IsRequired = true, 
                        
                        IsDefaultProperty = false, 
                        SortBy = "secCompany.Name", 
                        TypeName = "SOLLAVOCoreSecurityModel.secCompany", 
                        IsNavigationProperty = true, 
                        IsNavigationPropertyMany = false, 
                        PathName = "SOLLAVOCoreSecurity/secCompanies"});
                }
                #endregion		
                				
                // Storing the list here makes every later call return these same objects,
                // including any IsHidden changes made on them afterwards.
                _properties = properties;
                return _properties;
            }
            else
                return _properties;
        }
        #endregion

        #region Dinamic methods
        [ApiExplorerSettings(IgnoreApi = true)]
                private void Showing(ref UIModel<secCompanyConfigurationModel> uiModel)
        {
            // The layout hook gets the model wrapped in event args, so a handler may change its
            // properties or replace the UIModel itself.
            MyEventArgs<UIModel<secCompanyConfigurationModel>> args = new MyEventArgs<UIModel<secCompanyConfigurationModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, args);
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                // When the API wrapper asks for all fields, every property is shown. This runs
                // after the layout hook, so it overrides any hiding done there.
                args.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            // The model from the args is copied back through the ref parameter, so a replacement
            // set by the layout hook reaches the caller.
            if (args != null)
                uiModel = args.UIModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
                protected override UIModel<secCompanyConfigurationModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            // With no context given, a fresh ContextRequest is created that carries only the
            // current context. No company or user is filled in at this point.
            if (contextRequest == null) {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            // Filtering, paging, ordering and the use mode are all applied by the business layer.
            // This method only converts the rows it returns.
            List<secCompanyConfiguration> secCompanyConfigurations = secCompanyConfigurationsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);

            secCompanyConfigurationModel model = null;
            List<secCompanyConfigurationModel> secCompanyConfigurationModels = new List<secCompanyConfigurationModel>();

            foreach (secCompanyConfiguration aux in  secCompanyConfigurations)
            {
                model = new secCompanyConfigurationModel();
                model.Bind(aux);
                secCompanyConfigurationModels.Add(model);
            }

            // The Show view model is built after the rows are loaded, and Showing then runs the
            // layout hook over it with the items already attached.
            UIModel<secCompanyConfigurationModel> uiModel = GetContextModel(UIModelContextTypes.Show, null);
            uiModel.Items = secCompanyConfigurationModels;
            Showing(ref uiModel);
            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
                protected override List<secCompanyConfigurationModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Goes through the full Show path, including the layout hook and the AllFields rule,
            // and then returns only the items.
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
                protected secCompanyConfigurationModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // Overload without includes; the full GetByKey resolves the context.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
                protected secCompanyConfigurationModel GetByKey(string id, string includes, bool dec)
        {
            // Overload without a context; the full GetByKey falls back to GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Reads one configuration by key. A dash in the id is turned into a slash before the key
        /// is parsed. When dec is true, the id is read directly as the plain key, company|catalog.
        /// Returns null when the business layer finds no row; otherwise the model is marked as not
        /// new.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
                        protected secCompanyConfigurationModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secCompanyConfigurationModel model = null;
            ControllerEventArgs<secCompanyConfigurationModel> args = null; 

            // Dashes become slashes only for the encoded form. The dec branches below read the raw
            // id, so a plain "company|catalog" id is used as given.
            var key = id.Replace("-", "/");
            bool Cancel = false;
            secCompanyConfigurationModel cachedItem = null;
            if (args != null)
            {
                Cancel = args.Cancel;
                cachedItem = args.Item;
            }
            if (Cancel == false && cachedItem == null)
            {
                // With dec, the text before the first '|' must be a valid Guid string, or the Guid
                // constructor throws a FormatException. Without dec, the value read from the
                // encoded key must be valid in the same way.
                Guid guidCompany = Guid.Empty;
                if (dec)
                {
                    guidCompany = new Guid(id.Split('|')[0]);

                }
                else
                {
                    guidCompany = new Guid(Utils.GetPropertyKey(key, "GuidCompany"));
                }
                // Both key parts are built from the same id value, each read by its own name, and
                // they follow the same dec rule as the company part above: with dec set, the id is
                // the plain key, "company|catalog" as the business object's Key gives it.
                Guid guidReusableCatalog = Guid.Empty;
                if (dec)
                {
                    // An id with no '|' has no element at index 1, so this line throws an
                    // IndexOutOfRangeException before any lookup is made.
                    guidReusableCatalog = new Guid(id.Split('|')[1]);

                }
                else
                {
                    guidReusableCatalog = new Guid(Utils.GetPropertyKey(key, "GuidReusableCatalog"));
                }

                model = new secCompanyConfigurationModel();
                if (contextRequest == null)
                {
                    // The context is resolved only here, after both keys are parsed, so an invalid
                    // id fails before any context work is done.
                    contextRequest = GetContextRequest();
                }
                // Both Guids together form the lookup key, and includes is passed on as given,
                // which may be null.
                secCompanyConfiguration secCompanyConfiguration = secCompanyConfigurationsBR.Instance.GetByKey(guidCompany, guidReusableCatalog, GetUseMode(), contextRequest, includes);
                if (secCompanyConfiguration != null)
                    model.Bind(secCompanyConfiguration);
                else
                    return null;
            }
            else
            {
                model = cachedItem;
            }
            model.IsNew = false;
            return model;
        }
        [ApiExplorerSettings(IgnoreApi = true)]
                protected override UIModel<secCompanyConfigurationModel> GetContextModel(UIModelContextTypes formMode, secCompanyConfigurationModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
                private UIModel<secCompanyConfigurationModel> GetContextModel(UIModelContextTypes formMode, secCompanyConfigurationModel model, bool decript, Guid? id)
        {
            // A new UIModel is built on every call. Its Properties list, however, is the shared
            // cached list from GetProperties, so flag changes below act on shared objects.
            UIModel<secCompanyConfigurationModel> uiModel = new UIModel<secCompanyConfigurationModel>(true, "secCompanyConfigurations");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp();
            uiModel.ContextType = formMode;
            uiModel.Id = @"secCompanyConfiguration";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = @"SOLLAVO.Core.Security";
            uiModel.EntityKey = @"secCompanyConfiguration";
            uiModel.EntitySetName = @"secCompanyConfigurations";
            uiModel.AreaAction = @"SOLLAVOCoreSecurity";
            uiModel.ControllerAction = @"secCompanyConfigurations";
            // GuidCompany is named as the key property even though the property list built above
            // defines GuidReusableCatalog, not GuidCompany.
            uiModel.PropertyKeyName = @"GuidCompany";
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // Default sort is newest change first, using UpdatedDate in descending order.
            uiModel.SortBy = @"UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;
           
            switch (formMode)
            {
                // Create first shows every entry that is not a foreign key and not named Id. It
                // then hides every entry with a system property other than PrincipalKey. Traced
                // over the list: GuidReusableCatalog stays hidden as a foreign key, and Bytes,
                // CreatedDate and UpdatedDate are hidden by SetHide.
                case UIModelContextTypes.Create:
                    //Always Show						
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.PrincipalKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Update:
                    //Always Show
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.PrincipalKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                case UIModelContextTypes.AdministratorCreate:
                    break;
                case UIModelContextTypes.AdministratorUpdate:
                    break;
                // Show unhides only these named entries. Each name is first checked with Find, so
                // a name that has no entry in the list is skipped instead of throwing.
                case UIModelContextTypes.Show:
                    if (uiModel.Properties.Find(p => p.PropertyName == "ValueString") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "ValueString").IsHidden = false;
                    }
                    
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidCompany") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidCompany").IsHidden = false;
                    }
                    
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidReusableCatalog") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidReusableCatalog").IsHidden = false;
                    }
                    
                    break;
                case UIModelContextTypes.AdministratorShow:
                    break;
                default:
                    break;
            }
            // Default properties are applied after the mode-specific flags, so they work on the
            // visibility set above.
            SetDefaultProperties(uiModel);
            return uiModel;
        }
        #endregion
    }

}
