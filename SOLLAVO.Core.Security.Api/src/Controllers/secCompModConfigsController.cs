using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core;
using System.Linq.Expressions;
using SOLLAVO.Core.Security.Api.Models.secCompModConfigs;

namespace SOLLAVO.Core.Security.Api.Controllers
{
//SEC-COMP API CONTROLLER INI
    
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    //SEC-COMP COMP-CONTROLLER-CODE INI
    public class secCompModConfigsController : ControllerBase<secCompModConfigModel>
//SEC-COMP COMP-CONTROLLER-CODE FIN
    {
        #region "EVENTS"

        //SEC-VEV EV01 INI
        
		#region Virtual Methods

        /// <summary>
        /// <para>This overridable method belongs to a BusinessRule.</para>
        /// <para>Raised when the system is searching for List in any context (Indexing and AutoCompleting). REST compliance required.</para>
        /// </summary>
        /// <param name="Object">The object that raises the event. Use this object for accessing Webuser session, authentication, Request, Identity, Use Mode, Entity Context, advanced filtering and business configuration settings.</param>
        /// <param name="e">Event parameters.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secCompModConfigModel>> e)
        {
        }

        /// <summary>
        /// <para>This overridable method belongs to a BusinessRule.</para>
        /// <para>Raised when Exports Actions been created. REST compliance required.</para>
        /// </summary>        
        /// <param name="Object">The object that raises the event. Use this object for accessing Webuser session, authentication, Request, Identity, Use Mode, Entity Context, advanced filtering and business configuration settings.</param>
        /// <param name="e">Event parameters.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secCompModConfigModel>> e)
        {
        }

        /// <summary>
        /// <para>This overridable method belongs to a BusinessRule.</para>
        /// <para>Raised when overriting export to pdf/xlsx/csv. REST compliance required.</para>
        /// </summary>   
        /// <param name="Object">The object that raises the event. Use this object for accessing Webuser session, authentication, Request, Identity, Use Mode, Entity Context, advanced filtering and business configuration settings.</param>
        /// <param name="e">Event parameters.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secCompModConfigModel>> e)
        {
        }

        /// <summary>
        /// <para>This overridable method belongs to a BusinessRule.</para>
        /// <para>Raised when any data is about to be  displayed on the screen  (Only ItemShowing click event Index  if allowSelection > 0). REST compliance required.</para>      
        /// </summary>    
        /// <param name="Object">The object that raises the event. Use this object for accessing Webuser session, authentication, Request, Identity, Use Mode, Entity Context, advanced filtering and business configuration settings.</param>
        /// <param name="e">Event parameters.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secCompModConfigModel>> e)
        {
        }

        /// <summary>
        /// <para>This overridable method belongs to a BusinessRule.</para>
        /// <para>Raised when any the UISettings about to be processed. REST compliance required.</para>      
        /// </summary>    
        /// <param name="Object">The object that raises the event. Use this object for accessing Webuser session, authentication, Request, Identity, Use Mode, Entity Context, advanced filtering and business configuration settings.</param>
        /// <param name="e">Event parameters.</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secCompModConfigModel>> e)
        {
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Returns the base authorization result unchanged, adding no rule of its own.
            return e.ValidResult; // asi funciona por defecto
        }

		#endregion

        //SEC-VEV EV01 FIN
        #endregion
        #region "API METHODS / GENERATED CODE - REST COMPLIANCE" 
		        // Base code

        /// <summary>
        /// Create a new item and return its Key
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secCompModConfigModel> data, ContextRequest contextRequest)
        {                        
               var newEntity = secCompModConfigsBR.Instance.Create(data.Item.GetBusinessObject (),contextRequest );
                        
                        
                  // With no ReturnType the item is still created, but only the status is returned
                  // and no model is built.
                  if (data.ReturnType != null)
                    {
                        secCompModConfigModel newModel = new secCompModConfigModel(newEntity);
                        // "key" returns only the new Id; any other non-null value returns the full
                        // model.
                        if (data.ReturnType == "key")
                            return ResolveApiResponse("success", null, null, newModel.Id);
                        else
                            return ResolveApiResponse("success", null, null, newModel);
                    }
                    return ResolveApiResponse("success", null, null, null);
        }


