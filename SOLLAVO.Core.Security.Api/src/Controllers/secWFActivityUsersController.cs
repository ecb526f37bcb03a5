/*
 * Serves create, read, count, update and delete calls for secWFActivityUser records over ASP.NET
 * Core, and builds the UI metadata used to show them. Writes turn each posted
 * secWFActivityUserModel into a business object with GetBusinessObject and hand it to
 * secWFActivityUsersBR.Instance; results are wrapped by ResolveApiResponse, or returned as plain
 * content when IsRESTRequest is false. List reads go from GetBy to GetByForShow, which queries the
 * business layer, binds one model per item and wraps them in a grid UIModel from GetContextModel
 * before passing it through Showing. GetContextModel takes its property definitions from
 * GetProperties, which builds them once and caches them in the _properties field, so visibility
 * changes made on one call stay on that controller instance.
 */
namespace SOLLAVO.Core.Security.Api.Controllers
{

    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Filters;
    using SOLLAVO.Core.Api.Models;
    using SOLLAVO.Core.Api.Controllers;
    using SOLLAVO.Core.My;
    using SOLLAVO.Core.BusinessObjects;
    using SOLLAVO.Core.Data;
    using SOLLAVO.Core.Security;
    using SOLLAVO.Core;
    using SOLLAVO.Core.Api;
    using SOLLAVO.Core.Entities;
    using SOLLAVO.Core.Notifications;

    using SOLLAVO.Core.Security.Api.Models.secWFActivityUsers;
    using SOLLAVO.Core.Security.BusinessObjects;
    using SOLLAVO.Core.Security.BR;
   
    #endregion

    /// <summary>
    /// Controller secWFActivityUsersController. Include all operations for the entity: secWFActivityUser 
    /// </summary>
    [Area("SOLLAVOCoreSecurity")]
    [Route("[area]/[controller]")]
    [ApiController]
    public class secWFActivityUsersController : ControllerBase<secWFActivityUserModel>
    {

        #region Variables

        /// <summary>
        /// The _properties which contain all properties forthe model UIModel.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// The e
        /// </summary>
        private ControllerEventArgs<secWFActivityUserModel> e = null;

        #endregion

        #region Events

        /// <summary>Event called when the context model of te webpage is filling</summary>
        /// <param name="sender">Object who fired the event</param>
        /// <param name="e">Arguments for the event</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualFilterShowing(object sender, MyEventArgs<UIModel<secWFActivityUserModel>> e)
        {
        }

        /// <summary>Event called when the exports actions is creating</summary>
        /// <param name="sender">Object who fired the event</param>
        /// <param name="e">Arguments for the event</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secWFActivityUserModel>> e)
        {
        }

        /// <summary>Event called when the downloading</summary>
        /// <param name="sender">Object who fired the event</param>
        /// <param name="e">Arguments for the event</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secWFActivityUserModel>> e)
        {
        }

        /// <summary>Event called when the context model of te webpage is filling</summary>
        /// <param name="sender">Object who fired the event</param>
        /// <param name="e">Arguments for the event</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secWFActivityUserModel>> e)
        {
        }

        /// <summary>Event called when the UI settings is filling</summary>
        /// <param name="sender">Object who fired the event</param>
        /// <param name="e">Arguments for the event</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secWFActivityUserModel>> e)
        {
        }

        /// <summary>
        /// Called when [authorization base].
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns>System.Nullable&lt;System.Boolean&gt;.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e)
        {
            // Returns the authorization outcome already held in e.ValidResult, so this controller
            // adds no rule of its own; a null result is passed on as null.
            return e.ValidResult;
        }

