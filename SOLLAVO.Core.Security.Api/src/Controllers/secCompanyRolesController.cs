/*
 * Serves the API for company-role records, each linking a company (secCompany) to a role (secRole)
 * by Guid keys. The base-class overrides for create, bulk create, query, count, fetch by key,
 * delete and update turn models into business objects and pass them to the singleton
 * secCompanyRolesBR instance, then wrap the outcome with ResolveApiResponse. Reads go through
 * GetByForShow, which binds each returned business object into a model and places the list in a
 * filter-mode UI model from GetContextModel. GetContextModel takes its property definitions from
 * GetProperties and then changes their visibility by form mode. GetProperties stores its first
 * result in _properties and returns that same list on every later call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using ActionResult = Microsoft.AspNetCore.Mvc.ActionResult;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    /// <summary>
    /// The route resolves to "SOLLAVOCoreSecurity/secCompanyRoles", because the [controller] token
    /// drops the "Controller" suffix from the class name. ApiController makes attribute routing
    /// mandatory for this class.
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secCompanyRolesController : SOLLAVO.Core.Api.Controllers.ControllerBase<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel>
    {
        private ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel> e = null;
        /// <summary>
        /// Null until GetProperties first builds the list. After that, every call returns this same
        /// list instance. The IsHidden changes made in GetContextModel and Showing therefore change
        /// the shared definition objects and stay in place for later calls on this controller
        /// instance.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        #region Overrides...

        #region OnCreate...

        /// <summary>
        /// Empty overrides of the base class's UI hooks. Like most members here, IgnoreApi keeps
        /// them out of API explorer descriptions such as generated OpenAPI documents.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel>> e)
        {
        }			

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel>> e)
        {
        }			

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<Api.Models.secCompanyRoles.secCompanyRoleModel>> e)
        {
        }

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel>> e)
        {
        }

        #endregion OnCreate...

        /// <summary>
        /// Adds no check of its own. The nullable result the base class has already placed in the
        /// event args is returned unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(SOLLAVO.Core.Api.AuthorizationEventArgs e)
        {
            return e.ValidResult;
        }

        /// <summary>
        /// Creates a single record. ReturnType picks the payload of the success response: null
        /// returns no data, "key" returns only the Id of the created model, and any other non-null
        /// string returns the whole model. For example, ReturnType "key" yields
        /// ResolveApiResponse("success", null, null, model.Id).
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel> data, ContextRequest contextRequest)
        {
            // The response model is built from the object Create returns, not from the request
            // item, so it reflects whatever the business layer hands back. Exceptions from Create
            // are not caught here.
            var secCompanyRoleBR = SOLLAVO.Core.Security.BR.secCompanyRolesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            if (data.ReturnType != null)
            {
                var model = new SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel(secCompanyRoleBR);
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, model.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, model);                
                }
            }
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Converts every wrapped item first and then makes one CreateBulk call for the whole list.
        /// An empty Items list still reaches CreateBulk. The success response carries no data, and
        /// exceptions propagate to the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel> data, ContextRequest contextRequest)
        {
            var items = new List<SOLLAVO.Core.Security.BusinessObjects.secCompanyRole>();
            foreach (var i in data.Items)
            {
                items.Add(i.GetBusinessObject());
            }
            SOLLAVO.Core.Security.BR.secCompanyRolesBR.Instance.CreateBulk(items, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }


        #region GetBy...

        /// <summary>
        /// Forwards all arguments unchanged to GetByJson.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // If the context, its Company or its User is missing, the whole context is replaced by
            // GetContextRequest(). Any other values the caller set on the passed context are lost
            // in that case.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // Non-REST calls let exceptions from GetByJsonBase propagate. REST calls catch any
            // exception and return an anonymous JSON object with the fields status, errorType and
            // errors.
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
                    // The error body carries a generic error message, without exception details.
                    return Json(new { status = "error", errorType = "exception", errors = "An error occurred while processing the request." });
                }
            }
        }

        /// <summary>
        /// Returns the number of records matching the filter as the data of a success response.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {            
            int dataCount = SOLLAVO.Core.Security.BR.secCompanyRolesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, dataCount);            
        }

        #endregion GetBy...

        #region GetByKey...

        /// <summary>
        /// Passes dec as true, so the id is parsed directly as Guid text and not decoded through
        /// Utils.GetPropertyKey. When no record exists, GetByKey returns null, and the response is
        /// still "success" with null data.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest) 
        {            
            SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel data = GetByKey(id, contextRequest, true);            
            return ResolveApiResponse("success", null, null, data);            
        }

        #endregion GetByKey...

        #region Delete...

        /// <summary>
        /// Non-REST callers get plain "ok" on success and a generic error message as a JSON string on
        /// failure. REST callers get the standard wrapped response either way.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel> models, ContextRequest contextRequest)
        {
            // All models are converted before the try block. An exception thrown by
            // GetBusinessObject therefore escapes this method instead of becoming the generic
            // error response.
            var items = new List<SOLLAVO.Core.Security.BusinessObjects.secCompanyRole>();
            foreach (var i in models)
            {
                items.Add(i.GetBusinessObject());
            }

            try
            {
                // The whole list is passed to Delete in a single call.
                SOLLAVO.Core.Security.BR.secCompanyRolesBR.Instance.Delete(items, contextRequest);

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
                return Json("An error occurred while processing the request.");
            }
        }

        #endregion Delete...

        #region Update...

        /// <summary>
        /// Updates items one at a time. If the request's custom query names any specific
        /// properties, every item goes through UpdateAgile; otherwise every item goes through
        /// Update. REST callers get the wrapped success or error response, and other callers get
        /// "ok" or a JSON error string.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel> models, ContextRequest contextRequest)
        {
            // Conversion happens outside the try block, so a failing GetBusinessObject is not
            // caught by the handler below.
            var items = new List<SOLLAVO.Core.Security.BusinessObjects.secCompanyRole>();
            foreach (var i in models)
            {
                items.Add(i.GetBusinessObject());
            }            

            try
            {                
                // Requires contextRequest, its CustomQuery and SpecificProperties to be non-null.
                // A null anywhere on this path throws inside the try block and becomes the generic
                // error response. The choice is made once, for the whole batch.
                if(contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (var i in items)
                    {
                        SOLLAVO.Core.Security.BR.secCompanyRolesBR.Instance.UpdateAgile(i, contextRequest);
                    }
                }
                else
                {
                    // If an item fails partway through, the items before it have already been
                    // passed to the business layer. The error response does not say which item
                    // failed.
                    foreach (var i in items)
                    {
                        SOLLAVO.Core.Security.BR.secCompanyRolesBR.Instance.Update(
                            i
                            , contextRequest
                            );                        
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
                return Json("An error occurred while processing the request.");
            }
        }

        #endregion Update...

        #endregion Overrides...

        private void Validations(SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel model)
        {

        }
        			
        #region Helpers...
			
		#region Methods...

		/// <summary>
		/// Returns its argument unchanged.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        /// <summary>
        /// Queries the business layer with an empty filter string and a fresh ContextRequest, so no
        /// company or user from the current request is attached. Results are ordered by GuidCompany
        /// descending, and each business object is bound into a new model in that order.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel> GetAll()
        {
            var list = SOLLAVO.Core.Security.BR.secCompanyRolesBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "GuidCompany", SortDirection = SOLLAVO.Core.Data.SortDirection.Descending } });

            var l = new List<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel>();
            SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel m = null;
            
            foreach (var i in list)
            {
                m = new SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel();
                m.Bind(i);
                l.Add(m);
            }
            return l;
        }
        #endregion Methods...

        #region Privates...

        /// <summary>
        /// Shorthand for the full overload with decripted false and id null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds up to four definitions: GuidRole (Order 100), GuidCompanyRole (101), secCompany
        /// (102) and secRole (103). All of them are built when specificProperties is null or empty;
        /// otherwise only the named ones are. For example, {"secRole"} yields just the Order 103
        /// entry, but only on the first call. Once _properties is set, later calls return the
        /// cached list whatever specificProperties, decripted or id they pass.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {            
            bool getAll = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                getAll = false;
            }

            var customProperties = new List<CustomProperty>();
            
            if (this._properties == null)
            {
                var properties = new List<PropertyDefinition>();                

                var keyValue = GetRouteDataOrQueryParam("id");

                if (keyValue != null)
                {
                    if (!decripted)
                    {
                        keyValue = Core.Entities.Utils.GetPropertyKey(keyValue.Replace("-", "/"), "GuidCompanyRole");
                    }
                    else
                    {
                        if (id != null) keyValue = id.Value.ToString();
                    }
                } 
                                                       
                // GuidRole is a required Guid foreign key. Its IsForeignKey flag keeps it out of
                // the unhiding done in Text and Form modes of GetContextModel.
                if (getAll || specificProperties.Contains("GuidRole")) 
                {
                    // Each definition gets its own new CustomProperty list, so entries added for
                    // one property never appear on another.
                    customProperties = new List<CustomProperty>();
                    #region CustomProperties
                        
                    #endregion CustomProperties

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 100,
                        IsForeignKey = true,
                        CustomProperties = customProperties,
                        PropertyName = "GuidRole",
                        MaxLength = 0,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "GuidRole",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }

                // GuidCompanyRole is marked as the Id system property and starts hidden.
                // GetContextModel also names it as PropertyKeyName for the UI model.
                if (getAll || specificProperties.Contains("GuidCompanyRole")) 
                {
                    customProperties = new List<CustomProperty>();
                    #region CustomProperties
                    #endregion CustomProperties

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 101,
                        CustomProperties = customProperties,
                        PropertyName = "GuidCompanyRole",
                        MaxLength = 0,
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Id,
                        IsDefaultProperty = false,
                        SortBy = "GuidCompanyRole",
                        TypeName = "Guid",
                        IsNavigationProperty = false,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });
                }
                                                
                // Navigation to the owning company, edited through a combo box. Values come from
                // the target's GetAll method, which displays Name and stores GuidCompany. Sorting
                // uses secCompany.Name, and filtering goes through the secCompany.GuidCompany path
                // given in the custom properties.
                if (getAll || specificProperties.Contains("secCompany"))
                {
                    customProperties = new List<CustomProperty>();
                    #region CustomProperties                    
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secCompanyRoles" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secCompany.GuidCompany" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secCompanies" });
                    #endregion CustomProperties

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 102,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secCompany",
                        BusinessObjectSet = "secCompanies",
                        PropertyNavigationKey = "GuidCompany",
                        PropertyNavigationText = "Name",
                        NavigationPropertyType = NavigationPropertyTypes.ComboEditor,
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
                        PathName = "SOLLAVOCoreSecurity/secCompanies"
                    });
                }
                
                // Same pattern as secCompany, for the role. The key is GuidRole, the displayed and
                // sorted text is RoleName, and filtering goes through secRole.GuidRole.
                if (getAll || specificProperties.Contains("secRole"))
                {
                    customProperties = new List<CustomProperty>();
                    #region CustomProperties                    
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secCompanyRoles" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secRole.GuidRole" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secRoles" });
                    #endregion CustomProperties

                    properties.Add(new PropertyDefinition()
                    {
                        Order = 103,
                        ModuleKey = "SOLLAVOCoreSecurity",
                        BusinessObjectKey = "secRole",
                        BusinessObjectSet = "secRoles",
                        PropertyNavigationKey = "GuidRole",
                        PropertyNavigationText = "RoleName",
                        NavigationPropertyType = NavigationPropertyTypes.ComboEditor,
                        GetMethodName = "GetAll", 
                        GetMethodParameters = "",  
                        GetMethodDisplayText = "RoleName", 
                        GetMethodDisplayValue = "GuidRole",
                        CustomProperties = customProperties,
                        PropertyName = "secRole",
                        MaxLength = 0,
                        IsRequired = true,
                        IsDefaultProperty = false,
                        SortBy = "secRole.RoleName",
                        TypeName = "SOLLAVOCoreSecurityModel.secRole",
                        IsNavigationProperty = true,
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secRoles"
                    });
                }

                // Caches the list so that every later call returns this same instance.
                this._properties = properties;
                return _properties;
            }            
            else
            {
                return _properties;
            }
        }        

        #region Showing...

        /// <summary>
        /// Lets the OnVirtualLayoutSettings hook adjust the UI model. When the request's ApiWrapper
        /// asks for AllFields, every property is then unhidden. The model is written back through
        /// ref, so a hook that swaps in a different UIModel takes effect for the caller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel> uiModel)
        {
            var eventArgs = new MyEventArgs<UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel>>() { UIModel = uiModel };
            OnVirtualLayoutSettings(this, eventArgs);

            if (this.ContextRequest != null && this.ContextRequest.ApiWrapper != null && this.ContextRequest.ApiWrapper.AllFields) 
            {
                // Because the properties are the cached definitions, unhiding them here also
                // affects later UI models built on this controller instance.
                eventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            
            if (eventArgs != null)
            {
                uiModel = eventArgs.UIModel;
            }            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();
			
            // Without a context, a new one is created that carries only the current
            // CurrentContext. The request's company and user are not filled in here.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }

            // Paging, ordering, use mode and extra parameters are all passed through to the
            // business layer unchanged.
            var list = SOLLAVO.Core.Security.BR.secCompanyRolesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            
            SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel getModel = null;
            var listModel = new List<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel>();
                        		
            // Each business object is bound into its own new model, which keeps the order the
            // business layer returned.
            foreach (var i in list)
            {
                getModel = new SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel();
                getModel.Bind(i);                
                listModel.Add(getModel);
            }
            
            // Always builds a Filter-mode UI model, whatever the caller is going to do with it.
            // The bound models then replace Items before Showing runs.
            var uiModel = GetContextModel(UIModelContextTypes.Filter, null);
            uiModel.Items = listModel;
            Showing(ref uiModel);
            return uiModel;
        }

        /// <summary>
        /// Returns only the items, but still goes through the full path of UI model building and
        /// the Showing hook in GetByForShow.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);            
            return uiModel.Items;
        }

        #endregion Showing...

        /// <summary>
        /// Loads without includes, using the given context.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {            
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Passes a null context, so the full overload falls back to GetContextRequest().
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Looks up one record by key. When dec is true, id must be plain Guid text; otherwise the
        /// dash-to-slash form of id is decoded with Utils.GetPropertyKey before parsing. A null id
        /// throws at Replace, and text that is not a valid Guid makes the Guid constructor throw a
        /// FormatException. The method returns null when the business layer finds no record.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel model = null;
            ControllerEventArgs<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel> e = null;
            // The dash-to-slash conversion is used only on the non-dec path. The dec path parses
            // the original id.
            var key = id.Replace("-", "/");
            

            bool cancel = false;
            SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel item = null;
            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }

            if (!cancel && item == null)
            {                
                Guid g = Guid.Empty;
                if (dec)
                {
                    g = new Guid(id);
                }
                else
                {
                    g = new Guid(Core.Entities.Utils.GetPropertyKey(key, null));
                }
                model = new SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel();

                if (contextRequest == null)
                {
                    // Filled in only when no context was given, and only after the key has been
                    // parsed.
                    contextRequest = GetContextRequest();
                }

                var bo = SOLLAVO.Core.Security.BR.secCompanyRolesBR.Instance.GetByKey(g, GetUseMode(), contextRequest, includes);                                                
                if (bo != null)
                    model.Bind(bo);
                else
                    return null;                
            }
            else
            {
                model = item;
            }

            // Records loaded from storage are flagged as not new before they are returned.
            model.IsNew = false;
            return model;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel> GetContextModel(UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Builds the UI model with fixed module, entity and controller names, plus definitions
        /// from GetProperties, then adjusts visibility by formMode. Table and Header modes leave
        /// the definitions as built. The visibility changes act on the cached definitions shared
        /// through _properties.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel> GetContextModel(UIModelContextTypes formMode, SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel model, bool decript, Guid? id)
        {
            var uiModel = new UIModel<SOLLAVO.Core.Security.Api.Models.secCompanyRoles.secCompanyRoleModel>(true, "secCompanyRoles");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secCompanyRole";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secCompanyRole";
            uiModel.EntitySetName = "secCompanyRoles";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secCompanyRoles";
            uiModel.PropertyKeyName = "GuidCompanyRole";
            uiModel.Properties = GetProperties(uiModel, decript, id);

            switch (formMode)
            {
                // Text mode unhides every property that is not a foreign key and is not named
                // "Id". It then calls SetHide on properties whose system property is set to
                // something other than Id. For example, GuidCompanyRole (system Id, not a foreign
                // key) is shown, while GuidRole (a foreign key) keeps its flag.
                case UIModelContextTypes.Text:
                    //Exluir las propiedades que no estan definidas para el campo texto.
                    uiModel.Properties
                        .Where(p => p.PropertyName != "Id" && !p.IsForeignKey)
                        .ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties
                        .Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id)
                        .ToList().ForEach(p => uiModel.SetHide(p.PropertyName));

                    break;
                // Form mode unhides properties that are not the Id system property, not foreign
                // keys and not named "Id". Of the four definitions, that is secCompany and
                // secRole. GuidCompanyRole stays hidden and GuidRole is left untouched.
                case UIModelContextTypes.Form:
                    uiModel.Properties
                        .Where(p => !(p.SystemProperty == SystemProperties.Id) && !p.IsForeignKey && p.PropertyName != "Id")
                        .ToList().ForEach(p => p.IsHidden = false);

                    break;
                
                case UIModelContextTypes.Table:
                    break;
                
                
                case UIModelContextTypes.Header:
                    break;
                
                // Filter mode shows a property only when a definition with that name exists, so a
                // failed Find changes nothing. GuidCompanyRole, which is built hidden, becomes
                // visible here.
                case UIModelContextTypes.Filter:
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidCompany") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidCompany").IsHidden = false;
                    }

                    
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidCompanyRole") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidCompanyRole").IsHidden = false;
                    }
                    break;

                default:
                    //Do nothing
                    break;
            }
            
            SetDefaultProperties(uiModel);

            return uiModel;
        }
        #endregion Privates...

        #endregion Helpers...                
    }
}