        /// <summary>
        /// Create many items
        /// </summary>   
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secCompModConfigModel> data, ContextRequest contextRequest)
        {
                          // Every item is converted first and passed to CreateBulk in a single
                          // call; a null Items list throws before anything is stored.
                          List<secCompModConfig> dataObjects = new List<secCompModConfig>();
                          foreach (secCompModConfigModel item in data.Items)
                          {
                               dataObjects.Add(item.GetBusinessObject());
                          }            
                secCompModConfigsBR.Instance.CreateBulk(dataObjects,contextRequest );
                 return ResolveApiResponse("success", null, null, null);
        }
    
     

        /// <summary>
        /// Get many items in JSON format
        /// </summary>
        /// <param name="filter"> ?field=value1&&field2=value2 </param>
        /// <param name="pageSize">Number of records to show</param>
        /// <param name="page">Page number, to be combined with PageSize</param>
        /// <param name="orderBy">One or more properties to order by </param>
        /// <param name="orderDir">Sort direction</param>
        /// <param name="contextRequest">Contains other parameters to be applied to the query</param>
        /// <returns>JSON</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
                    return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Get many items in JSON format
        /// </summary>
        /// <param name="filter"> ?field=value1&&field2=value2 </param>
        /// <param name="pageSize">Number of records to show</param>
        /// <param name="page">Page number, to be combined with PageSize</param>
        /// <param name="orderBy">One or more properties to order by </param>
        /// <param name="orderDir">Sort direction</param>
        /// <param name="contextRequest">Contains other parameters to be applied to the query</param>
        /// <returns>JSON</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[]extraParams) 
        {

            // A request missing its company or user is replaced whole by the current request
            // context, so any paging or query options it carried are dropped too.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null)
            {
                contextRequest = GetContextRequest();
            }

            // Non-REST callers get exceptions thrown back to them; only REST callers get them
            // folded into an error JSON body.
            if (!IsRESTRequest)
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);


            // On failure REST callers still get a JSON object whose Result is "error", carrying
            // only the exception message.
            try { return GetByJsonBase(filter, pageSize, page, orderBy, orderDir,contextRequest, extraParams); }
            catch (Exception ex) { return Json(new { Result = "error", Error = "exception", errorDescription = ex.Message }); }
        }

        /// <summary>
        /// Gets the count for the entity.
        /// </summary>
        /// <param name="filter"> ?field=value1&&field2=value2 </param>
        /// <param name="contextRequest"></param>
        /// <returns>Content(count.ToString())</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
                int count = secCompModConfigsBR.Instance.GetCount(filter, contextRequest);
                return ResolveApiResponse("success", null, null, count);
        }

        /// <summary>
        /// Get one item in JSON format using Key
        /// </summary>
        /// <param name="id"></param>
        /// <param name="contextRequest"></param>
        /// <returns>JSON</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
                var model = GetByKey(id, contextRequest, true);
                return ResolveApiResponse("success", null, null, model);
        }
     

              /// <summary>
        /// REST API Method
        /// Delete generated overload to follow REST standards
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secCompModConfigModel>  models, ContextRequest contextRequest)
        {
                        // All models are converted before the try block, so a conversion failure
                        // is not caught by the error handling below.
                        List<secCompModConfig> dataObjects = new List<secCompModConfig>();
            foreach (secCompModConfigModel model in models) 
            {
                dataObjects.Add(model.GetBusinessObject());
            }
            

            try
            {

             
                secCompModConfigsBR.Instance.Delete(dataObjects,contextRequest);
                // operation is a success not returning anything return empty HTTP 200 (ok)
                if(IsRESTRequest) return ResolveApiResponse(ActionCompleted, null, null, null);
                return Content("ok");
            }
            catch (Exception ex) 
            {
                if(IsRESTRequest) return ResolveApiResponse(ActionCompletedWithErrors, ActionErrorException, ex.Message, null);
                return Json(ex.Message); 
            }
        }

        /// <summary>
        /// REST API Method
        /// Update generated overload to follow REST standards
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secCompModConfigModel>  models, ContextRequest contextRequest)
        {

                        // Conversion happens outside the try block, so a failure here propagates
                        // instead of being returned as an error response.
                        List<secCompModConfig> dataObjects = new List<secCompModConfig>();
            foreach (secCompModConfigModel model in models) 
            {
                dataObjects.Add(model.GetBusinessObject());
            }
            
            try
            {

                // When the request names specific properties, only those are written through
                // UpdateAgile; otherwise each object is saved whole with Update.
                if (contextRequest.CustomQuery.SpecificProperties.Count >0)  
                {
                    // Objects are saved one by one, so a failure partway leaves the earlier ones
                    // already updated while the caller receives an error.
                    foreach (secCompModConfig dataObject in dataObjects)  
                        secCompModConfigsBR.Instance.UpdateAgile(dataObject ,contextRequest );                                        
                }    
                else 
                {
                    foreach (secCompModConfig dataObject in dataObjects) 
                        secCompModConfigsBR.Instance.Update(dataObject,contextRequest);
                }
                if (IsRESTRequest) return ResolveApiResponse(ActionCompleted, null, null, null);
                return Content("ok");

            }
            catch (Exception ex) 
            { 
                if(IsRESTRequest) return ResolveApiResponse(ActionCompletedWithErrors, ActionErrorException, ex.Message, null);
                return Json(ex.Message);
            }
        }

        #endregion

        private void Validations(secCompModConfigModel model)
		{
		}


        // PRE-VEV EV01 INI - ADD LAST ONE WITHOUT COMMA
        // POST-VEV EV01 FIN

        #region "SPECIAL ACTIONS"
        // PRE-AFT AF02 INI
        // POST-AFT AF02 FIN

        // POST-SEC SEC03 FIN
        #endregion
        #region "SECURITY"
        // PRE-SEC SEC04 INI
        // POST-SEC SEC04 FIN
        #endregion

        #region "GENERIC "
 
        #endregion

        #region "SEARCHING"

        // PRE-FIEL FIEL01 INI

        // POST-FIEL FIEL01 FIN

        #endregion

        #region "CRUD"

        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object  context)
        {
            // Returns its argument unchanged.
            return context;
        }

        // PRE-CRUD CRUD02 INI
        // POST-CRUD CRUD02 FIN

        #endregion

        #region "OVERRIDE COMP-CONTROLLER"
        // PRE-COMROVR COMROVR01 INI
        // POST-COMROVR COMROVR01 FIN
        #endregion

        #region "OVERLOADS"
        // PRE-OVER OVER01 INI
        
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secCompModConfigModel> GetAll()
        {
            // The empty filter returns every record, ordered by ValueString descending, with no
            // paging.
            var data = secCompModConfigsBR.Instance.GetBy("",new ContextRequest() {  CustomQuery = new CustomQuery() { OrderBy="ValueString", SortDirection = SOLLAVO.Core.Data.SortDirection.Descending } } );
            
            List<secCompModConfigModel> models = new List<secCompModConfigModel>();
            secCompModConfigModel model = null;
            foreach (secCompModConfig dataObject in data)
            {
                model = new secCompModConfigModel();
                model.Bind(dataObject);
                models.Add(model);
            }
            return models;
        }

		#endregion
        // POST-OVER OVER01 FIN

        // WEBAPI GENERATED CODE -------- INI

        #region "PROPERTIES"

        private List<PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel,  params string[] specificProperties)
		{
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
			bool allProperties = true;
            if (specificProperties != null && specificProperties.Length > 0) 
				 allProperties = false;

            List<CustomProperty> customProperties = new List<CustomProperty>();
            // The property list is built once per controller instance and cached in _properties,
            // so the specificProperties, uiModel, decripted and id of the first call decide what
            // every later call returns, even when those later calls ask for a different set.
            if (_properties == null)
            {
				List<PropertyDefinition> tempProperties = new List<PropertyDefinition>();
				
				// The route or query "id" is reduced to a plain key here, but the resulting value
				// is not read again below; changing this branch does not alter the property
				// definitions produced.
				string routeDataGuidCompModConfig = GetRouteDataOrQueryParam("id"); // Used for update, not used for create modes
                if (routeDataGuidCompModConfig != null)
                {
                    // Encrypted ids arrive with "/" written as "-" so they can travel in a URL;
                    // the dashes are turned back before the key is extracted.
                    if (!decripted)
                        routeDataGuidCompModConfig = Utils.GetPropertyKey(routeDataGuidCompModConfig.Replace("-", "/"), "GuidCompModConfig");
                    else
                    {
                        if (id.HasValue) routeDataGuidCompModConfig = id.Value.ToString();
                    }
                }				

				bool show = true;
				bool isMarkedForNav = false;
					
				// Set for filter and partial-update contexts, but not read again in the code
				// below.
				if (uiModel.ContextType == UIModelContextTypes.FilterCopy || uiModel.ContextType == UIModelContextTypes.Filter || uiModel.ContextType == UIModelContextTypes.UpdatePartial)
					isMarkedForNav = true;
               
				show = allProperties  ;
                    if (show || specificProperties != null && specificProperties.Contains("GuidCompModConfig")) 
                    {
						customProperties = new List<CustomProperty>();
                                                         
                        
                        // The primary key stays hidden and required; Filter and ShowList contexts
                        // unhide it later in GetContextModel.
                        tempProperties.Add(new  PropertyDefinition() { Order = 100, CustomProperties = customProperties ,PropertyName="GuidCompModConfig",  MaxLength=0, IsRequired=true, IsHidden=true, SystemProperty=SystemProperties.Key , IsDefaultProperty= false, SortBy="GuidCompModConfig", TypeName="Guid", IsNavigationProperty=false, IsNavigationPropertyMany=false, PathName="SOLLAVOCoreSecurity/" }); 
                    }

                show = allProperties  ;
                    if (show || specificProperties != null && specificProperties.Contains("GuidCompanyModule")) 
                    {
						customProperties = new List<CustomProperty>();
                                                         
                        
                        tempProperties.Add(new  PropertyDefinition() { Order = 101, IsForeignKey=true, CustomProperties = customProperties ,PropertyName="GuidCompanyModule",  MaxLength=0, Nullable=true  , IsDefaultProperty= false, SortBy="GuidCompanyModule", TypeName="Guid", IsNavigationProperty=false, IsNavigationPropertyMany=false, PathName="SOLLAVOCoreSecurity/" }); 
                    }

                show = allProperties  ;
                    if (show || specificProperties != null && specificProperties.Contains("GuidReusable_CompModConfig")) 
                    {
						customProperties = new List<CustomProperty>();
                                                         
                        
                        tempProperties.Add(new  PropertyDefinition() { Order = 102, IsForeignKey=true, CustomProperties = customProperties ,PropertyName="GuidReusable_CompModConfig",  MaxLength=0, Nullable=true  , IsDefaultProperty= false, SortBy="GuidReusable_CompModConfig", TypeName="Guid", IsNavigationProperty=false, IsNavigationPropertyMany=false, PathName="SOLLAVOCoreSecurity/" }); 
                    }

                show = allProperties  ;
                    if (show || specificProperties != null && specificProperties.Contains("ValueString")) 
                    {
						customProperties = new List<CustomProperty>();
                                                         
                        
                        // ValueString is the only default property and is capped at 255
                        // characters.
                        tempProperties.Add(new  PropertyDefinition() { Order = 103, CustomProperties = customProperties ,PropertyName="ValueString",  MaxLength=255, Nullable=true  ,   IsDefaultProperty= true, SortBy="ValueString", TypeName="String", IsNavigationProperty=false, IsNavigationPropertyMany=false, PathName="SOLLAVOCoreSecurity/" }); 
                    }

                show = allProperties  ;
                    if (show || specificProperties != null && specificProperties.Contains("ValueTime")) 
                    {
						customProperties = new List<CustomProperty>();
                                                         
                        
                        // ValueTime is described as up to 8 bytes of binary rather than as a time
                        // type.
                        tempProperties.Add(new  PropertyDefinition() { Order = 104, CustomProperties = customProperties ,PropertyName="ValueTime",  MaxLength=8, Nullable=true  , IsDefaultProperty= false, SortBy="ValueTime", TypeName="Binary", IsNavigationProperty=false, IsNavigationPropertyMany=false, PathName="SOLLAVOCoreSecurity/" }); 
                    }

                show = allProperties  ;
                    if (show || specificProperties != null && specificProperties.Contains("ValueInt")) 
                    {
						customProperties = new List<CustomProperty>();
                                                         
                        
                        tempProperties.Add(new  PropertyDefinition() { Order = 105, CustomProperties = customProperties ,PropertyName="ValueInt",  MaxLength=0, Nullable=true  , IsDefaultProperty= false, SortBy="ValueInt", TypeName="Int32", IsNavigationProperty=false, IsNavigationPropertyMany=false, PathName="SOLLAVOCoreSecurity/" }); 
                    }

                show = allProperties  ;
                    if (show || specificProperties != null && specificProperties.Contains("Bytes")) 
                    {
						customProperties = new List<CustomProperty>();
                                                         
                        
                        // Bytes is tagged as the row-version property, so the base code treats it
                        // as a concurrency token, not as user data.
                        tempProperties.Add(new  PropertyDefinition() { Order = 106, CustomProperties = customProperties ,PropertyName="Bytes",  MaxLength=0, Nullable=true  , IsDefaultProperty= false, SortBy="Bytes", SystemProperty=SystemProperties.RowVersion , TypeName="Int32", IsNavigationProperty=false, IsNavigationPropertyMany=false, PathName="SOLLAVOCoreSecurity/" }); 
                    }

                show = allProperties  ;
                    if (show || specificProperties != null && specificProperties.Contains("CreatedDate")) 
                    {
						customProperties = new List<CustomProperty>();
                                                         
                        
                        tempProperties.Add(new  PropertyDefinition() { Order = 107, CustomProperties = customProperties ,PropertyName="CreatedDate",  MaxLength=0, Nullable=true  , IsDefaultProperty= false, SortBy="CreatedDate", SystemProperty=SystemProperties.CreatedDate , TypeName="DateTime", IsNavigationProperty=false, IsNavigationPropertyMany=false, PathName="SOLLAVOCoreSecurity/" }); 
                    }

                show = allProperties  ;
                    if (show || specificProperties != null && specificProperties.Contains("UpdatedDate")) 
                    {
						customProperties = new List<CustomProperty>();
                                                         
                        
                        // The Order of 119 breaks the 100-110 run, so UpdatedDate sorts after both
                        // navigation properties.
                        tempProperties.Add(new  PropertyDefinition() { Order = 119, CustomProperties = customProperties ,PropertyName="UpdatedDate",  MaxLength=0, Nullable=true  , IsDefaultProperty= false, SortBy="UpdatedDate", IsUpdatedDate=true, SystemProperty=SystemProperties.UpdatedDate , TypeName="DateTime", IsNavigationProperty=false, IsNavigationPropertyMany=false, PathName="SOLLAVOCoreSecurity/" }); 
                    }

                show = allProperties  ;
                    if (show || specificProperties != null && specificProperties.Contains("secReusableCompModConfig")) 
                    {
						customProperties = new List<CustomProperty>();
                                
                        customProperties.Add(new CustomProperty() { Name = "ReusableCatalogKey", Value = "CompanyModuleConfig" });
                        customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompModConfigs" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secReusableCompModConfig.GuidReusableCatalogValue" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secReusableCatalogValues" });
                        // The lookup filter compares NameKey against an empty string as written;
                        // ReusableCatalogKey and UseMode name the catalog separately.
                        tempProperties.Add(new  PropertyDefinition() { Order = 109, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secReusableCatalogValue", BusinessObjectSet="secReusableCatalogValues", PropertyNavigationKey="GuidReusableCatalogValue", PropertyNavigationText="Title" , NavigationPropertyType= NavigationPropertyTypes.NavigationFilteringListAtFilter , GetMethodName="GetBy", GetMethodParameters="p => p.secReusableCatalog.NameKey == \"\"", GetMethodDisplayText="Title", GetMethodDisplayValue="GuidReusableCatalogValue", CustomProperties = customProperties ,PropertyName="secReusableCompModConfig",  MaxLength=0, Nullable=true , UseMode = "CompanyModuleConfig" ,  IsDefaultProperty= false, SortBy="secReusableCompModConfig.Title", TypeName="SOLLAVOCoreSecurityModel.secReusableCatalogValue", IsNavigationProperty=true, IsNavigationPropertyMany=false, PathName="SOLLAVOCoreSecurity/secReusableCatalogValues" }); 
                    }

                show = allProperties  ;
                    if (show || specificProperties != null && specificProperties.Contains("secCompanyModule")) 
                    {
						customProperties = new List<CustomProperty>();
                                
                        customProperties.Add(new CustomProperty() { Name = "Fk", Value = "secCompModConfigs" });
                        customProperties.Add(new CustomProperty() { Name = "FiltrablePropertyPathName", Value = "secCompanyModule.GuidCompanyModule" });
                        customProperties.Add(new CustomProperty() { Name = "BusinessObjectSetName", Value = "secCompanyModules" });
                        // Company modules are listed through GetAll with no parameters and shown
                        // by CustomDomain.
                        tempProperties.Add(new  PropertyDefinition() { Order = 110, ModuleKey="SOLLAVOCoreSecurity", BusinessObjectKey="secCompanyModule", BusinessObjectSet="secCompanyModules", PropertyNavigationKey="GuidCompanyModule", PropertyNavigationText="CustomDomain" , NavigationPropertyType= NavigationPropertyTypes.NavigationFilteringListAtFilter , GetMethodName="GetAll", GetMethodParameters="", GetMethodDisplayText="CustomDomain", GetMethodDisplayValue="GuidCompanyModule", CustomProperties = customProperties ,PropertyName="secCompanyModule",  MaxLength=0, Nullable=true    ,   IsDefaultProperty= false, SortBy="secCompanyModule.CustomDomain", TypeName="SOLLAVOCoreSecurityModel.secCompanyModule", IsNavigationProperty=true, IsNavigationPropertyMany=false, PathName="SOLLAVOCoreSecurity/secCompanyModules" }); 
                    }
                            // Caching here means a first call that asked for only some properties
                            // leaves later full requests with that reduced list.
                            _properties = tempProperties;
				return _properties;
            }
            else
                return _properties;		
        }
        
        #endregion
        #region "EVENT DISPATCHER"

        /// <summary>
        /// This field is never assigned; GetByKey declares its own local e.
        /// </summary>
        private ControllerEventArgs<secCompModConfigModel> e = null;

        [ApiExplorerSettings(IgnoreApi = true)]        
        private void Showing(ref UIModel<secCompModConfigModel> uiModel)
        {
            MyEventArgs<UIModel<secCompModConfigModel>> myEventArgs = new MyEventArgs<UIModel<secCompModConfigModel>>();
            myEventArgs.UIModel = uiModel;

            // Layout overrides run before the AllFields check, so AllFields can still reveal
            // properties an override hid.
            OnVirtualLayoutSettings(this, myEventArgs);
            //VIRTUAL - GENERATED BY WEBGEN
            {                                
                //HACK S - To get DEV-253 Help cards
                if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
                    myEventArgs.UIModel.Properties.ForEach(p => p.IsHidden = false);                
                //HACK E - To get DEV-253 Help cards
            }

            // myEventArgs is never null here, so the handler's UIModel always replaces the
            // caller's reference.
            if (myEventArgs != null) uiModel = myEventArgs.UIModel;
        }
        #endregion
        // OVERRIDES WebAPiControllerBase BaseControllerMethods
        #region "GETBY METHODS - OVERRIDE"

        /// <summary>
        /// Generic GetBy method that takes filter and extra context Request parameters like PageSize, Page, OrderBy, OrderDir. 
        /// You can use it also for passing extraParams in your custom business logic
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="contextRequest"></param>
        /// <param name="extraParams"></param>
        /// <returns>List<secCompModConfigModel></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secCompModConfigModel> GetByForShow(string filter, int? pageSize, int? page
                        , string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {          
			
			        {
						// The caller's filter is URL-decoded, then the "q" query value is appended directly
						// to it with no separator.
						filter = System.Web.HttpUtility.UrlDecode(filter);
						if (Request != null)
							if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
					}
			// Without a request context, a fresh one bound to the current context is used,
			// carrying no paging or query options of its own.
			if (contextRequest == null)                
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            // The combined filter goes to the business layer.
            var secCompModConfigs = SOLLAVO.Core.Security.BR.secCompModConfigsBR.Instance.GetBy(filter: filter,pageSize: pageSize, page: page, orderBy: orderBy, orderDir: orderDir, useMode: GetUseMode(), contextRequest: contextRequest, extraParams: extraParams);
            secCompModConfigModel model = null;
            List<secCompModConfigModel> models = new List<secCompModConfigModel>();
            UIModel<secCompModConfigModel> uiModel;

                foreach (secCompModConfig secCompModConfigItem in secCompModConfigs)
                {
                    model = new secCompModConfigModel();
                    model.Bind(secCompModConfigItem);
                    models.Add(model);
                }
            // The list is wrapped in a ShowList context model so the same visibility rules as the
            // UI apply before Showing runs.
            uiModel = GetContextModel(UIModelContextTypes.ShowList, null );
            uiModel.Items = models;
            Showing (ref uiModel);
            return uiModel;       
        }

        /// <summary>
        /// Generic GetBy method that takes filter and extra context Request parameters like PageSize, Page, OrderBy, OrderDir. 
        /// You can use it also for passing extraParams in your custom business logic
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="contextRequest"></param>
        /// <param name="extraParams"></param>
        /// <returns>List<secCompModConfigModel></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secCompModConfigModel> GetBy(string filter, int? pageSize, int? page
                        , string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The list comes from GetByForShow, so the same filtering, "q" handling and Showing
            // pass apply here too.
            return GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams).Items;                                    
        }
        #endregion

        #region "GET BY KEY METHODS - OVERRIDE"

        /// <summary>
        /// Gets an instance of "secCompModConfigModel" entity class by its unique identifier:
        /// </summary>
        /// <param name="id">Primary Key, Encripted</param>
        /// <param name="contextRequest">ContextRequest</param>
        /// <param name="dec">Use Encripted Guids</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secCompModConfigModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest,  dec);
        }

        /// <summary>
        /// Gets an instance of "secCompModConfigModel" entity class by its unique identifier:
        /// </summary>
        /// <param name="id">Primary Key, Encripted</param>
        /// <param name="includes">NavigationProperty included</param>
        /// <param name="dec">Use Encripted Guids</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secCompModConfigModel GetByKey(string id, string includes, bool dec )
        {
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Gets an instance of "secCompModConfigModel" entity class by its unique identifier:
        /// </summary>
        /// <param name="id">Primary Key, Encripted</param>
        /// <param name="includes">NavigationProperty included</param>
        /// <param name="contextRequest">ContextRequest</param>
        /// <param name="dec">Use Encripted Guids</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secCompModConfigModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secCompModConfigModel model = null;
            ControllerEventArgs<secCompModConfigModel> e = null;

            // Encrypted keys carry "-" in place of "/" so they fit in a URL; this restores them
            // for the non-decrypted path. A null id throws here before any lookup.
            string semiParsedGuidCompModConfig = id.Replace("-", "/");

            bool cancel = false;
            secCompModConfigModel item = null;
            // The local e is always null at this point, so cancel stays false and item stays null,
            // and the lookup branch below is the one that always runs.
            if (e != null) { cancel = e.Cancel; item = e.Item; }
            if (!cancel && item == null)
            {
                Guid auxGuid = Guid.Empty;
                if (dec)
                {
                    // With dec set, id must already be a plain Guid string; anything else makes
                    // the Guid constructor throw a FormatException, which reaches the caller
                    // unhandled.
                    auxGuid = new Guid(id);
                }
                else
                {
                    // Without dec, the unescaped id is turned back into a Guid string; if the
                    // result is not a valid Guid the constructor throws.
                    auxGuid = new Guid(Utils.GetPropertyKey(semiParsedGuidCompModConfig, null));
                }                
                
                model = new secCompModConfigModel();
                if (contextRequest == null) // PROD-3869 
                {
                    contextRequest = GetContextRequest();
                }
                var secCompModConfig = secCompModConfigsBR.Instance.GetByKey(auxGuid, GetUseMode(), contextRequest, includes );
                // A missing record yields null rather than an empty model, so callers such as
                // ApiGetByKeyJson pass null through as the response payload.
                if (secCompModConfig != null) model.Bind(secCompModConfig);
                else return null;
            }
            else
            {
                model = item;
            }
            
            // Anything loaded by key is marked as existing, so later saves treat it as an update
            // rather than an insert.
            model.IsNew = false;
            return model;
        }
        #endregion

        #region "FORM CONTEXT MODELS"
        #region "GetContextModel"

        /// <summary>
        /// Gets the Context Model (UIModel) for an ShowList, ShowSingle, FilterRelatedRecords

        /// </summary>
        /// <param name="formMode">The UI Context Type</param>
        /// <returns>Context UIModel</returns>                        
        /// <param name="model">Form model</param>   
        /// <seealso cref="UIModel"/>T
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secCompModConfigModel> GetContextModel(UIModelContextTypes formMode, secCompModConfigModel model)
        {            
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Gets the Context Model (UIModel) for an ShowList, ShowSingle, FilterRelatedRecords

        /// </summary>
        /// <param name="formMode">The UI Context Type</param>
        /// <returns>Context UIModel</returns>                        
        /// <param name="model">Form model</param>     
        /// <param name="decript">if decript is required</param>          
        /// <param name="id">string of the Id</param>  
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secCompModConfigModel>  GetContextModel(UIModelContextTypes formMode, secCompModConfigModel model, bool decript, Guid? id)
        {         
            // Settings are applied in order: identity fields, then Properties, then the default
            // sort, then the mode-specific visibility, then base defaults last so they may adjust
            // the result.
            UIModel<secCompModConfigModel> uiModel = new UIModel<secCompModConfigModel>(true, "secCompModConfigs");
            uiModel.UseMode = GetUseMode(); // For your overriding buiness logic
            uiModel.Controller  = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            //GUI SETTINGS INI
            uiModel.Id = "secCompModConfig"; 
            uiModel.ModuleKey = "SOLLAVOCoreSecurity"; 
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security"; 
            uiModel.EntityKey = "secCompModConfig"; 
            uiModel.EntitySetName = "secCompModConfigs"; 
            uiModel.AreaAction = "SOLLAVOCoreSecurity"; 
            uiModel.ControllerAction = "secCompModConfigs"; 
            uiModel.PropertyKeyName = "GuidCompModConfig";

			// Properties come from the per-instance cache, so the IsHidden changes below persist
			// on those shared objects for later models from this controller.
			uiModel.Properties = GetProperties(uiModel, decript, id);
            // Lists default to newest changes first.
            uiModel.SortBy = "UpdatedDate"; uiModel.SortDirection=UIModelSortDirection.Desc;
            //GUI SETTINGS FIN
            switch (formMode)
            {
                case UIModelContextTypes.Filter:
                    // Filter mode shows every non-foreign-key field, then hides system fields
                    // other than the key, such as row version and dates.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);                    
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));                    
                    break;

                case UIModelContextTypes.FilterCopy:
                    // FilterCopy shows everything except the key and foreign keys; system fields
                    // like dates stay visible, unlike Filter mode.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Key && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    break;

                case UIModelContextTypes.UpdateByRelationship:
                                        break;

                case UIModelContextTypes.UpdatePartial:
                    break;

                case UIModelContextTypes.ShowList:
                    // Only these three columns are unhidden for lists; a name missing from
                    // Properties is skipped rather than throwing.
                    foreach (string listedPropertyName in new string[] { "ValueString", "UpdatedDate", "GuidCompModConfig" })
                    {
                        PropertyDefinition listedProperty = uiModel.Properties.Find(p => p.PropertyName == listedPropertyName);
                        if (listedProperty != null) listedProperty.IsHidden = false;
                    }
                    break;

                default:
                    break;
            }
           
            base.SetDefaultProperties(uiModel);
            return  uiModel;
        }
        
        #endregion     
        #endregion
}
}
