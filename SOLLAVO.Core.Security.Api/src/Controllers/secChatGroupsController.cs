/*
 * Serves chat-group records over HTTP by turning the posted models into business objects, handing
 * them to the secChatGroupsBR singleton, and wrapping the results in response envelopes or plain
 * text. Reads run the other way: GetByForShow and GetByKey fetch business objects, Bind each one
 * into a new model, and GetByForShow also wraps the list in a UI model. The UI model comes from
 * GetContextModel, which first gets the property definitions from GetProperties, then sets
 * visibility for the form mode, and then lets Showing run the layout hook. The property list is
 * built once per controller instance and kept in _properties, so later calls reuse whatever the
 * first call produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
namespace SOLLAVO.Core.Security.Api.Controllers
{
    using Api = SOLLAVO.Core.Api;

    //------------------------------------------------------------
	// Controlador de la entidad secChatGroups
    //------------------------------------------------------------
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    #pragma warning disable 1591
    public class secChatGroupsController : Api.Controllers.ControllerBase<Models.secChatGroups.secChatGroupModel> 
    {

        #region Eventos de Controller

        /// <summary>
        /// Empty override: the base filter-showing hook gets no extra behaviour here, and the
        /// attribute keeps the method out of the generated API description, as on the other hooks.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<Api.Models.UIModel<Models.secChatGroups.secChatGroupModel>> e)
        { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, SOLLAVO.Core.Api.MyEventArgs<Api.Models.UIModel<Models.secChatGroups.secChatGroupModel>> e)
        { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, SOLLAVO.Core.Api.MyEventArgs<SOLLAVO.Core.Api.ContextActionModel<Models.secChatGroups.secChatGroupModel>> e)
        { }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<Api.Models.UIModel<Models.secChatGroups.secChatGroupModel>> e)
        {
            
        }

        /// <summary>
        /// Empty override: this controller adds no UI settings of its own.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, SOLLAVO.Core.Api.MyEventArgs<Api.Models.UIModel<Models.secChatGroups.secChatGroupModel>> e)
        {

        } 

        #endregion;


        #region API Methods

        /// <summary>
        /// Ejecuta el evento de autorización
        /// </summary>
        /// <param name="e">Evento de autorización</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(Api.AuthorizationEventArgs e)
        {
            // Returns the result the event already holds without changing it, so this controller
            // adds no authorization rule of its own.
            return e.ValidResult;
        }


        /// <summary>
        /// The posted model is converted and created through the business layer, and ReturnType
        /// sets the payload: null gives no data, "key" gives only the new model's Id, and any other
        /// non-null value, for example "full", gives the whole model.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(Entities.ApiWrapperCreate<Models.secChatGroups.secChatGroupModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            var bo = SOLLAVO.Core.Security.BR.secChatGroupsBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if(data.ReturnType != null)
            {
                // The response model is built from the object that Create returns, not from the
                // posted item.
                var model = new Models.secChatGroups.secChatGroupModel(bo);
                if(data.ReturnType == "key")
                    return ResolveApiResponse("success", null, null, model.Id);
                else
                    return ResolveApiResponse("success", null, null, model);
            }
            else
                return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Every posted item is converted before the single CreateBulk call, so a failure during
        /// conversion happens before any record is sent. The response carries no data about the
        /// created items.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(Entities.ApiWrapperCreate<Models.secChatGroups.secChatGroupModel> data, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            var bos = new List<SOLLAVO.Core.Security.BusinessObjects.secChatGroup>();
            foreach(Models.secChatGroups.secChatGroupModel model in data.Items)
                bos.Add(model.GetBusinessObject());

            SOLLAVO.Core.Security.BR.secChatGroupsBR.Instance.CreateBulk(bos, contextRequest);
            return ResolveApiResponse("success", null, null, null);

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // Passes every argument through unchanged, so both entry points share the context and
            // error handling below.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, object[] extraParams)
        {
            // A context that is missing either its Company or its User is replaced with the
            // request's own context before the query runs.
            if(contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
                contextRequest = GetContextRequest();

            // For non-REST callers an exception from the query is not caught here and propagates.
            // Only REST callers get the JSON error object.
            if(!IsRESTRequest)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch(Exception)
                {
                    // The error message is generic and carries no exception details.
                    return Json(new { result = "error", type = "exception", message = "An error occurred while processing the request." });
                }
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // The filter goes to the business layer unchanged, and the count it returns becomes
            // the response data.
            var data = SOLLAVO.Core.Security.BR.secChatGroupsBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, data);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // Passes dec = true, so the id must already be a plain GUID string. A malformed id
            // makes the Guid constructor throw, and nothing in this method catches it.
            var data = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, data);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<Models.secChatGroups.secChatGroupModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // All models are converted first and then removed in one Delete call with the whole
            // list, so the caller gets a single success or error for the batch.
            var bos = new List<SOLLAVO.Core.Security.BusinessObjects.secChatGroup>();
            foreach(Models.secChatGroups.secChatGroupModel model in models)
                bos.Add(model.GetBusinessObject());

            try
            {
                SOLLAVO.Core.Security.BR.secChatGroupsBR.Instance.Delete(bos, contextRequest);
                // REST callers get the standard response envelope. Other callers get plain "ok"
                // text on success or a generic error message as JSON.
                if(IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                    return Content("ok");
            }
            catch(Exception)
            {
                if(IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                return Json("An error occurred while processing the request.");
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<Models.secChatGroups.secChatGroupModel> models, SOLLAVO.Core.My.ContextRequest contextRequest)
        {
            // All models are converted before any update starts.
            List<SOLLAVO.Core.Security.BusinessObjects.secChatGroup> bos = new List<SOLLAVO.Core.Security.BusinessObjects.secChatGroup>();
            foreach(Models.secChatGroups.secChatGroupModel model in models)
            {
                bos.Add(model.GetBusinessObject());
            }

            try
            {
                // When the request's CustomQuery lists specific properties, each object goes
                // through UpdateAgile instead of Update. A null contextRequest or CustomQuery
                // throws inside the try, so the caller gets the error response.
                if(contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Objects are updated one at a time. The first exception stops the loop, so
                    // later items are never attempted.
                    foreach(SOLLAVO.Core.Security.BusinessObjects.secChatGroup bo in bos)
                    {
                        SOLLAVO.Core.Security.BR.secChatGroupsBR.Instance.UpdateAgile(bo, contextRequest);
                    }
                }
                else
                {
                    foreach(SOLLAVO.Core.Security.BusinessObjects.secChatGroup bo in bos)
                    {
                        SOLLAVO.Core.Security.BR.secChatGroupsBR.Instance.Update(bo, contextRequest);
                    }
                }

                if(IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                    return Content("ok");
            }
            catch(Exception)
            {
                if(IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                return Json("An error occurred while processing the request.");
            }
        }


        #endregion

        private void Validations(Models.secChatGroups.secChatGroupModel model)
        {
            
            
            
        }


        #region Auth

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            return context;
        }

        #endregion

        #region Funciones Auxiliares

        [ApiExplorerSettings(IgnoreApi = true)]
        public List<Models.secChatGroups.secChatGroupModel> GetAll()
        {
            // Uses a new ContextRequest that sets only the ordering (NumPersons ascending) and an
            // empty filter, so the current request's company and user are not passed to the
            // business layer.
            var data = SOLLAVO.Core.Security.BR.secChatGroupsBR.Instance.GetBy("",
                new SOLLAVO.Core.My.ContextRequest() { 
                    CustomQuery = new SOLLAVO.Core.My.CustomQuery() { 
                        OrderBy = "NumPersons",
                        SortDirection = SOLLAVO.Core.Data.SortDirection.ASC
                    } });
            
            var models = new List<Models.secChatGroups.secChatGroupModel>();
            Models.secChatGroups.secChatGroupModel model = null;
            // Each business object is bound into a new model rather than reusing one instance.
            foreach(var bo in data)
            {
                model = new Models.secChatGroups.secChatGroupModel();
                model.Bind(bo);
                models.Add(model);
            }

            return models;
        }

        #region GetProperties


        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<Api.Models.PropertyDefinition> GetProperties(Api.Models.UIModel uiModel,  params  string[] specificProperties)
        {
            // Forwards with decripted = false and no id.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Builds one PropertyDefinition for each field of the entity. When specificProperties is
        /// null or empty, every definition is included. Otherwise only the named ones are: for
        /// example ["NumPersons", "secModule"] yields exactly those two definitions. The result is
        /// stored in _properties, so on this instance the arguments of the first call decide the
        /// list and later calls get the same list whatever they pass.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<Api.Models.PropertyDefinition> GetProperties(Api.Models.UIModel uiModel, bool decripted, Guid? id, params  string[] specificProperties)
        {
            bool allProperties = true;
            if(specificProperties != null && specificProperties.Length > 0)
                allProperties = false;

            var customProperties = new List<Api.Models.CustomProperty>();

            if (_properties == null)
            {
                var properties = new List<Api.Models.PropertyDefinition>();
                var keyAux = GetRouteDataOrQueryParam("id");

                if(keyAux != null)
                {
                    if(!decripted)
                        keyAux = SOLLAVO.Core.Entities.Utils.GetPropertyKey(keyAux.Replace("-","/"), "GuidChatGroup");
                    else
                    {
                        if(id != null) keyAux = id.ToString();
                    }
                }



                // includeProperty is reassigned before each block below.
                bool includeProperty = true;

                bool hideFields = false;

                if(uiModel.ContextType == Api.UIModelContextTypes.New || uiModel.ContextType == Api.UIModelContextTypes.Edit || uiModel.ContextType == Api.UIModelContextTypes.View)
                    hideFields = true;			

                // includeProperty is reset from allProperties before each block, so each property decides
                // on its own whether the specific list includes it.
                includeProperty = allProperties;
                // When allProperties is true the || short-circuits, so Contains is never called on
                // a null specificProperties array.
                if(includeProperty || specificProperties.Contains("GuidChatGroup"))
                {
                    // Each block creates a fresh CustomProperties list, so no two definitions
                    // share one list instance.
                    customProperties = new List<Api.Models.CustomProperty>();
                    
                    // The key is required and hidden by default. GetContextModel makes it visible
                    // again in the New and ByFilter modes.
                    properties.Add(new Api.Models.PropertyDefinition { 
                        Order = 100,
                        PropertyName = "GuidChatGroup", 
                        MaxLength = 0, 
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = Api.Models.SystemProperties.Key,
						IsDefaultProperty = false, 
						SortBy = "GuidChatGroup", 
						TypeName ="Guid", 
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/",
						CustomProperties = customProperties
						
					});
                    

                }
                includeProperty = allProperties;
                if(includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<Api.Models.CustomProperty>();
                    
                    // Marked as the CreatedDate system property. This is why the New mode hides it
                    // while the Edit mode shows it.
                    properties.Add(new Api.Models.PropertyDefinition { 
                        Order = 101,
                        PropertyName = "CreatedDate", 
                        MaxLength = 0, 
                        Nullable = true,
						IsDefaultProperty = false, 
						SortBy = "CreatedDate", 
                        SystemProperty = Api.Models.SystemProperties.CreatedDate,
						TypeName ="DateTime", 
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/",
						CustomProperties = customProperties
						
					});
                    

                }
                includeProperty = allProperties;
                if(includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<Api.Models.CustomProperty>();
                    
                    // Order values do not follow the order in which definitions are added:
                    // UpdatedDate gets 111, so if sorted by Order it comes after the navigation
                    // properties (106 to 108). Its definition is also the only one flagged
                    // IsUpdatedDate.
                    properties.Add(new Api.Models.PropertyDefinition { 
                        Order = 111,
                        PropertyName = "UpdatedDate", 
                        MaxLength = 0, 
                        Nullable = true,
						IsDefaultProperty = false, 
						SortBy = "UpdatedDate", 
                        IsUpdatedDate = true,
                        SystemProperty = Api.Models.SystemProperties.UpdatedDate,
						TypeName ="DateTime", 
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/",
						CustomProperties = customProperties
						
					});
                    

                }
                includeProperty = allProperties;
                if(includeProperty || specificProperties.Contains("NumPersons"))
                {
                    customProperties = new List<Api.Models.CustomProperty>();
                    
                    // NumPersons is the only definition with IsDefaultProperty set to true. The
                    // same field is used as the sort in GetAll.
                    properties.Add(new Api.Models.PropertyDefinition { 
                        Order = 103,
                        PropertyName = "NumPersons", 
                        MaxLength = 0, 
                        Nullable = true,
						IsDefaultProperty = true, 
						SortBy = "NumPersons", 
						TypeName ="Int32", 
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/",
						CustomProperties = customProperties
						
					});
                    

                }
                includeProperty = allProperties;
                if(includeProperty || specificProperties.Contains("GuidModule"))
                {
                    customProperties = new List<Api.Models.CustomProperty>();
                    
                    // Scalar foreign key. IsForeignKey keeps it out of the unhide steps for the
                    // New and Edit modes in GetContextModel.
                    properties.Add(new Api.Models.PropertyDefinition { 
                        Order = 104,
                        IsForeignKey = true,
                        PropertyName = "GuidModule", 
                        MaxLength = 0, 
                        Nullable = true,
						IsDefaultProperty = false, 
						SortBy = "GuidModule", 
						TypeName ="Guid", 
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/",
						CustomProperties = customProperties
						
					});
                    

                }
                includeProperty = allProperties;
                if(includeProperty || specificProperties.Contains("GuidUserCompany"))
                {
                    customProperties = new List<Api.Models.CustomProperty>();
                    
                    properties.Add(new Api.Models.PropertyDefinition { 
                        Order = 105,
                        IsForeignKey = true,
                        PropertyName = "GuidUserCompany", 
                        MaxLength = 0, 
                        Nullable = true,
						IsDefaultProperty = false, 
						SortBy = "GuidUserCompany", 
						TypeName ="Guid", 
						IsNavigationProperty = false,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/",
						CustomProperties = customProperties
						
					});
                    

                }
                includeProperty = allProperties;
                if(includeProperty || specificProperties.Contains("secModule"))
                {
                    // Single-valued navigation to a module. The custom properties carry the Fk set
                    // name, the path used for filtering (secModule.GuidModule) and the target set
                    // name.
                    customProperties = new List<Api.Models.CustomProperty>();
                    

                    customProperties.Add(new Api.Models.CustomProperty { Name = "Fk", Value = "secChatGroups" });
customProperties.Add(new Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secModule.GuidModule" });
customProperties.Add(new Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secModules" });
                    // Choices for this field come from the target's GetAll method with no
                    // parameters: Name is shown and GuidModule is stored. The sort uses the
                    // navigated Name, not the key.
                    properties.Add(new Api.Models.PropertyDefinition { 
                        Order = 106,
                        ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secModule",
						BusinessObjectSet = "secModules",
						PropertyNavigationKey = "GuidModule",
						PropertyNavigationText = "Name",
						NavigationPropertyType = Api.Models.NavigationPropertyTypes.GET,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "Name",
						GetMethodDisplayValue = "GuidModule",
                        PropertyName = "secModule", 
                        MaxLength = 0, 
                        Nullable = true,
						IsDefaultProperty = false, 
						SortBy = "secModule.Name", 
						TypeName ="SOLLAVOCoreSecurityModel.secModule", 
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secModules",
						CustomProperties = customProperties
						
					});
                    

                }
                includeProperty = allProperties;
                if(includeProperty || specificProperties.Contains("secUserCompany"))
                {
                    // Same pattern as secModule, but the shown text and the sort use the
                    // user-company's TotalItems, while GuidUserCompany is the stored value.
                    customProperties = new List<Api.Models.CustomProperty>();
                    

                    customProperties.Add(new Api.Models.CustomProperty { Name = "Fk", Value = "secChatGroups" });
customProperties.Add(new Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secUserCompany.GuidUserCompany" });
customProperties.Add(new Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secUserCompanies" });
                    properties.Add(new Api.Models.PropertyDefinition { 
                        Order = 107,
                        ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secUserCompany",
						BusinessObjectSet = "secUserCompanies",
						PropertyNavigationKey = "GuidUserCompany",
						PropertyNavigationText = "TotalItems",
						NavigationPropertyType = Api.Models.NavigationPropertyTypes.GET,
						GetMethodName = "GetAll",
						GetMethodParameters = "",
						GetMethodDisplayText = "TotalItems",
						GetMethodDisplayValue = "GuidUserCompany",
                        PropertyName = "secUserCompany", 
                        MaxLength = 0, 
                        Nullable = true,
						IsDefaultProperty = false, 
						SortBy = "secUserCompany.TotalItems", 
						TypeName ="SOLLAVOCoreSecurityModel.secUserCompany", 
						IsNavigationProperty = true,
						IsNavigationPropertyMany = false,
						PathName = "SOLLAVOCoreSecurity/secUserCompanies",
						CustomProperties = customProperties
						
					});
                    

                }
                includeProperty = allProperties;
                if(includeProperty || specificProperties.Contains("secChatGroupUsers"))
                {
                    // Collection navigation. IsNavigationPropertyMany is true and no Get method
                    // fields are set, unlike the two single-valued navigations above. Its filter
                    // and sort path is the child key GuidChatGroupUser.
                    customProperties = new List<Api.Models.CustomProperty>();
                    

                    customProperties.Add(new Api.Models.CustomProperty { Name = "Fk", Value = "secChatGroup" });
customProperties.Add(new Api.Models.CustomProperty { Name = "FiltrablePropertyPathName", Value = "secChatGroupUsers.GuidChatGroupUser" });
customProperties.Add(new Api.Models.CustomProperty { Name = "BusinessObjectSetName", Value = "secChatGroupUsers" });
                    properties.Add(new Api.Models.PropertyDefinition { 
                        Order = 108,
                        ModuleKey = "SOLLAVOCoreSecurity",
						BusinessObjectKey = "secChatGroupUser",
						BusinessObjectSet = "secChatGroupUsers",
                        PropertyName = "secChatGroupUsers", 
                        MaxLength = 0, 
                        Nullable = true,
						IsDefaultProperty = false, 
						SortBy = "secChatGroupUsers.GuidChatGroupUser", 
						TypeName ="SOLLAVOCoreSecurityModel.secChatGroupUser", 
						IsNavigationProperty = true,
						IsNavigationPropertyMany = true,
						PathName = "SOLLAVOCoreSecurity/secChatGroupUsers",
						CustomProperties = customProperties
						
					});
                    

                }

                // Caches the list built on this first call. The else branch returns this same
                // instance.
                _properties = properties;
                return _properties;
            }
            else{
                return _properties;
            }
        }

        #endregion


        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref Api.Models.UIModel<Models.secChatGroups.secChatGroupModel> uiModel)
        {
			// The UI model is wrapped in event args so the layout hook can change it, or replace
			// it, before it goes back through the ref parameter.
			var productArgs = new Api.MyEventArgs<Api.Models.UIModel<Models.secChatGroups.secChatGroupModel>>() { UIModel = uiModel };
			OnVirtualLayoutSettings(this, productArgs);
			
			// If the API wrapper asks for all fields, every property is made visible after the
			// layout hook has run, overriding any hiding the hook did.
			if(this.ContextRequest != null && this.ContextRequest.ApiWrapper != null && this.ContextRequest.ApiWrapper.AllFields)
			{
				productArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);
			}

            // Writes the args' UI model back to the caller's variable, so a model that the hook
            // swapped in is the one returned.
            if(productArgs != null)
                uiModel = productArgs.UIModel;

		}


        /// <summary>
        /// Query flow: decode the filter, fetch business objects, bind each one into a model, build
        /// a ByFilter UI model that holds them, then run Showing. Example: a filter of "a%20b" with
        /// a query value q = "c" becomes "a bc" before it reaches the business layer.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Api.Models.UIModel<Models.secChatGroups.secChatGroupModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest, params object[] extraParams)
        {
            
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = System.Web.HttpUtility.UrlDecode(filter);
            // The q value is appended only when there is a live Request and the value is
            // non-empty.
            if(this.Request != null)
            if(!string.IsNullOrEmpty(this.Request.Query["q"].ToString())) filter += this.Request.Query["q"].ToString();

			// Only a null context is replaced here, with one that carries only the current
			// context. A context with a missing company or user is passed on as is.
			if(contextRequest == null)
			{
				contextRequest = new SOLLAVO.Core.My.ContextRequest();
				contextRequest.CurrentContext = SOLLAVO.Core.My.Context.CurrentContext;
			}
            // The paging, ordering, use mode and extra parameters are all handed to the business
            // layer unchanged.
            var data = SOLLAVO.Core.Security.BR.secChatGroupsBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest,extraParams);

            Models.secChatGroups.secChatGroupModel model = null;
            var models = new List<Models.secChatGroups.secChatGroupModel>();
			
            foreach(SOLLAVO.Core.Security.BusinessObjects.secChatGroup bo in data)
            {
                model = new Models.secChatGroups.secChatGroupModel();
                model.Bind(bo);

                models.Add(model);
            }

            // ByFilter mode makes GetContextModel show UpdatedDate, NumPersons and GuidChatGroup,
            // if they are in the property list.
            var uiModel = GetContextModel(SOLLAVO.Core.Api.UIModelContextTypes.ByFilter, null);
            uiModel.Items = models;
            
			Showing(ref uiModel);
			

            return uiModel;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<Models.secChatGroups.secChatGroupModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, SOLLAVO.Core.My.ContextRequest contextRequest,  params object[] extraParams)
        {

            // Runs the full pipeline, Showing included, and keeps only the model list, discarding
            // the UI metadata.
            var data = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest,   extraParams);

            return data.Items;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secChatGroups.secChatGroupModel GetByKey(string id, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {
            // Forwards with no includes.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected Models.secChatGroups.secChatGroupModel GetByKey(string id, string includes, bool dec)
        {
            // Forwards with no context, so the lookup below falls back to GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }


        /// <summary>
        /// Loads one record by key. With dec true the id must be a GUID string. Otherwise dashes
        /// become slashes and the result is decoded with GetPropertyKey before it is parsed as a
        /// GUID. Returns null when the business layer finds no record. Otherwise it returns a bound
        /// model with IsNew set to false.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
		protected Models.secChatGroups.secChatGroupModel GetByKey(string id, string includes, SOLLAVO.Core.My.ContextRequest contextRequest, bool dec)
        {

            Models.secChatGroups.secChatGroupModel model = null;

            Api.ControllerEventArgs<Models.secChatGroups.secChatGroupModel> customEventArgs = null;
            
            // The replaced form is used only on the branch where dec is false.
            var keyAux = id.Replace("-","/");

            bool cancel = false;
            Models.secChatGroups.secChatGroupModel item = null;

            if(customEventArgs != null)
            {
                cancel = customEventArgs.Cancel;
                item = customEventArgs.Item;
            }

            if(!cancel && item == null)
            {
                Guid guid = Guid.Empty;

                if(dec)
                {
                    // new Guid throws FormatException if id is not a valid GUID string.
                    guid = new Guid(id);
                }
                else
                {
                    guid = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(keyAux, null));
                }

                model = new Models.secChatGroups.secChatGroupModel();
                
                if(contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }				

                // The includes string is passed as is, so callers control which related data is
                // loaded with the record.
                var bo = SOLLAVO.Core.Security.BR.secChatGroupsBR.Instance.GetByKey(guid, 
                    GetUseMode(), contextRequest, includes);
                
                if(bo != null)
                    model.Bind(bo);
                else
                    return null;

            }
            else
                model = item;

            model.IsNew = false;
            return model;
        }


        /// <summary>
        /// Forwards with no decryption and no id.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override Api.Models.UIModel<Models.secChatGroups.secChatGroupModel> GetContextModel(Api.UIModelContextTypes formMode, Models.secChatGroups.secChatGroupModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Sets the entity's identity fields, gets the property definitions, defaults the sort to
        /// UpdatedDate descending, sets visibility for the form mode, and finally calls
        /// SetDefaultProperties. That call comes last, so it sees the visibility decided here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private Api.Models.UIModel<Models.secChatGroups.secChatGroupModel> GetContextModel(Api.UIModelContextTypes formMode, Models.secChatGroups.secChatGroupModel model, bool decript, Guid? id)
        {
            var uiModel = new Api.Models.UIModel<Models.secChatGroups.secChatGroupModel>(true, "secChatGroups");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
			uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secChatGroup";
            uiModel.ModuleKey  = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secChatGroup";
            uiModel.EntitySetName = "secChatGroups";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secChatGroups";
            uiModel.PropertyKeyName = "GuidChatGroup";
			// GetProperties is called without specific names, but if _properties was already built
			// by an earlier call on this instance, that cached list is used as it is.
			uiModel.Properties = GetProperties(uiModel, decript, id);


            #region Traducciones especiales

            #endregion

            
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = Api.UIModelSortDirection.DESC;

            #region Hides


            switch(formMode)
            {
                case Api.UIModelContextTypes.New:

                    // New: every property that is not a foreign key and not named "Id" is shown,
                    // the key included. Then every system property other than the key is hidden
                    // through SetHide, so CreatedDate and UpdatedDate end up hidden.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey ).ToList().ForEach(p => p.IsHidden = false);
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != Api.Models.SystemProperties.Key ).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                        
                    break;

                case Api.UIModelContextTypes.Edit:

                    // Edit: every property except the key, foreign keys and "Id" is shown, so the
                    // two system dates stay visible here. Foreign keys and the key keep whatever
                    // IsHidden they already had.
                    uiModel.Properties.Where(p => p.SystemProperty != Api.Models.SystemProperties.Key && !p.IsForeignKey && p.PropertyName != "Id" ).ToList().ForEach(p => p.IsHidden = false);

                    if(model != null)
                    {
                    }

                    break;

                case Api.UIModelContextTypes.Delete:

                    break;

                case Api.UIModelContextTypes.View:

                    break;

                case Api.UIModelContextTypes.ByFilter:
                    #region Search

                    // Each Find is null-checked because the cached list may hold only a subset of
                    // properties, and Find returns null for a name that is not in the list.
                    if(uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") !=  null)
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    if(uiModel.Properties.Find(p => p.PropertyName == "NumPersons") !=  null)
                        uiModel.Properties.Find(p => p.PropertyName == "NumPersons").IsHidden = false;
                    if(uiModel.Properties.Find(p => p.PropertyName == "GuidChatGroup") !=  null)
                        uiModel.Properties.Find(p => p.PropertyName == "GuidChatGroup").IsHidden = false;


                    #endregion
                    break;

                case Api.UIModelContextTypes.Import:
                    break;
            }

            // Runs after the mode switch, so the base defaults are applied to the final
            // visibility.
            base.SetDefaultProperties(uiModel);
            #endregion

            return uiModel;
        }
        #endregion
        #region Miembros

		private Api.ControllerEventArgs<Models.secChatGroups.secChatGroupModel> e = null;

		/// <summary>
		/// Per-instance cache of the definitions that GetProperties builds. It stays null until the
		/// first call.
		/// </summary>
		private List<Api.Models.PropertyDefinition> _properties = null;
        #endregion

    }
}
#pragma warning restore 1591
