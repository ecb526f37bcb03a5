/*
 * Exposes create, read, count, update and delete operations for secContentMenu records over HTTP,
 * passing each request to secContentMenusBR.Instance and converting between secContentMenuModel
 * and the secContentMenu business object. Writes turn incoming models into business objects with
 * GetBusinessObject, and reads bind returned business objects into fresh models. List reads go
 * through GetByForShow, which wraps the models in a UIModel built by GetContextModel.
 * GetContextModel takes its property definitions from GetProperties, which caches its first result
 * in the _properties field, and then shows or hides properties by form mode. Errors come back in
 * two shapes: the ResolveApiResponse wrapper for REST requests, and plain JSON or text for other
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using SOLLAVO.Core.Security.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secContentMenus;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Entities;
using System.Web;

namespace SOLLAVO.Core.Security.Api.Controllers
{
    // With token replacement, the route template resolves to SOLLAVOCoreSecurity/secContentMenus,
    // the area name followed by the controller name without its Controller suffix.
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    #region secContentMenusController
    public class secContentMenusController : ControllerBase<secContentMenuModel>
    {
        #region OnVirtualFilterShowing

        /// <summary>
        /// Each UI hook override in this group has an empty body, so it adds nothing for this
        /// entity. IgnoreApi keeps these members out of the API descriptions that ApiExplorer
        /// generates.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secContentMenuModel>> e)
        {
        }

        #endregion

        #region OnVirtualExportActionsCreated

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secContentMenuModel>> e)
        {
        }

        #endregion

        #region OnVirtualDownloading

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secContentMenuModel>> e)
        {
        }

        #endregion

        #region OnVirtualShowing

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secContentMenuModel>> e)
        {
        }

        #endregion

		#region OnVirtualUISettings

		[ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secContentMenuModel>> e)
        {
        }

        #endregion

        #region OnAuthorization

        /// <summary>
        /// Adds no rule of its own: whatever result the caller already placed in ValidResult,
        /// including null, is returned unchanged.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {

            return e.ValidResult;

        }

        #endregion
        
        #region ApiCreateGen
        
        /// <summary>
        /// Creates one record and shapes the reply from ReturnType. Null returns success with no
        /// data. "key" returns only the Id of a model built from the business object that Create
        /// returns. Any other non-null string, for example "full", returns that whole model.
        /// Exceptions from Create are not caught here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secContentMenuModel> data, ContextRequest contextRequest)
        {
            
            var businessObject = secContentMenusBR.Instance.Create(
				 data.Item.GetBusinessObject()
                 ,contextRequest);

            // The model is only built when the caller asked for data back, so a null ReturnType
            // skips the conversion.
            if (data.ReturnType != null){
                var model = new secContentMenuModel(businessObject);
                
                if (data.ReturnType == "key"){
                    return ResolveApiResponse("success", null, null, model.Id);
                }
                else{
                    return ResolveApiResponse("success", null, null, model);
                }
            }
            else{
                return ResolveApiResponse("success", null, null, null);
            }
        }
        
        #endregion
        
        #region ApiCreateBulkGen
        
        /// <summary>
        /// Every item is converted before the business layer is called, and all of them go to one
        /// CreateBulk call. An empty Items list is passed on as an empty list. The reply never
        /// carries data, and exceptions are not caught here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secContentMenuModel> data, ContextRequest contextRequest)
        {
            var businessObjects = new List<secContentMenu>();
            foreach (var model in data.Items)
            {
                businessObjects.Add(model.GetBusinessObject());
            }
            
            secContentMenusBR.Instance.CreateBulk(
				 businessObjects
				,contextRequest);

            return ResolveApiResponse("success", null, null, null);
        }
        
        #endregion
        
        #region ApiGetByJson
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {

            // Delegates to GetByJson, which holds the context and error handling.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            
            // The context is rebuilt when any one of the three parts is missing. A request that
            // has a Company but no User therefore loses its own CustomQuery and other settings,
            // because it is replaced with whatever GetContextRequest returns.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null){
                contextRequest = GetContextRequest();
            }
            // Non-REST callers get exceptions thrown straight through. REST callers get a JSON
            // error object that contains a generic error message.
            if (!IsRESTRequest){
               return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            else{
               try{
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception){
                    // The exception is discarded. The reply is an anonymous object with result,
                    // errorType and errorMessage fields, not the ResolveApiResponse wrapper used
                    // elsewhere in this controller.
                    return Json(new {result = "error", errorType = "exception", errorMessage = "An error occurred while processing the request."});
                }                
            }     
        }
        
        #endregion
        
        #region ApiGetByCount
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
               // The filter string goes to the business layer as received, with no URL decoding
               // and no appended "q" value. GetByForShow, by contrast, applies both.
               var count = secContentMenusBR.Instance.GetCount(filter, contextRequest);
               return ResolveApiResponse("success", null, null, count);
        }
        
        #endregion
        
        #region ApiGetByKeyJson
        
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
               // Passing true for dec makes GetByKey parse id directly as a Guid, so a string that
               // is not a Guid throws a FormatException. When no record matches, the null model is
               // sent as the success payload rather than as an error.
               var model = GetByKey(id, contextRequest, true);
               return ResolveApiResponse("success", null, null, model);
        }
        
        #endregion
        
        #region ApiDeleteGen
        
        /// <summary>
        /// All models are converted first and then deleted in a single Delete call, so a failure is
        /// reported once for the whole list.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secContentMenuModel> models, ContextRequest contextRequest)
        {
            var businessObjects = new List<secContentMenu>();
            foreach (var model in models)
            {
                businessObjects.Add(model.GetBusinessObject());
            }

            try{
                    // Any exception thrown by Delete is turned into a generic message, so the
                    // specific cause does not reach the caller.
                    secContentMenusBR.Instance.Delete(businessObjects, contextRequest);
            }
            catch (Exception){
                if (IsRESTRequest){
                    // REST callers get the error through the standard response wrapper. Other
                    // callers get a generic error message serialized as JSON.
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else{
                    return Json("An error occurred while processing the request.");
                }
            }

            if (IsRESTRequest){
                return ResolveApiResponse("success", null, null, null);
            }
            else{
                // Non-REST callers get the plain text "ok" on success, while REST callers get the
                // standard success wrapper with no data.
                return Content("ok");
            }
        }
        
        #endregion
        
        #region ApiUpdateGen

        /// <summary>
        /// Updates each model separately. Because the loop makes one business call per item, an
        /// exception part way through stops the rest, and this code does not roll back the items
        /// already sent. The reply shapes match ApiDeleteGen.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secContentMenuModel> models, ContextRequest contextRequest)
        {
            var businessObjects = new List<secContentMenu>();
            foreach (var model in models)
            {
                businessObjects.Add(model.GetBusinessObject());
            }

            try{
                
                // contextRequest and its CustomQuery must be non-null here. If either is null, the
                // NullReferenceException is thrown inside the try and comes back as the generic
                // error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0) {
                        foreach(secContentMenu item in businessObjects)
                        {
                            // A non-empty SpecificProperties list sends every item through
                            // UpdateAgile. An empty list sends every item through Update. One list
                            // therefore never mixes the two calls.
                            secContentMenusBR.Instance.UpdateAgile(item, contextRequest);
                        }
                }
                else {
                        foreach(secContentMenu item in businessObjects)
                        {
                            secContentMenusBR.Instance.Update(item, contextRequest);
                        }
                }
                
            }
            catch (Exception){
                if (IsRESTRequest){
                    return ResolveApiResponse("error", "exception", "An error occurred while processing the request.", null);
                }
                else{
                    return Json("An error occurred while processing the request.");
                }
            }

            if (IsRESTRequest){
                return ResolveApiResponse("success", null, null, null);
            }
            else{
                return Content("ok");
            }
        }

        #endregion
        #region ValidateModel

        private void Validations(secContentMenuModel model)
        {

        }

        #endregion

        #region Authorization

        /// <summary>
        /// Returns its argument unchanged, so it applies no rule of its own.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public Object Authorization(Object context)
        {

            return context;
        }

        #endregion

        #region GetAll
        private ControllerEventArgs<secContentMenuModel> e = null;

        /// <summary>
        /// Loads every record with an empty filter, sorted by MenuKey in ascending order. It uses a
        /// new ContextRequest that holds only that CustomQuery, not the request's own context. The
        /// secContent property definition below names a GetAll method for filling its lookup, and
        /// this method is the same kind of source for other entities.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secContentMenuModel> GetAll()
        {
            // It's used to populate Fks (combos), avoiding the use of filters                
            
            var businessObjects = secContentMenusBR.Instance.GetBy(
                                "", 
                                new ContextRequest() { 
                                    CustomQuery = 
                                    new CustomQuery () { 
                                        OrderBy = "MenuKey", 
                                        SortDirection = SOLLAVO.Core.Data.SortDirection.Ascending 
                                    }
                                }
                                );

            var items = new List<secContentMenuModel>();
            secContentMenuModel model = null;

            // Each business object is bound into its own new model instance, so no two list
            // entries share a model.
            foreach (var businessObject in businessObjects)
            {                
                model = new secContentMenuModel();
                model.Bind(businessObject);
                items.Add(model);
            }

            return items;
        }

        #endregion


        #region GetProperties
        /// <summary>
        /// Stays null until GetProperties first finishes. After that, the same list is returned on
        /// every later call on this controller instance, whatever uiModel, decripted, id or
        /// specificProperties those later calls pass.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Forwards with decripted set to false and no id.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // Define Attribute list

            bool getAll = true;
            // An empty or null specificProperties array means every property definition is built.
            // Any named entry switches the method to building only the properties whose names are
            // listed.
            if (specificProperties != null && specificProperties.Length > 0) {
                getAll = false;
            }
              
                // custom properties

            var customProperties = new List<CustomProperty>(); // CustomProperty { Name, Value }

                // properties

            if (_properties != null){
                // Once the cache is filled, the list itself is returned, so a call asking for a
                // subset can receive the full list, and the reverse can also happen.
                return _properties;
            }
            else {
                var properties = new List<PropertyDefinition>();

                string idUri = GetRouteDataOrQueryParam("id");
                if (idUri != null)
                {
                    if (decripted == false)
                    {
                        idUri = Utils.GetPropertyKey(idUri.Replace("-", "/"), "GuidContentMenu");
                    }
                    else
                    {
                        if (id != null) idUri = id.Value.ToString();
                    }
                }
                

                bool includeProperty = true;
                bool forReceive = false;

                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.New || uiModel.ContextType == UIModelContextTypes.Delete) forReceive = true;
                
                //
                // GuidContent
                //
                includeProperty = getAll;
                // specificProperties is non-null whenever includeProperty is false here, because
                // getAll is only cleared after a non-null check.
                if (includeProperty || specificProperties.Contains("GuidContent"))
                {
                    // Each block below uses the same test. For example, with specificProperties
                    // {"MenuKey"}, only the MenuKey block passes and the list holds one
                    // definition. Order is a field value and not the list position: definitions
                    // are added as 100, 101, 102, 103, 104, 112, 106.
                    customProperties = new List<CustomProperty>();

                    properties.Add(
                            new PropertyDefinition()
                            {
                                    
                                Order = 100, 
                                
                                IsForeignKey = true,
                                    
                                CustomProperties = customProperties,
                                        
                                PropertyName = "GuidContent",
                                
                                        
                                MaxLength = 0 ,
                                        

                                IsRequired = true,
                                        
                                IsDefaultProperty = false,

                                SortBy = "GuidContent",
                                
                                TypeName = "Guid",
                                

                                
                                IsNavigationProperty = false,
                                

                                IsNavigationPropertyMany = false,
                                
                                PathName = "SOLLAVOCoreSecurity/"

                            }
                    );

                }

                //
                // MenuKey
                //
                includeProperty = getAll;
                // MenuKey is the only definition marked IsDefaultProperty. It is required, limited
                // to 50 characters, and is the sort key that GetAll uses.
                if (includeProperty || specificProperties.Contains("MenuKey"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(
                            new PropertyDefinition()
                            {
                                    
                                Order = 101, 
                                
                                CustomProperties = customProperties,
                                        
                                PropertyName = "MenuKey",
                                
                                        
                                MaxLength = 50 ,
                                        

                                IsRequired = true,
                                        
                                IsDefaultProperty = true,

                                SortBy = "MenuKey",
                                
                                TypeName = "String",
                                

                                
                                IsNavigationProperty = false,
                                

                                IsNavigationPropertyMany = false,
                                
                                PathName = "SOLLAVOCoreSecurity/"

                            }
                    );

                }

                //
                // GuidContentMenu
                //
                includeProperty = getAll;
                // GuidContentMenu is the record key. It is hidden and marked as the UpdateKey
                // system property, and GetContextModel names it as PropertyKeyName. The Edit mode
                // rule there leaves UpdateKey properties out, so they keep the hidden state set
                // here.
                if (includeProperty || specificProperties.Contains("GuidContentMenu"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(
                            new PropertyDefinition()
                            {
                                    
                                Order = 102, 
                                
                                CustomProperties = customProperties,
                                        
                                PropertyName = "GuidContentMenu",
                                
                                        
                                MaxLength = 0 ,
                                        

                                IsRequired = true,
                                        
                                
                                IsHidden = true,
                                      
                                SystemProperty = SystemProperties.UpdateKey,
                                
                                IsDefaultProperty = false,

                                SortBy = "GuidContentMenu",
                                
                                TypeName = "Guid",
                                

                                
                                IsNavigationProperty = false,
                                

                                IsNavigationPropertyMany = false,
                                
                                PathName = "SOLLAVOCoreSecurity/"

                            }
                    );

                }

                //
                // Bytes
                //
                includeProperty = getAll;
                // Bytes is a nullable Int32 tagged as the BinarySize system property. New mode
                // hides it because it is a system property other than UpdateKey.
                if (includeProperty || specificProperties.Contains("Bytes"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(
                            new PropertyDefinition()
                            {
                                    
                                Order = 103, 
                                
                                CustomProperties = customProperties,

                                PropertyName = "Bytes",
                                
                                        
                                MaxLength = 0 ,
                                        


                                Nullable = true,
                                
                                IsDefaultProperty = false,

                                SortBy = "Bytes",

                                
                                SystemProperty = SystemProperties.BinarySize,
                                
                                TypeName = "Int32",
                                

                                
                                IsNavigationProperty = false,
                                

                                IsNavigationPropertyMany = false,
                                
                                PathName = "SOLLAVOCoreSecurity/"

                            }
                    );

                }

                //
                // CreatedDate
                //
                includeProperty = getAll;
                // CreatedDate is tagged as a system property, so New mode hides it as well.
                if (includeProperty || specificProperties.Contains("CreatedDate"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(
                            new PropertyDefinition()
                            {
                                    
                                Order = 104, 
                                
                                CustomProperties = customProperties,

                                PropertyName = "CreatedDate",
                                
                                        
                                MaxLength = 0 ,
                                        


                                Nullable = true,
                                
                                IsDefaultProperty = false,

                                SortBy = "CreatedDate",

                                
                                SystemProperty = SystemProperties.CreatedDate,
                                
                                TypeName = "DateTime",
                                

                                
                                IsNavigationProperty = false,
                                

                                IsNavigationPropertyMany = false,
                                
                                PathName = "SOLLAVOCoreSecurity/"

                            }
                    );

                }

                //
                // UpdatedDate
                //
                includeProperty = getAll;
                // UpdatedDate is the only definition with IsUpdatedDate set. It is also the
                // default sort column that GetContextModel sets, with descending order.
                if (includeProperty || specificProperties.Contains("UpdatedDate"))
                {
                    customProperties = new List<CustomProperty>();

                    properties.Add(
                            new PropertyDefinition()
                            {
                                    
                                Order = 112, 
                                
                                CustomProperties = customProperties,
                                        
                                PropertyName = "UpdatedDate",
                                
                                        
                                MaxLength = 0 ,
                                        


                                Nullable = true,
                                
                                IsDefaultProperty = false,

                                SortBy = "UpdatedDate",

                                IsUpdatedDate = true,
                                        
                                SystemProperty = SystemProperties.UpdatedDate,
                                
                                TypeName = "DateTime",
                                

                                
                                IsNavigationProperty = false,
                                

                                IsNavigationPropertyMany = false,
                                
                                PathName = "SOLLAVOCoreSecurity/"

                            }
                    );

                }

                //
                // secContent
                //
                includeProperty = getAll;
                // The navigation property links to secContents through GuidContent and displays
                // Title. Its lookup is filled by a method named GetAll with no parameters, and the
                // three custom properties carry the Fk, filter path and set names. Sorting follows
                // the related Title rather than the key.
                if (includeProperty || specificProperties.Contains("secContent"))
                {
                    customProperties = new List<CustomProperty>();

                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secContentMenus"});
                        
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secContent.GuidContent"});
                        
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secContents"});
                        
                    properties.Add(
                            new PropertyDefinition()
                            {
                                    
                                Order = 106, 
                                
                                ModuleKey = "SOLLAVOCoreSecurity",
                                        
                                BusinessObjectKey = "secContent",
                                
                                BusinessObjectSet = "secContents",
                            
                                PropertyNavigationKey = "GuidContent",
                                
                                PropertyNavigationText = "Title",
                                
                                NavigationPropertyType = NavigationPropertyTypes.Relation,
                                
                                GetMethodName = "GetAll",
                                
                                GetMethodParameters = "",
                                
                                GetMethodDisplayText = "Title",
                                
                                GetMethodDisplayValue = "GuidContent",
                                                    
                                CustomProperties = customProperties,
                                        
                                PropertyName = "secContent",
                                
                                        
                                MaxLength = 0 ,
                                        

                                IsRequired = true,
                                        
                                IsDefaultProperty = false,

                                SortBy = "secContent.Title",
                                
                                TypeName = "SOLLAVOCoreSecurityModel.secContent",
                                

                                
                                IsNavigationProperty = true,
                                

                                IsNavigationPropertyMany = false,
                                
                                PathName = "SOLLAVOCoreSecurity/secContents"

                            }
                    );

                }

                // The list built on this first call becomes the cache, including when it was built
                // from only a subset of properties.
                _properties = properties;
                return _properties;
            }
        }
        #endregion
        #region ShowingHandling

        /// <summary>
        /// Runs the layout hook first, so that when ApiWrapper.AllFields is set, unhiding every
        /// property happens after the hook and overrides any hiding the hook applied.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secContentMenuModel> uiModel)
        {
            
            // The hook receives the model inside event args, and the model held in those args
            // afterwards is what is handed back through the ref parameter.
            var cea = new MyEventArgs<UIModel<secContentMenuModel>>
            {
                UIModel = uiModel
            };
            
            this.OnVirtualLayoutSettings(this, cea);
            
            
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields) {
                
                        cea.UIModel.Properties.ForEach(p => p.IsHidden = false);
                    
            }
            
            if (cea != null)
            {
                uiModel = cea.UIModel;
            }

            
        }

        #endregion

        #region GetByForShow

        /// <summary>
        /// Builds the list view: it fetches records page by page, binds them into models, attaches
        /// them to a ShowList context model, and applies the Showing layout steps.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secContentMenuModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // For example, a filter of "a" with q set to "b" becomes "ab". The q value is appended
            // as it arrives, without a further UrlDecode call on it.
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();
            
            // A missing context is replaced by a new one that carries only the current
            // Context.CurrentContext. This differs from GetByJson, which uses GetContextRequest.
            if (contextRequest == null){
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            
            // The combined filter goes to the business layer.
            var businessObjects = secContentMenusBR.Instance.GetBy(
                                filter, 
                                pageSize,
                                page,
                                orderBy,
                                orderDir,
                                GetUseMode(),
                                contextRequest,
                                extraParams);
            
            secContentMenuModel model = null;
            List<secContentMenuModel> models = new List<secContentMenuModel>();

            foreach (var businessObject in businessObjects)
            {                
                model = new secContentMenuModel();                
                model.Bind(businessObject);                
                models.Add(model);
            }
            
            // The context model is built in ShowList mode, which makes MenuKey, UpdatedDate and
            // GuidContentMenu visible before Showing runs its hooks.
            UIModel<secContentMenuModel> uiModel = GetContextModel(UIModelContextTypes.ShowList, null);
            uiModel.Items = models;
            Showing(ref uiModel);

            return uiModel;
        }
        
        #endregion

        #region GetBy

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secContentMenuModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {

            // Runs the whole GetByForShow path, layout steps included, and returns only the bound
            // models.
            var uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            return uiModel.Items;

        }

        #endregion

        #region GetByKey

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secContentMenuModel GetByKey(string id, ContextRequest contextRequest, Boolean dec)
        {

            // Passes no includes, so the business layer receives null for them.
            return GetByKey(id, null, contextRequest, dec);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        protected secContentMenuModel GetByKey(string id, string includes, Boolean dec)
        {

            // Passes no context; the main overload fills it from GetContextRequest.
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Looks up a single record by key. With dec true, id must already be a Guid string.
        /// Otherwise, dashes in id are replaced with slashes and Utils.GetPropertyKey turns that
        /// text into the key before it is parsed as a Guid. The method returns null when no record
        /// matches.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secContentMenuModel GetByKey(string id, string includes, ContextRequest contextRequest, Boolean dec)
        {
            secContentMenuModel model = null;

            ControllerEventArgs<secContentMenuModel> e = null;

            // Despite its name, includesLocal holds the id with dashes replaced by slashes. It is
            // not the includes argument, which goes to the business layer unchanged.
            string includesLocal = id.Replace("-", "/");

            // decript
            bool cancel = false;
            secContentMenuModel item = null;

            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }

            if (!cancel && item == null)
            {
                Guid idGuid = Guid.Empty;

                if (dec)
                {
                    idGuid = new Guid(id);
                }
                else
                {
                    idGuid = new Guid(Utils.GetPropertyKey(includesLocal, null));
                }

                model = new secContentMenuModel();

                if (contextRequest == null) { 
                    // The context is filled only after the key has been parsed, so a key that
                    // cannot be parsed throws before any context is fetched.
                    contextRequest = GetContextRequest();
                }

                var businessObject = secContentMenusBR.Instance.GetByKey(idGuid, GetUseMode(), contextRequest, includes);

                // A missing record returns null straight away, so the IsNew step below never runs
                // on a null model.
                if (businessObject != null) model.Bind(businessObject);

                else return null;
                
            }
            else
            {
                model = item;
            }

            // Loaded records are marked as not new.
            model.IsNew = false;

            return model;
        }

        #endregion


        

        #region GetModelContext

        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secContentMenuModel> GetContextModel(UIModelContextTypes formMode, secContentMenuModel model)
        {

            // Forwards with decript set to false and no id.
            return GetContextModel(formMode, model, false, null);

        }

        /// <summary>
        /// Builds the UIModel that describes this entity to the UI: it sets names and keys, takes
        /// the property definitions from GetProperties, sorts by UpdatedDate in descending order,
        /// and then adjusts visibility by form mode. GetProperties is called without
        /// specificProperties, so on a first call it builds every definition.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secContentMenuModel> GetContextModel(UIModelContextTypes formMode, secContentMenuModel model, bool decript, Guid? id)
        {

            UIModel<secContentMenuModel> uiModel;
            uiModel = new UIModel<secContentMenuModel>(true, "secContentMenus");
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;

            uiModel.Id = "secContentMenu";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secContentMenu";
            uiModel.EntitySetName = "secContentMenus";

            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secContentMenus";

            uiModel.PropertyKeyName = "GuidContentMenu";

                    
            // GetProperties hands back the _properties list itself once it has been cached, so the
            // IsHidden changes below are made on the same PropertyDefinition objects that it
            // holds.
            uiModel.Properties = GetProperties(uiModel, decript, id);

                    
            uiModel.SortBy = "UpdatedDate";
            
                uiModel.SortDirection = UIModelSortDirection.Desc;
            
            switch (formMode)
            {

                case UIModelContextTypes.New:

                        // The two steps must run in this order. The first step unhides everything
                        // except Id and foreign keys, which leaves GuidContent as it was. The
                        // second step then hides Bytes, CreatedDate and UpdatedDate through
                        // SetHide, so system properties other than the UpdateKey do not reappear.
                        uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                        uiModel.Properties.Where(p => p.SystemProperty != null && p.SystemProperty != SystemProperties.UpdateKey).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    
                    break;

                case UIModelContextTypes.Edit:

                    // Edit unhides every property except the UpdateKey, foreign keys and Id.
                    // GuidContentMenu therefore stays hidden, and GuidContent keeps whatever state
                    // it already has.
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.UpdateKey && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);

                    if (model != null) { 

                    }

                    break;

                case UIModelContextTypes.Bulk:
                   
                    break;

                case UIModelContextTypes.Delete:

                    break;

                case UIModelContextTypes.ShowList:
                    
                        // Find returns null when a name is absent, for example when the cached
                        // list was first built for a subset. The null checks let ShowList skip
                        // such a property instead of throwing.
                        if (uiModel.Properties.Find(p => p.PropertyName == "MenuKey") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "MenuKey").IsHidden = false;
                        }
                    
                        if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                        }
                    
                        if (uiModel.Properties.Find(p => p.PropertyName == "GuidContentMenu") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "GuidContentMenu").IsHidden = false;
                        }
                    
                    break;

                case UIModelContextTypes.Notset:

                    break;

            }
            
            // SetDefaultProperties runs after the mode-specific visibility changes, on the
            // finished property list.
            SetDefaultProperties(uiModel);

            return uiModel;
        }

        #endregion
        
		
    }
    #endregion
}