        /// <summary>
        /// Called when [API create gen].
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>ActionResult.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secWFActivityUserModel> data, ContextRequest contextRequest)
        {
            // The posted model is converted and created through the business-rules singleton; the
            // response below is built from the returned item, not from data.Item, so it reflects
            // whatever Create returned.
            var item = secWFActivityUsersBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);

            // ReturnType picks the payload: null gives no data, "key" gives only the Id, and any
            // other non-null value (for example "model") gives the whole bound model.
            if (data.ReturnType != null)
            {
                // The created business object is wrapped in a new model so that the response
                // carries model-shaped data in both branches.
                secWFActivityUserModel model = new secWFActivityUserModel(item);
                // The comparison is exact and case-sensitive, so "Key" falls through to the
                // full-model branch.
                if (data.ReturnType == "key")
                {
                    return ResolveApiResponse("success", null, null, model.Id);
                }
                else
                {
                    return ResolveApiResponse("success", null, null, model);
                }
            }
            else {
                // Exceptions from Create are not caught in this method, so they reach whatever
                // handles errors above it instead of becoming an "error" response.
                return ResolveApiResponse("success", null, null, null);
            }
        }

        /// <summary>
        /// Called when [API create gen].
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>ActionResult.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secWFActivityUserModel> data, ContextRequest contextRequest)
        {
            // Every posted model is converted before any record is sent, so if GetBusinessObject
            // throws for one model nothing reaches CreateBulk; data.Items must not be null,
            // because foreach over null throws.
            List<secWFActivityUser> items = new List<secWFActivityUser>();

            foreach (secWFActivityUserModel model in data.Items)
            {
                items.Add(model.GetBusinessObject());
            }

            // All items go to the business layer in a single CreateBulk call; an empty Items list
            // still makes the call with an empty list.
            secWFActivityUsersBR.Instance.CreateBulk(items, contextRequest);
            // Success is reported with no data; unlike the delete and update paths, failures are
            // not caught and turned into an error envelope here.
            return ResolveApiResponse("success", null, null, null);
        }

        /// <summary>
        /// Called when [API get by json].
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="page">The page.</param>
        /// <param name="orderBy">The order by.</param>
        /// <param name="orderDir">The order dir.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>ActionResult.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // Passes straight to GetByJson, which fills in a missing context and decides how
            // failures are reported.
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }

        /// <summary>
        /// Called when [GetByJson].
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="page">The page.</param>
        /// <param name="orderBy">The order by.</param>
        /// <param name="orderDir">The order dir.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>ActionResult.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // A context that lacks its Company or User is replaced wholesale by
            // GetContextRequest(), so any other values set on the passed request are dropped in
            // that case.
            if (contextRequest == null || contextRequest.Company == null || contextRequest.User == null) contextRequest = GetContextRequest();

            // REST callers get exceptions converted to a JSON error object; for other callers the
            // else branch makes the same call without a try, so exceptions propagate.
            if (IsRESTRequest)
            {
                try
                {
                    return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
                }
                catch (Exception e)
                {
                    // The error object has the shape { result = "error", message = "exception",
                    // detail = <exception message> }; only the message text is sent, not the
                    // exception type or stack trace.
                    return Json(new { result = "error", message = "exception", detail = e.Message });
                }
            }
            else {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
        }

        /// <summary>
        /// Called when [API get by count].
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>ActionResult.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            // The filter and context are passed as given; unlike GetByJson, a null context is not
            // replaced before counting.
            var count = secWFActivityUsersBR.Instance.GetCount(filter, contextRequest);

            return ResolveApiResponse("success", null, null, count);
        }

        /// <summary>
        /// Called when [API get by key json].
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>ActionResult.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            // dec is true, so id must already be a plain Guid string; if no record matches,
            // GetByKey returns null and the response is still "success" with null data.
            var model = GetByKey(id, contextRequest, true);

            return ResolveApiResponse("success", null, null, model);
        }

        /// <summary>
        /// Called when [API delete gen].
        /// </summary>
        /// <param name="models">The models.</param>
        /// <returns>ActionResult.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiDeleteGen(List<secWFActivityUserModel> models, ContextRequest contextRequest)
        {
            // Conversion happens before the try block, so an exception from GetBusinessObject
            // escapes this method rather than becoming the error response below.
            List<secWFActivityUser> items = new List<secWFActivityUser>();
            foreach (secWFActivityUserModel model in models)
            {
                items.Add(model.GetBusinessObject());
            }

            try
            {
                // All items go to Delete in one call; an empty models list still reaches the
                // business layer.
                secWFActivityUsersBR.Instance.Delete(items, contextRequest);
                // On success REST callers get the standard success envelope, while other callers
                // get the plain text "ok".
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return Content("ok");
                }

            }
            catch (Exception e)
            {
                // Failures are reported, not rethrown: REST callers get status "error" with the
                // exception message as detail, others get the message serialized as a JSON string.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", e.Message, null);
                }
                else
                {
                    return Json(e.Message);
                }
            }
        }

        /// <summary>
        /// Called when [API update gen].
        /// </summary>
        /// <param name="models">The models.</param>
        /// <returns>ActionResult.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override ActionResult ApiUpdateGen(List<secWFActivityUserModel> models, ContextRequest contextRequest)
        {
            // As in ApiDeleteGen, every model is converted before the try block, so a conversion
            // failure propagates instead of producing an error response.
            List<secWFActivityUser> items = new List<secWFActivityUser>();
            foreach (secWFActivityUserModel model in models)
            {
                items.Add(model.GetBusinessObject());
            }

            try
            {
                // When the request names specific properties, each item goes through UpdateAgile
                // instead of Update; contextRequest, its CustomQuery and SpecificProperties must
                // be non-null, otherwise the NullReferenceException is caught below and reported
                // as an error.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    // Items are updated one at a time, so an exception on, say, the third of five
                    // items stops the loop and the last two are never sent; what happens to the
                    // first two is up to the business layer.
                    foreach (var item in items)
                    {
                        secWFActivityUsersBR.Instance.UpdateAgile(item, contextRequest);
                    }
                }
                else
                {
                    // Same per-item loop for a full update when no specific properties were
                    // requested.
                    foreach (var item in items)
                    {
                        secWFActivityUsersBR.Instance.Update(item, contextRequest);
                    }
                }

                // Success is reported only after every item has been processed without an
                // exception.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }
                else
                {
                    return Content("ok");
                }

            }
            catch (Exception e)
            {
                // The catch covers the property check and both update loops, and reports the
                // failure in the same two shapes as ApiDeleteGen.
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", e.Message, null);
                }
                else {
                    return Json(e.Message);
                }
            }
        }

        /// <summary>
        /// validate Form fields
        /// </summary>
        private void Validations(secWFActivityUserModel model)
        {
        }

        /// <summary>
        /// Get Authorization
        /// </summary>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        public object Authorization(object context)
        {
            // Returns the passed object unchanged.
            return context;
        }

        #endregion
        #region Public

        /// <summary>
        /// Get all models
        /// </summary>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        public List<secWFActivityUserModel> GetAll()
        {
            // Loads every record with an empty filter, sorted by Title ascending, using a fresh
            // ContextRequest instead of the current request's context; no page size is given, so
            // every matching record is bound.
            var items = secWFActivityUsersBR.Instance.GetBy("", new ContextRequest() { CustomQuery = new CustomQuery() { OrderBy = "Title", SortDirection = SortDirection.Ascending } });
            var colModel = new List<secWFActivityUserModel>();
            secWFActivityUserModel model = null;

            foreach (var item in items)
            {
                // A new model is created for each item; reusing one instance would make every list
                // entry refer to the same object holding the last item's values.
                model = new secWFActivityUserModel();
                model.Bind(item);
                colModel.Add(model);
            }

            return colModel;
        }

        /// <summary>
        /// Return all properties of Model secWFActivityUsersModel
        /// </summary>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            // Short overload: definitions are built as not decrypted and with no id.
            return GetProperties(uiModel, false, null, specificProperties);
        }

        /// <summary>
        /// Return all properties of Model secWFActivityUsersModel
        /// </summary>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // A null or empty specificProperties means every definition is built; otherwise only
            // names matched exactly and case-sensitively by Contains are added, so ("Title",
            // "secUser") yields just those two definitions.
            bool getAllProperties = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                getAllProperties = false;
            }

            #region CK Properties

            List<CustomProperty> customProperties = new List<CustomProperty>();
            #endregion

            // Once built, the list stays in _properties and is returned as is by later calls on
            // the same controller instance, whatever uiModel, specificProperties or id they pass;
            // GetContextModel changes IsHidden on these same objects, so those changes are seen by
            // later callers too.
            if (_properties == null)
            {
                _properties = new List<PropertyDefinition>();
                // The "id" route or query value, when present, becomes a key string: dashes turn
                // into slashes and the result goes through Utils.GetPropertyKey when not
                // decrypted, so "ab-cd" is decoded as "ab/cd"; when already decrypted, id.Value is
                // used instead.
                string str_id = GetRouteDataOrQueryParam("id");
                if (str_id != null)
                {
                    if (!decripted) str_id = Utils.GetPropertyKey(str_id.Replace("-", "/"), "GuidWFActivityUser");
                    else
                    {
                        // With decripted true and id null, str_id keeps the raw route or query
                        // value.
                        if (id.HasValue) str_id = id.Value.ToString();
                    }
                }
                bool readOnly = false;

                // Insert, Update and ViewWithFormat contexts set readOnly to true; every other
                // context type leaves it false.
                if (uiModel.ContextType == UIModelContextTypes.Insert || uiModel.ContextType == UIModelContextTypes.Update || uiModel.ContextType == UIModelContextTypes.ViewWithFormat)
                    readOnly = true;

                #region GuidWFActivityUser
                // The key definition is required, hidden and marked SystemProperties.Key;
                // GetContextModel's Update case leaves it hidden, and its Insert case leaves it
                // out of the SetHide call.
                if (getAllProperties || specificProperties.Contains("GuidWFActivityUser"))
                {

                    // Each block makes a new customProperties list, so no two definitions share
                    // one list instance.
                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 100,
                        CustomProperties = customProperties,                                           
                        PropertyName = "GuidWFActivityUser",                                           
                        MaxLength = 0,                                                                 
                        IsRequired = true,
                        IsHidden = true,
                        SystemProperty = SystemProperties.Key,
                        IsDefaultProperty = false,       
                        SortBy = "GuidWFActivityUser" ,                                                
                        TypeName = "Guid",
                        IsNavigationProperty = false,                                                  
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }
                #endregion
                #region CreatedDate
                // CreatedDate, CreatedBy, UpdatedBy and UpdatedDate carry SystemProperty values,
                // so in Insert context GetContextModel passes each of them to uiModel.SetHide
                // after unhiding.
                if (getAllProperties || specificProperties.Contains("CreatedDate"))
                {

                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 101,
                        CustomProperties = customProperties,             
                        PropertyName = "CreatedDate",                    
                        MaxLength = 0,                                   
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SortBy = "CreatedDate" ,                         
                        SystemProperty = SystemProperties.CreatedDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,                    
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }
                #endregion
                #region CreatedBy
                // CreatedBy and UpdatedBy are typed Guid, while the two date fields are typed
                // DateTime.
                if (getAllProperties || specificProperties.Contains("CreatedBy"))
                {

                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 102,
                        CustomProperties = customProperties,             
                        PropertyName = "CreatedBy",                      
                        MaxLength = 0,                                   
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SortBy = "CreatedBy" ,                           
                        SystemProperty = SystemProperties.CreatedBy,
                        TypeName = "Guid",
                        IsNavigationProperty = false,                    
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }
                #endregion
                #region UpdatedBy
                if (getAllProperties || specificProperties.Contains("UpdatedBy"))
                {

                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 103,
                        CustomProperties = customProperties,             
                        PropertyName = "UpdatedBy",                      
                        MaxLength = 0,                                   
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SortBy = "UpdatedBy" ,                           
                        SystemProperty = SystemProperties.UpdatedBy,
                        TypeName = "Guid",
                        IsNavigationProperty = false,                    
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }
                #endregion
                #region UpdatedDate
                // Order 122 is larger than every other Order in this list, which otherwise runs
                // from 100 to 115; UpdatedDate is also the only definition with IsUpdatedDate set,
                // the default sort column in GetContextModel and one of the three columns shown in
                // Grid context.
                if (getAllProperties || specificProperties.Contains("UpdatedDate"))
                {

                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 122,
                        CustomProperties = customProperties,                                           
                        PropertyName = "UpdatedDate",                                                  
                        MaxLength = 0,                                                                 
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SortBy = "UpdatedDate" ,                                                       
                        IsUpdatedDate = true,
                        SystemProperty = SystemProperties.UpdatedDate,
                        TypeName = "DateTime",
                        IsNavigationProperty = false,                                                  
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }
                #endregion
                #region GuidUser
                // GuidUser, GuidWFActivity and GuidBizObjPropertyUsers are the definitions marked
                // IsForeignKey, and GetContextModel's Insert and Update cases skip them when
                // unhiding.
                if (getAllProperties || specificProperties.Contains("GuidUser"))
                {

                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 105,
                        IsForeignKey = true,                                                           
                        CustomProperties = customProperties,                                           
                        PropertyName = "GuidUser",                                                     
                        MaxLength = 0,                                                                 
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SortBy = "GuidUser" ,                                                          
                        TypeName = "Guid",
                        IsNavigationProperty = false,                                                  
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }
                #endregion
                #region GuidWFActivity
                if (getAllProperties || specificProperties.Contains("GuidWFActivity"))
                {

                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 106,
                        IsForeignKey = true,                                                           
                        CustomProperties = customProperties,                                           
                        PropertyName = "GuidWFActivity",                                               
                        MaxLength = 0,                                                                 
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SortBy = "GuidWFActivity" ,                                                    
                        TypeName = "Guid",
                        IsNavigationProperty = false,                                                  
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }
                #endregion
                #region OrderDecision
                // OrderDecision is a nullable Int32 with no navigation settings.
                if (getAllProperties || specificProperties.Contains("OrderDecision"))
                {

                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 107,
                        CustomProperties = customProperties,                                           
                        PropertyName = "OrderDecision",                                                
                        MaxLength = 0,                                                                 
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SortBy = "OrderDecision" ,                                                     
                        TypeName = "Int32",
                        IsNavigationProperty = false,                                                  
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }
                #endregion
                #region GetUsersFromBizObj
                // GetUsersFromBizObj is a nullable Boolean with no navigation settings.
                if (getAllProperties || specificProperties.Contains("GetUsersFromBizObj"))
                {

                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 108,
                        CustomProperties = customProperties,                                           
                        PropertyName = "GetUsersFromBizObj",                                           
                        MaxLength = 0,                                                                 
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SortBy = "GetUsersFromBizObj" ,                                                
                        TypeName = "Boolean",
                        IsNavigationProperty = false,                                                  
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }
                #endregion
                #region GuidBizObjPropertyUsers
                // GuidBizObjPropertyUsers is flagged as a foreign key, while the secBizObjProperty
                // navigation below uses GuidBizObjProperty as its navigation key.
                if (getAllProperties || specificProperties.Contains("GuidBizObjPropertyUsers"))
                {

                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 109,
                        IsForeignKey = true,                                                           
                        CustomProperties = customProperties,                                           
                        PropertyName = "GuidBizObjPropertyUsers",                                      
                        MaxLength = 0,                                                                 
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SortBy = "GuidBizObjPropertyUsers" ,                                           
                        TypeName = "Guid",
                        IsNavigationProperty = false,                                                  
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }
                #endregion
                #region Title
                // Title is the only definition with IsDefaultProperty true and the only one with a
                // nonzero MaxLength (255); GetAll sorts by it and Grid context shows it.
                if (getAllProperties || specificProperties.Contains("Title"))
                {

                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 110,
                        CustomProperties = customProperties,                                           
                        PropertyName = "Title",                                                        
                        MaxLength = 255,                                                               
                        Nullable = true,
                        IsDefaultProperty = true,      
                        SortBy = "Title" ,                                                             
                        TypeName = "String",
                        IsNavigationProperty = false,                                                  
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }
                #endregion
                #region Bytes
                // Bytes is marked SystemProperties.Timestamp with TypeName Int32, so in Insert
                // context it is passed to SetHide along with the audit fields.
                if (getAllProperties || specificProperties.Contains("Bytes"))
                {

                    customProperties = new List<CustomProperty>();
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 111,
                        CustomProperties = customProperties,                                           
                        PropertyName = "Bytes",                                                        
                        MaxLength = 0,                                                                 
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SystemProperty = SystemProperties.Timestamp,
                        SortBy = "Bytes" ,                                                             
                        TypeName = "Int32",
                        IsNavigationProperty = false,                                                  
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/"
                    });

                }
                #endregion
                #region Navigation Properties
                #region secUser
                
                // Each single-valued navigation pairs a key field with a text field (here GuidUser
                // and UserName), names GetAll as its list method with no parameters, and sorts by
                // a dotted path such as "secUser.UserName".
                if (getAllProperties || specificProperties.Contains("secUser"))
                {

                    customProperties = new List<CustomProperty>();
                    // Only secUser gets the "GlobalData" custom property with value "CompanyUser",
                    // and only it uses NavigationPropertyTypes.Single; the other single-valued
                    // navigations use SimpleDropDown.
                    customProperties.Add(new CustomProperty { Name = "GlobalData", Value = "CompanyUser" });
                    // Every navigation carries the same three custom properties: Fk,
                    // FiltrablePropertyPathName (relation name plus key field) and
                    // BusinessObjectSetName.
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secWFActivityUsers" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secUser.GuidUser" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secUsers" });
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 112,
                        ModuleKey = "SOLLAVOCoreSecurity",                                                 
                        BusinessObjectKey = "secUser",                                                 
                        BusinessObjectSet = "secUsers",                                                
                        PropertyNavigationKey = "GuidUser",                                            
                        PropertyNavigationText = "UserName",                                           
                        NavigationPropertyType = NavigationPropertyTypes.Single,                       
                        GetMethodName = "GetAll",                                                      
                        GetMethodParameters = "",                                                      
                        GetMethodDisplayText = "UserName",                                             
                        GetMethodDisplayValue = "GuidUser",                                            
                        CustomProperties = customProperties,                                           
                        PropertyName = "secUser",                                                      
                        MaxLength = 0,                                                                 
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SortBy = "secUser.UserName" ,                                                  
                        TypeName = "SOLLAVOCoreSecurityModel.secUser",
                        IsNavigationProperty = true,                                                   
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secUsers"
                    });

                }
                #endregion
                #region secWFActivity
                
                // The secWFActivity navigation uses GuidWFActivity as its key, shows Title and
                // sorts by secWFActivity.Title.
                if (getAllProperties || specificProperties.Contains("secWFActivity"))
                {

                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secWFActivityUsers" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFActivity.GuidWFActivity" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secWFActivities" });
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 113,
                        ModuleKey = "SOLLAVOCoreSecurity",                                                 
                        BusinessObjectKey = "secWFActivity",                                           
                        BusinessObjectSet = "secWFActivities",                                         
                        PropertyNavigationKey = "GuidWFActivity",                                      
                        PropertyNavigationText = "Title",                                              
                        NavigationPropertyType = NavigationPropertyTypes.SimpleDropDown,               
                        GetMethodName = "GetAll",                                                      
                        GetMethodParameters = "",                                                      
                        GetMethodDisplayText = "Title",                                                
                        GetMethodDisplayValue = "GuidWFActivity",                                      
                        CustomProperties = customProperties,                                           
                        PropertyName = "secWFActivity",                                                
                        MaxLength = 0,                                                                 
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SortBy = "secWFActivity.Title" ,                                               
                        TypeName = "SOLLAVOCoreSecurityModel.secWFActivity",
                        IsNavigationProperty = true,                                                   
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secWFActivities"
                    });

                }
                #endregion
                #region secWFActivityUserLogs
                
                if (getAllProperties || specificProperties.Contains("secWFActivityUserLogs"))
                {

                    customProperties = new List<CustomProperty>();
                    // For the one-to-many log collection Fk is the singular "secWFActivityUser",
                    // while the single-valued navigations use the plural "secWFActivityUsers".
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secWFActivityUser" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFActivityUserLogs.GuidWFActivityUserLog" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secWFActivityUserLogs" });
                    // The collection definition sets IsNavigationPropertyMany and has no
                    // PropertyNavigationKey, NavigationPropertyType or GetMethod settings, which
                    // only the single-valued navigations carry.
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 114,
                        ModuleKey = "SOLLAVOCoreSecurity",                                                 
                        BusinessObjectKey = "secWFActivityUserLog",                                    
                        BusinessObjectSet = "secWFActivityUserLogs",                                   
                        CustomProperties = customProperties,                                           
                        PropertyName = "secWFActivityUserLogs",                                        
                        MaxLength = 0,                                                                 
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SortBy = "secWFActivityUserLogs.Comments" ,                                    
                        TypeName = "SOLLAVOCoreSecurityModel.secWFActivityUserLog",
                        IsNavigationProperty = true,                                                   
                        IsNavigationPropertyMany = true,
                        PathName = "SOLLAVOCoreSecurity/secWFActivityUserLogs"
                    });

                }
                #endregion
                #region secBizObjProperty
                
                // The secBizObjProperty navigation uses GuidBizObjProperty as its key, shows Name
                // and sorts by secBizObjProperty.Name.
                if (getAllProperties || specificProperties.Contains("secBizObjProperty"))
                {

                    customProperties = new List<CustomProperty>();
                    customProperties.Add(new CustomProperty { Name = "Fk", Value = "secWFActivityUsers" });
                    customProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBizObjProperty.GuidBizObjProperty" });
                    customProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = "secBizObjProperties" });
                    _properties.Add(new PropertyDefinition
                    {
                        Order = 115,
                        ModuleKey = "SOLLAVOCoreSecurity",                                                 
                        BusinessObjectKey = "secBizObjProperty",                                       
                        BusinessObjectSet = "secBizObjProperties",                                     
                        PropertyNavigationKey = "GuidBizObjProperty",                                  
                        PropertyNavigationText = "Name",                                               
                        NavigationPropertyType = NavigationPropertyTypes.SimpleDropDown,               
                        GetMethodName = "GetAll",                                                      
                        GetMethodParameters = "",                                                      
                        GetMethodDisplayText = "Name",                                                 
                        GetMethodDisplayValue = "GuidBizObjProperty",                                  
                        CustomProperties = customProperties,                                           
                        PropertyName = "secBizObjProperty",                                            
                        MaxLength = 0,                                                                 
                        Nullable = true,
                        IsDefaultProperty = false,      
                        SortBy = "secBizObjProperty.Name" ,                                            
                        TypeName = "SOLLAVOCoreSecurityModel.secBizObjProperty",
                        IsNavigationProperty = true,                                                   
                        IsNavigationPropertyMany = false,
                        PathName = "SOLLAVOCoreSecurity/secBizObjProperties"
                    });

                }
                #endregion

                #endregion
                // On the first call this returns the list just built; both branches return the
                // same field.
                return _properties;
            }
            else
            {
                return _properties;
            }
        }

        /// <summary>
        /// Showing
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secWFActivityUserModel> uiModel)
        {
            // The model is wrapped in event args so that the layout hook can change it or assign a
            // different one.
            MyEventArgs<UIModel<secWFActivityUserModel>> e = new MyEventArgs<UIModel<secWFActivityUserModel>>() { UIModel = uiModel };

            // The layout hook runs before the AllFields check, so when ApiWrapper.AllFields is
            // true every property ends up visible even if the hook hid some.
            OnVirtualLayoutSettings(this, e);
            if (this.ContextRequest != null && this.ContextRequest.ApiWrapper != null && this.ContextRequest.ApiWrapper.AllFields)
            {
                // The properties are the cached definitions from GetProperties, so this unhiding
                // also stays in place for later calls on the same instance.
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }
            if (e != null)
            {
                // Writing back through ref lets the caller see any UIModel the hook assigned to
                // e.UIModel.
                uiModel = e.UIModel;
            }
        }

        /// <summary>
        /// Get entities by filter and pagination
        /// </summary>
        /// <param name="filter">Filter expression</param>
        /// <param name="pageSize">Size of the page</param>
        /// <param name="page">Number of page</param>
        /// <param name="orderBy">Property to order by</param>
        /// <param name="orderDir">0 ascending 1 descending</param>
        /// <param name="contextRequest">The context request.</param>
        /// <param name="extraParams">The extra parameters.</param>
        /// <returns>UIModel&lt;secWFActivityUserModel&gt;.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secWFActivityUserModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // When Request is null the q value is not read and the decoded filter is used alone.
            if (Request != null) if (!string.IsNullOrEmpty(Request.Query["q"].ToString())) filter += Request.Query["q"].ToString();

            // A null context is replaced by a new one bound to Core.My.Context.CurrentContext,
            // unlike GetByJson, which calls GetContextRequest() for that case.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Core.My.Context.CurrentContext;
            }

            // The combined filter goes to the business layer.
            List<secWFActivityUser> items = secWFActivityUsersBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            // Each business object is bound into its own new model, as in GetAll.
            secWFActivityUserModel model = null;
            List<secWFActivityUserModel> colModel = new List<secWFActivityUserModel>();

            foreach (secWFActivityUser item in items)
            {
                model = new secWFActivityUserModel();
                model.Bind(item);
                colModel.Add(model);
            }

            // The grid UIModel is built after the query, so every call runs GetContextModel and
            // applies the Grid visibility rules to the cached definitions.
            UIModel<secWFActivityUserModel> uiModel = GetContextModel(UIModelContextTypes.Grid, null);
            uiModel.Items = colModel;

            // Showing takes the model by ref, so tmpUIModel may refer to a different UIModel
            // afterwards; that value is the one returned.
            UIModel<secWFActivityUserModel> tmpUIModel = uiModel;

            Showing(ref tmpUIModel);
            return tmpUIModel;
        }

        /// <summary>
        /// Get entities by filter and pagination
        /// </summary>
        /// <param name="filter">Filter expression</param>
        /// <param name="pageSize">Size of the page</param>
        /// <param name="page">Number of page</param>
        /// <param name="orderBy">Property to order by</param>
        /// <param name="orderDir">0 ascending 1 descending</param>
        /// <param name="contextRequest">The context request.</param>
        /// <returns>List&lt;secWFActivityUserModel&gt;.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<secWFActivityUserModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // Only the bound items are returned; the grid metadata built by GetByForShow is
            // dropped.
            UIModel<secWFActivityUserModel> uiModel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            return uiModel.Items;
        }

        /// <summary>
        /// Get entity by key.
        /// </summary>
        /// <param name="id">Entity key</param>
        /// <returns>businessobject.BOLInst</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secWFActivityUserModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            // No includes, so only the record itself is requested.
            return GetByKey(id, null, contextRequest, dec);
        }

        /// <summary>
        /// Get entity by key.
        /// </summary>
        /// <param name="id">Entity key</param>
        /// <param name="includes">The relationships</param>
        /// <returns>businessobject.BOLInst</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secWFActivityUserModel GetByKey(string id, string includes, bool dec)
        {
            // A null context is passed on and filled in by the main overload through
            // GetContextRequest().
            return GetByKey(id, includes, null, dec);
        }

        /// <summary>
        /// Get entity by key.
        /// </summary>
        /// <param name="id">Entity key</param>
        /// <param name="includes">The relationships</param>
        /// <returns>businessobject.BOLInst</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected secWFActivityUserModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            // Main lookup: the id is turned into a Guid, the record is fetched through the
            // business layer and bound into a new model marked as not new.
            secWFActivityUserModel model = null;
            ControllerEventArgs<secWFActivityUserModel> e = null;
            // Dashes become slashes before decoding, matching the way GetProperties prepares the
            // route id; a null id throws here before any parsing.
            var filledId = id.Replace("-", "/");
            if (e == null || (!e.Cancel && e.Item == null))
            {
                Guid BOLInstId = Guid.Empty;
                // With dec true the id must be a Guid string, and new Guid throws FormatException
                // for anything else.
                if (dec)
                {
                    BOLInstId = new Guid(id);
                }
                else
                {
                    // Without dec, Utils.GetPropertyKey is called with a null property name on the
                    // slashed id, and its result must be Guid text.
                    BOLInstId = new Guid(Utils.GetPropertyKey(filledId, null));
                }
                model = new secWFActivityUserModel();

                // The context is filled only when missing, so a context passed in by the caller is
                // used unchanged.
                if (contextRequest == null) { contextRequest = GetContextRequest(); }
                // includes is passed as given; when no entity is found the method returns null
                // instead of an empty model.
                var entity = secWFActivityUsersBR.Instance.GetByKey(BOLInstId, GetUseMode(), contextRequest, includes);
                if (entity != null) model.Bind(entity);
                else return null;
            }
            else
            {
                model = e.Item;
            }
            // IsNew is set to false because the model was loaded from an existing record.
            model.IsNew = false;
            return model;
        }
        /// <summary>
        /// Short form used by GetByForShow: no decryption and no id for building the property
        /// definitions.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secWFActivityUserModel> GetContextModel(UIModelContextTypes formMode, secWFActivityUserModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Returns the standar model for all views.
        /// </summary>
        /// <param name="formMode">The form mode.</param>
        /// <param name="model">The model.</param>
        /// <param name="decript">if set to <c>true</c> [decript].</param>
        /// <param name="id">The identifier.</param>
        /// <returns>UIModel&lt;secWFActivityUserModel&gt;.</returns>
        [ApiExplorerSettings(IgnoreApi = true)]
        private UIModel<secWFActivityUserModel> GetContextModel(UIModelContextTypes formMode, secWFActivityUserModel model, bool decript, Guid? id)
        {
            //Default properties for the context,
            UIModel<secWFActivityUserModel> uiModel = new UIModel<secWFActivityUserModel>(true, "secWFActivityUsers");

            // UseMode and OverrideApp come from the controller; the remaining fields are fixed
            // names for the module, entity, set and key property that other code reads from the
            // UIModel.
            uiModel.UseMode = GetUseMode();
            uiModel.Controller = this;
            uiModel.OverrideApp = GetOverrideApp(null);
            uiModel.ContextType = formMode;
            uiModel.Id = "secWFActivityUser";
            uiModel.ModuleKey = "SOLLAVOCoreSecurity";
            uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
            uiModel.EntityKey = "secWFActivityUser";
            uiModel.EntitySetName = "secWFActivityUsers";
            uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secWFActivityUsers";
            uiModel.PropertyKeyName = "GuidWFActivityUser";
            // Properties is the cached list from GetProperties, not a copy, so the IsHidden
            // changes in the switch below alter the shared definitions.
            uiModel.Properties = GetProperties(uiModel, decript, id);
            // The default sort is UpdatedDate descending, so the most recently updated records
            // come first.
            uiModel.SortBy = "UpdatedDate";
            uiModel.SortDirection = UIModelSortDirection.Descending;

            // The switch has no default branch, so any other context type leaves visibility as
            // GetProperties set it.
            switch (formMode)
            {
                case UIModelContextTypes.Insert:
                    // Insert first unhides every property not named "Id" that is not a foreign
                    // key, which includes the key GuidWFActivityUser, then passes CreatedDate,
                    // CreatedBy, UpdatedBy, UpdatedDate and Bytes to SetHide; SetHide runs second,
                    // so the unhide step cannot undo it.
                    uiModel.Properties.Where(p => p.PropertyName != "Id" && !p.IsForeignKey).ToList().ForEach(p => p.IsHidden = false);
                    //Set visibles merge
                    uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Key).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                    break;
                case UIModelContextTypes.Update:
                    //Set visibles merge
                    uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Key && !p.IsForeignKey && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
                    if (model != null)
                    {
                    }
                    break;
                // View, ViewWithFormat and ModalForm leave visibility unchanged.
                case UIModelContextTypes.View:
                    break;
                case UIModelContextTypes.ViewWithFormat:
                    break;
                case UIModelContextTypes.Grid:
                    // Grid unhides UpdatedDate, Title and the key; each Find is checked for null
                    // because the cached list can lack them when it was first built from a
                    // specificProperties subset.
                    if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "Title") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "Title").IsHidden = false;
                    }
                    if (uiModel.Properties.Find(p => p.PropertyName == "GuidWFActivityUser") != null)
                    {
                        uiModel.Properties.Find(p => p.PropertyName == "GuidWFActivityUser").IsHidden = false;
                    }
                    break;
                case UIModelContextTypes.ModalForm:
                    break;
            }

            //Set default filters for all form controls
            SetDefaultProperties(uiModel);

            // The model is returned after SetDefaultProperties, so callers receive it with the
            // visibility rules and defaults already applied.
            return uiModel;
        }
        #endregion
    }
}
