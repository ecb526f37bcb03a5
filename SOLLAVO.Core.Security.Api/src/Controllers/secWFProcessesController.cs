/*
 * Serves secWFProcess records as JSON responses and as UI metadata. Create, bulk create, count,
 * query, key lookup, update and delete convert between secWFProcessModel and secWFProcess, forward
 * to secWFProcessesBR.Instance, and wrap the outcome with ResolveApiResponse or, for non-REST
 * calls, Content or Json. GetProperties builds the property definitions for the entity and keeps
 * them in _properties. GetContextModel builds a UIModel from those definitions, changes their
 * visibility for the form mode and then calls SetDefaultProperties. Query paths run GetByForShow,
 * which fetches, binds each item to a model, wraps the models in a Search UIModel and passes it
 * through Showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using SOLLAVO.Core.Api;
using SOLLAVO.Core.Api.Controllers;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.Api.Models.secWFProcesses;
using SOLLAVO.Core.Security.Api.Controllers;
using SOLLAVO.Core.Entities;
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;

namespace SOLLAVO.Core.Security.Api.Controllers
{
	/// <summary>
	/// Endpoints for secWFProcess records under the SOLLAVOCoreSecurity area. The work is delegated
	/// to secWFProcessesBR.Instance. Every member is marked IgnoreApi, so none of them appear in
	/// generated API descriptions.
	/// </summary>
	[ApiController, Area(@"SOLLAVOCoreSecurity"), Route("[area]/[controller]")]
	public class secWFProcessesController : ControllerBase<secWFProcessModel>
	{
        private ControllerEventArgs<secWFProcessModel> e = null;
        /// <summary>
        /// Holds the list built by the first GetProperties call on this controller instance. Later
        /// calls return this same list, whatever mode, key or specific properties they pass.
        /// GetContextModel changes IsHidden on the objects in it, so those changes stay in the
        /// cache.
        /// </summary>
        private List<PropertyDefinition> _properties = null;

        /// <summary>
        /// The five virtual UI hooks below have empty bodies, so the filter, export-action,
        /// download, show and UI-settings events leave their arguments unchanged for this entity.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualFilterShowing(object sender, SOLLAVO.Core.Api.MyEventArgs<UIModel<secWFProcessModel>> e) { }
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualExportActionsCreated(object sender, MyEventArgs<UIModel<secWFProcessModel>> e) { }
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualDownloading(object sender, MyEventArgs<ContextActionModel<secWFProcessModel>> e) { }
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualShowing(object sender, MyEventArgs<UIModel<secWFProcessModel>> e) { }
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override void OnVirtualUISettings(object sender, MyEventArgs<UIModel<secWFProcessModel>> e) { }
        /// <summary>
        /// Hands back the ValidResult already carried by the arguments, so this controller never
        /// changes the authorization outcome it receives.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override bool? OnAuthorizationBase(AuthorizationEventArgs e) { return e.ValidResult; }
        /// <summary>
        /// Converts the posted item with GetBusinessObject and creates it. The response payload
        /// depends on ReturnType: null gives no payload, the exact string "key" gives only the new
        /// model's Id, and any other value gives the whole model. The comparison is case-sensitive,
        /// so "Key" returns the whole model. Exceptions from Create are not caught here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override ActionResult ApiCreateGen(ApiWrapperCreate<secWFProcessModel> data, ContextRequest contextRequest)
        {
            secWFProcess resultado = Core.Security.BR.secWFProcessesBR.Instance.Create(data.Item.GetBusinessObject(), contextRequest);
            if (data.ReturnType != null){
                    // The model is bound from the object that Create returned, not from data.Item,
                    // so the Id and other values reflect what the business layer hands back.
                    secWFProcessModel dataModel = new secWFProcessModel(resultado);
                if (data.ReturnType == "key"){
                    return ResolveApiResponse("success", null, null, dataModel.Id);
                }else{
                    return ResolveApiResponse("success", null, null, dataModel);
                }
            }else{
                return ResolveApiResponse("success", null, null, null);
            }
        }
        /// <summary>
        /// Converts every item in data.Items before any call to the business layer, then makes one
        /// CreateBulk call with the whole list. An empty Items list sends an empty list to
        /// CreateBulk. A null Items list throws in the foreach. The response carries no payload,
        /// and exceptions from conversion or CreateBulk are not caught here.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override ActionResult ApiCreateBulkGen(ApiWrapperCreate<secWFProcessModel> data, ContextRequest contextRequest)
        {
            List<secWFProcess> lstBusinessObjects = new List<secWFProcess>();
            foreach (var item in data.Items)
            {
                lstBusinessObjects.Add(item.GetBusinessObject());
            }
            Core.Security.BR.secWFProcessesBR.Instance.CreateBulk(lstBusinessObjects, contextRequest);
            return ResolveApiResponse("success", null, null, null);
        }
        /// <summary>
        /// Forwards all arguments unchanged to GetByJson, so the context check and the REST error
        /// handling there also apply to this entry point.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override ActionResult ApiGetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            return GetByJson(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
        }
        /// <summary>
        /// Runs the base JSON query after making sure there is a usable context. Non-REST callers
        /// get exceptions raised to them. REST callers get exceptions turned into an anonymous JSON
        /// object with result "error", error "exception" and the message, which is a different
        /// shape from the ResolveApiResponse envelope used elsewhere in this controller.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected ActionResult GetByJson(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, object[] extraParams)
        {
            // If the passed context lacks a Company or a User, or is itself null, it is replaced
            // wholesale by GetContextRequest. Any other settings on the partial context, such as a
            // custom query, are dropped.
            if (!(contextRequest != null && contextRequest.Company != null && contextRequest.User != null))
            {
                contextRequest = GetContextRequest();
            }
            if (!IsRESTRequest)
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            
            try
            {
                return GetByJsonBase(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);
            }
            catch (Exception x)
            {
                return Json(new { result = "error", error = "exception", errorDescription = x.Message });
            }


        }
        /// <summary>
        /// The filter string goes to GetCount unchanged, and the integer count is returned as the
        /// success payload. A count of zero still returns "success".
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override ActionResult ApiGetByCount(string filter, ContextRequest contextRequest)
        {
            int result = Core.Security.BR.secWFProcessesBR.Instance.GetCount(filter, contextRequest);
            return ResolveApiResponse("success", null, null, result);
        }
        /// <summary>
        /// Calls GetByKey with dec set to true, so id must already be a plain Guid string and is
        /// not decoded with GetPropertyKey. An unknown key yields a null model that is still
        /// reported as "success". A malformed id makes the Guid constructor throw, and nothing here
        /// catches it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override ActionResult ApiGetByKeyJson(string id, ContextRequest contextRequest)
        {
            secWFProcessModel result = GetByKey(id, contextRequest, true);
            return ResolveApiResponse("success", null, null, result);
        }

        /// <summary>
        /// Conversion of the models runs before the try block, so conversion errors escape
        /// uncaught. The whole list then goes to one Delete call. On success, REST callers get a
        /// success envelope and other callers get the plain text "ok". On failure, REST callers get
        /// an error envelope with the exception message and other callers get the bare message
        /// serialized as JSON.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override ActionResult ApiDeleteGen(List<secWFProcessModel> models, ContextRequest contextRequest)
        {
            List<secWFProcess> lstBusinessObjects = new List<secWFProcess>();
            foreach (secWFProcessModel item in models)
            {
                lstBusinessObjects.Add(item.GetBusinessObject());
            }
            try
            {
                Core.Security.BR.secWFProcessesBR.Instance.Delete(lstBusinessObjects, contextRequest);
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }else{
                    return Content("ok");
                }
            }
            catch (Exception x)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", x.Message, null);
                }

                return Json(x.Message);
            }
        }

        /// <summary>
        /// Updates the records one at a time. If the query names specific properties, each object
        /// goes through UpdateAgile; otherwise each goes through Update. An exception ends the loop
        /// at that object, and the objects before it have already been passed to the business
        /// layer. The responses match ApiDeleteGen: an envelope for REST callers and "ok" or the
        /// JSON message for others.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        protected override ActionResult ApiUpdateGen(List<secWFProcessModel> models, ContextRequest contextRequest)
        {
            List<secWFProcess> lstBusinessObjects = new List<secWFProcess>();
            foreach (secWFProcessModel item in models)
            {
                lstBusinessObjects.Add(item.GetBusinessObject());
            }
            try
            {
                // Reads contextRequest.CustomQuery.SpecificProperties inside the try block, so a
                // null context, query or list surfaces through the catch as an error response
                // rather than as an unhandled exception. For example, SpecificProperties holding
                // {"Title"} sends every object through UpdateAgile.
                if (contextRequest.CustomQuery.SpecificProperties.Count > 0)
                {
                    foreach (secWFProcess obj in lstBusinessObjects)
                    {
                        SOLLAVO.Core.Security.BR.secWFProcessesBR.Instance.UpdateAgile(obj, contextRequest);
                    }
                }
                else
                {
                    foreach (secWFProcess obj in lstBusinessObjects)
                    {
                        SOLLAVO.Core.Security.BR.secWFProcessesBR.Instance.Update(obj, contextRequest);
                    }
                }
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("success", null, null, null);
                }else{
                    return Content("ok");
                }
            }
            catch (Exception x)
            {
                if (IsRESTRequest)
                {
                    return ResolveApiResponse("error", "exception", x.Message, null);
                }
                return Json(x.Message);
            }
        }

        private void Validations(secWFProcessModel model)
        {

            
        }

        [ApiExplorerSettings(IgnoreApi = true)]
		public object Authorization(object context)
		{
            return context;
        }
        /// <summary>
        /// Loads every record with an empty filter, using a ContextRequest created here with Title
        /// in ascending order instead of the current request's context. Each record is bound into a
        /// new model, and the list keeps the order returned by GetBy.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]

        public List<secWFProcessModel> GetAll()
        {
            List<secWFProcess> lstBusinessObjects = SOLLAVO.Core.Security.BR.secWFProcessesBR.Instance.GetBy("",
                new ContextRequest()
                {
                    CustomQuery = new CustomQuery(){
                OrderBy = "Title",
                SortDirection = SortDirection.Ascending
            }
                    
                });
            List<secWFProcessModel> lstModels = new List<secWFProcessModel>();
            secWFProcessModel itemModel = null;
            foreach (var item in lstBusinessObjects)
            {
                itemModel = new secWFProcessModel();
                itemModel.Bind(item);
                lstModels.Add(itemModel);
            }
            return lstModels;
        }
        
        /// <summary>
        /// Shorthand for the full overload with decripted false and no id, so any route "id" is
        /// decoded with GetPropertyKey.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, params string[] specificProperties)
        {
            return GetProperties(uiModel, false, null, specificProperties);
        }
        
        /// <summary>
        /// Builds one PropertyDefinition per scalar column and one per navigation relation, each in
        /// its own block. With no specific properties, every block is added. Otherwise a block is
        /// added only when its PropertyName is in specificProperties, matched exactly and
        /// case-sensitively. The list is built only while _properties is null. After that the
        /// cached list is returned without looking at the arguments.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        protected override List<PropertyDefinition> GetProperties(UIModel uiModel, bool decripted, Guid? id, params string[] specificProperties)
        {
            // getAll becomes false only when at least one name is given. For example,
            // {"Title","secWFState"} yields just Title (Order 101) and secWFState (Order 119),
            // while null or an empty array yields all 24 definitions.
            bool getAll = true;
            if (specificProperties != null && specificProperties.Length > 0)
            {
                getAll = false;
            }
            List<CustomProperty> lstCustomProperties = new List<CustomProperty>();
            if (_properties == null)
            {
           
               List<PropertyDefinition> lstProperties = new List<PropertyDefinition>();
                // The key comes from route data or the query string under "id". It is left as read
                // when decripted is true and id has no value.
                string propertyKey = GetRouteDataOrQueryParam("id");
                if (propertyKey != null)
                {
                    if (!decripted)
                    {
                        // Dashes are turned back into slashes before GetPropertyKey reads the
                        // value for "GuidProcess", the same Replace that GetByKey applies before
                        // it decodes a key.
                        propertyKey = SOLLAVO.Core.Entities.Utils.GetPropertyKey(propertyKey.Replace("-", "/"), "GuidProcess");
                    }else
                    {
                        if (id.HasValue)
                            propertyKey = id.Value.ToString();
                    }
                }
     
                bool result = true;
				bool isContext = false;
                
                if (uiModel.ContextType == UIModelContextTypes.Edit || uiModel.ContextType == UIModelContextTypes.Detail || uiModel.ContextType == UIModelContextTypes.DetailPopup){
					isContext = true;
				}
                
                // result is reset to getAll before every block, so the test in each block depends
                // only on getAll and on whether that block's own name was requested.
                result = getAll;
                // GuidProcess is tagged SystemProperties.Id and starts hidden. GetContextModel
                // relies on that tag: Edit does not unhide it, and Detail and Search do.
                if (result || specificProperties.Contains("GuidProcess")){
                    lstCustomProperties = new List<CustomProperty>();
                    lstProperties.Add(new PropertyDefinition { Order = 100,CustomProperties = lstCustomProperties,PropertyName = "GuidProcess", MaxLength = 0, IsRequired = true, IsHidden = true,  SystemProperty = SystemProperties.Id, IsDefaultProperty = false, SortBy = @"GuidProcess", TypeName = @"Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("Title")){
                    lstCustomProperties = new List<CustomProperty>();
                    lstProperties.Add(new PropertyDefinition { Order = 101,CustomProperties = lstCustomProperties,PropertyName = "Title", MaxLength = 255, IsRequired = true, IsDefaultProperty = true, SortBy = @"Title", TypeName = @"String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("GuidBusinessObject")){
                    lstCustomProperties = new List<CustomProperty>();
                    // IsForeignKey marks this Guid column. The Detail and Edit cases in
                    // GetContextModel skip foreign keys when unhiding, so GuidBusinessObject keeps
                    // whatever IsHidden value it already has in those modes.
                    lstProperties.Add(new PropertyDefinition { Order = 102,  IsForeignKey = true,CustomProperties = lstCustomProperties,PropertyName = "GuidBusinessObject", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = @"GuidBusinessObject", TypeName = @"Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("CreatedDate")){
                    lstCustomProperties = new List<CustomProperty>();
                    // The four audit columns, CreatedDate, CreatedBy, UpdatedBy and UpdatedDate,
                    // carry SystemProperty tags. The Detail case in GetContextModel passes any
                    // property with a tag other than Id to SetHide.
                    lstProperties.Add(new PropertyDefinition { Order = 103,CustomProperties = lstCustomProperties,PropertyName = "CreatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"CreatedDate", SystemProperty = SystemProperties.CreatedDate, TypeName = @"DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("CreatedBy")){
                    lstCustomProperties = new List<CustomProperty>();
                    lstProperties.Add(new PropertyDefinition { Order = 104,CustomProperties = lstCustomProperties,PropertyName = "CreatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"CreatedBy", SystemProperty = SystemProperties.CreatedBy, TypeName = @"Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("UpdatedBy")){
                    lstCustomProperties = new List<CustomProperty>();
                    lstProperties.Add(new PropertyDefinition { Order = 105,CustomProperties = lstCustomProperties,PropertyName = "UpdatedBy", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"UpdatedBy", SystemProperty = SystemProperties.UpdatedBy, TypeName = @"Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("UpdatedDate")){
                    lstCustomProperties = new List<CustomProperty>();
                    // UpdatedDate takes Order 132 rather than 106, so by Order it comes after
                    // every other definition here, including the navigation ones at 116 to 124. No
                    // definition in this list uses 106. It is also the only definition with
                    // IsUpdatedDate set, and GetContextModel sorts by it in descending order by
                    // default.
                    lstProperties.Add(new PropertyDefinition { Order = 132,CustomProperties = lstCustomProperties,PropertyName = "UpdatedDate", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"UpdatedDate" , IsUpdatedDate = true, SystemProperty = SystemProperties.UpdatedDate, TypeName = @"DateTime", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("ProcessKey")){
                    lstCustomProperties = new List<CustomProperty>();
                    lstProperties.Add(new PropertyDefinition { Order = 107,CustomProperties = lstCustomProperties,PropertyName = "ProcessKey", MaxLength = 100, Nullable = true, IsDefaultProperty = false, SortBy = @"ProcessKey", TypeName = @"String", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("GuidBizObjProperty")){
                    lstCustomProperties = new List<CustomProperty>();
                    lstProperties.Add(new PropertyDefinition { Order = 108,  IsForeignKey = true,CustomProperties = lstCustomProperties,PropertyName = "GuidBizObjProperty", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"GuidBizObjProperty", TypeName = @"Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("GuidDefaultState")){
                    lstCustomProperties = new List<CustomProperty>();
                    lstProperties.Add(new PropertyDefinition { Order = 109,  IsForeignKey = true,CustomProperties = lstCustomProperties,PropertyName = "GuidDefaultState", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"GuidDefaultState", TypeName = @"Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("GuidPropertyUserWaiting")){
                    lstCustomProperties = new List<CustomProperty>();
                    lstProperties.Add(new PropertyDefinition { Order = 110,  IsForeignKey = true,CustomProperties = lstCustomProperties,PropertyName = "GuidPropertyUserWaiting", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"GuidPropertyUserWaiting", TypeName = @"Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("GuiBusinessObjectUsersWaiting")){
                    lstCustomProperties = new List<CustomProperty>();
                    lstProperties.Add(new PropertyDefinition { Order = 111,  IsForeignKey = true,CustomProperties = lstCustomProperties,PropertyName = "GuiBusinessObjectUsersWaiting", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"GuiBusinessObjectUsersWaiting", TypeName = @"Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("AutoStart")){
                    lstCustomProperties = new List<CustomProperty>();
                    lstProperties.Add(new PropertyDefinition { Order = 112,CustomProperties = lstCustomProperties,PropertyName = "AutoStart", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = @"AutoStart", TypeName = @"Boolean", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("GuidPropertyUsersWaiting")){
                    lstCustomProperties = new List<CustomProperty>();
                    lstProperties.Add(new PropertyDefinition { Order = 113,  IsForeignKey = true,CustomProperties = lstCustomProperties,PropertyName = "GuidPropertyUsersWaiting", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"GuidPropertyUsersWaiting", TypeName = @"Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                if (result || specificProperties.Contains("GuidPropertyAuthor")){
                    lstCustomProperties = new List<CustomProperty>();
                    lstProperties.Add(new PropertyDefinition { Order = 114,  IsForeignKey = true,CustomProperties = lstCustomProperties,PropertyName = "GuidPropertyAuthor", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"GuidPropertyAuthor", TypeName = @"Guid", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                result = getAll;
                // Bytes is an Int32 column tagged SystemProperties.ResponsableBytes, so it is
                // treated like the audit columns when Detail hides system properties.
                if (result || specificProperties.Contains("Bytes")){
                    lstCustomProperties = new List<CustomProperty>();
                    lstProperties.Add(new PropertyDefinition { Order = 115,CustomProperties = lstCustomProperties,PropertyName = "Bytes", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"Bytes", SystemProperty = SystemProperties.ResponsableBytes, TypeName = @"Int32", IsNavigationProperty = false, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/"});
                }
                // Navigation Properties
                result = getAll;
                // Each navigation block starts a fresh CustomProperty list holding Fk,
                // FiltrablePropertyPathName and BusinessObjectSetName. This Selector relation
                // fills its choices through "GetAll" on the secBizObjProperties set, shows Name
                // and stores GuidBizObjProperty.
                if (result || specificProperties.Contains("secBizObjProperty"))
                {
                    lstCustomProperties = new List<CustomProperty>();
                    lstCustomProperties.Add(new CustomProperty { Name = "Fk", Value = "secWFProcesses"});
                    lstCustomProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBizObjProperty.GuidBizObjProperty"});
                    lstCustomProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = @"secBizObjProperties"});
                    lstProperties.Add(new PropertyDefinition { Order = 116,     ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secBizObjProperty", BusinessObjectSet = "secBizObjProperties",NavigationPropertyType = NavigationPropertyTypes.Selector, PropertyNavigationKey = "GuidBizObjProperty", PropertyNavigationText = "Name", GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidBizObjProperty",CustomProperties = lstCustomProperties, PropertyName = @"secBizObjProperty", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"secBizObjProperty.Name", TypeName = @"SOLLAVOCoreSecurityModel.secBizObjProperty", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secBizObjProperties"});
                }
                result = getAll;
                if (result || specificProperties.Contains("secBusinessObject"))
                {
                    lstCustomProperties = new List<CustomProperty>();
                    lstCustomProperties.Add(new CustomProperty { Name = "Fk", Value = "secWFProcesses"});
                    lstCustomProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBusinessObject.GuidBusinessObject"});
                    lstCustomProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = @"secBusinessObjects"});
                    // This relation is a SimpleDropDown rather than a Selector. It is required,
                    // like the GuidBusinessObject column it resolves, and it sorts on the related
                    // Name.
                    lstProperties.Add(new PropertyDefinition { Order = 117,     ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secBusinessObject", BusinessObjectSet = "secBusinessObjects",NavigationPropertyType = NavigationPropertyTypes.SimpleDropDown, PropertyNavigationKey = "GuidBusinessObject", PropertyNavigationText = "Name", GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidBusinessObject",CustomProperties = lstCustomProperties, PropertyName = @"secBusinessObject", MaxLength = 0, IsRequired = true, IsDefaultProperty = false, SortBy = @"secBusinessObject.Name", TypeName = @"SOLLAVOCoreSecurityModel.secBusinessObject", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secBusinessObjects"});
                }
                result = getAll;
                // This is a many-valued relation (IsNavigationPropertyMany), so it sets no
                // NavigationPropertyType, navigation key or GetMethod values, and its Fk value is
                // the singular "secWFProcess".
                if (result || specificProperties.Contains("secWFActivities"))
                {
                    lstCustomProperties = new List<CustomProperty>();
                    lstCustomProperties.Add(new CustomProperty { Name = "Fk", Value = "secWFProcess"});
                    lstCustomProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFActivities.GuidWFActivity"});
                    lstCustomProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = @"secWFActivities"});
                    lstProperties.Add(new PropertyDefinition { Order = 118,     ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secWFActivity", BusinessObjectSet = "secWFActivities",CustomProperties = lstCustomProperties, PropertyName = @"secWFActivities", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"secWFActivities.Title", TypeName = @"SOLLAVOCoreSecurityModel.secWFActivity", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = @"SOLLAVOCoreSecurity/secWFActivities"});
                }
                result = getAll;
                // Two definitions point at the secWFStates set. secWFState is a single Selector
                // shown by Title, and secWFStates, the next block, is the many-valued collection.
                // Their Fk values differ ("secWFProcesses" and "secWFProcess"), as do their
                // PropertyNames.
                if (result || specificProperties.Contains("secWFState"))
                {
                    lstCustomProperties = new List<CustomProperty>();
                    lstCustomProperties.Add(new CustomProperty { Name = "Fk", Value = "secWFProcesses"});
                    lstCustomProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFState.GuidWFState"});
                    lstCustomProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = @"secWFStates"});
                    lstProperties.Add(new PropertyDefinition { Order = 119,     ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secWFState", BusinessObjectSet = "secWFStates",NavigationPropertyType = NavigationPropertyTypes.Selector, PropertyNavigationKey = "GuidWFState", PropertyNavigationText = "Title", GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Title", GetMethodDisplayValue = "GuidWFState",CustomProperties = lstCustomProperties, PropertyName = @"secWFState", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"secWFState.Title", TypeName = @"SOLLAVOCoreSecurityModel.secWFState", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secWFStates"});
                }
                result = getAll;
                if (result || specificProperties.Contains("secWFStates"))
                {
                    lstCustomProperties = new List<CustomProperty>();
                    lstCustomProperties.Add(new CustomProperty { Name = "Fk", Value = "secWFProcess"});
                    lstCustomProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secWFStates.GuidWFState"});
                    lstCustomProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = @"secWFStates"});
                    lstProperties.Add(new PropertyDefinition { Order = 120,     ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secWFState", BusinessObjectSet = "secWFStates",CustomProperties = lstCustomProperties, PropertyName = @"secWFStates", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"secWFStates.Title", TypeName = @"SOLLAVOCoreSecurityModel.secWFState", IsNavigationProperty = true, IsNavigationPropertyMany = true, PathName = @"SOLLAVOCoreSecurity/secWFStates"});
                }
                result = getAll;
                // Four relations target secBizObjProperties, and their Fk values tell them apart.
                // secBizObjProperty uses "secWFProcesses", secPropertyUserWaiting
                // "secWFProcesses1", secPropertyUsersWaiting "secWFProcesses2" and
                // secAuthorProperty "secWFProcesses3". Any new relation to the same set needs its
                // own value.
                if (result || specificProperties.Contains("secPropertyUserWaiting"))
                {
                    lstCustomProperties = new List<CustomProperty>();
                    lstCustomProperties.Add(new CustomProperty { Name = "Fk", Value = "secWFProcesses1"});
                    lstCustomProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secPropertyUserWaiting.GuidBizObjProperty"});
                    lstCustomProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = @"secBizObjProperties"});
                    lstProperties.Add(new PropertyDefinition { Order = 121,     ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secBizObjProperty", BusinessObjectSet = "secBizObjProperties",NavigationPropertyType = NavigationPropertyTypes.Selector, PropertyNavigationKey = "GuidBizObjProperty", PropertyNavigationText = "Name", GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidBizObjProperty",CustomProperties = lstCustomProperties, PropertyName = @"secPropertyUserWaiting", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"secPropertyUserWaiting.Name", TypeName = @"SOLLAVOCoreSecurityModel.secBizObjProperty", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secBizObjProperties"});
                }
                result = getAll;
                // This relation shares the Fk value "secWFProcesses1" with secPropertyUserWaiting
                // but targets secBusinessObjects. It therefore differs from the required
                // secBusinessObject relation ("secWFProcesses") in both Fk value and nullability.
                if (result || specificProperties.Contains("secBizObjUsersWaiting"))
                {
                    lstCustomProperties = new List<CustomProperty>();
                    lstCustomProperties.Add(new CustomProperty { Name = "Fk", Value = "secWFProcesses1"});
                    lstCustomProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secBizObjUsersWaiting.GuidBusinessObject"});
                    lstCustomProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = @"secBusinessObjects"});
                    lstProperties.Add(new PropertyDefinition { Order = 122,     ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secBusinessObject", BusinessObjectSet = "secBusinessObjects",NavigationPropertyType = NavigationPropertyTypes.SimpleDropDown, PropertyNavigationKey = "GuidBusinessObject", PropertyNavigationText = "Name", GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidBusinessObject",CustomProperties = lstCustomProperties, PropertyName = @"secBizObjUsersWaiting", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"secBizObjUsersWaiting.Name", TypeName = @"SOLLAVOCoreSecurityModel.secBusinessObject", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secBusinessObjects"});
                }
                result = getAll;
                if (result || specificProperties.Contains("secPropertyUsersWaiting"))
                {
                    lstCustomProperties = new List<CustomProperty>();
                    lstCustomProperties.Add(new CustomProperty { Name = "Fk", Value = "secWFProcesses2"});
                    lstCustomProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secPropertyUsersWaiting.GuidBizObjProperty"});
                    lstCustomProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = @"secBizObjProperties"});
                    lstProperties.Add(new PropertyDefinition { Order = 123,     ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secBizObjProperty", BusinessObjectSet = "secBizObjProperties",NavigationPropertyType = NavigationPropertyTypes.Selector, PropertyNavigationKey = "GuidBizObjProperty", PropertyNavigationText = "Name", GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidBizObjProperty",CustomProperties = lstCustomProperties, PropertyName = @"secPropertyUsersWaiting", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"secPropertyUsersWaiting.Name", TypeName = @"SOLLAVOCoreSecurityModel.secBizObjProperty", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secBizObjProperties"});
                }
                result = getAll;
                if (result || specificProperties.Contains("secAuthorProperty"))
                {
                    lstCustomProperties = new List<CustomProperty>();
                    lstCustomProperties.Add(new CustomProperty { Name = "Fk", Value = "secWFProcesses3"});
                    lstCustomProperties.Add(new CustomProperty { Name = "FiltrablePropertyPathName", Value = "secAuthorProperty.GuidBizObjProperty"});
                    lstCustomProperties.Add(new CustomProperty { Name = "BusinessObjectSetName", Value = @"secBizObjProperties"});
                    lstProperties.Add(new PropertyDefinition { Order = 124,     ModuleKey = "SOLLAVOCoreSecurity", BusinessObjectKey = "secBizObjProperty", BusinessObjectSet = "secBizObjProperties",NavigationPropertyType = NavigationPropertyTypes.Selector, PropertyNavigationKey = "GuidBizObjProperty", PropertyNavigationText = "Name", GetMethodName = "GetAll", GetMethodParameters = "", GetMethodDisplayText = "Name", GetMethodDisplayValue = "GuidBizObjProperty",CustomProperties = lstCustomProperties, PropertyName = @"secAuthorProperty", MaxLength = 0, Nullable = true, IsDefaultProperty = false, SortBy = @"secAuthorProperty.Name", TypeName = @"SOLLAVOCoreSecurityModel.secBizObjProperty", IsNavigationProperty = true, IsNavigationPropertyMany = false, PathName = @"SOLLAVOCoreSecurity/secBizObjProperties"});
                }
                
                // Stores the freshly built list before returning it, so later calls on this
                // instance get back the same objects.
                _properties = lstProperties;
                return _properties;
            }
            return _properties;
        }



        /// <summary>
        /// Builds event arguments around the model, lets OnVirtualLayoutSettings adjust them, and
        /// writes the resulting UIModel back through the ref parameter, so the caller sees any
        /// model the hook substituted.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private void Showing(ref UIModel<secWFProcessModel> uiModel)
        {
            var e = new MyEventArgs<UIModel<secWFProcessModel>>
            {
                UIModel = uiModel
            };

            OnVirtualLayoutSettings(this, e);

            // This test reads the controller's ContextRequest property, not the contextRequest
            // argument passed to GetByForShow. When the API wrapper requests all fields, every
            // property on the model is unhidden, undoing the per-mode choices from
            // GetContextModel.
            if (ContextRequest != null && ContextRequest.ApiWrapper != null && ContextRequest.ApiWrapper.AllFields)
            {
                e.UIModel.Properties.ForEach(p => p.IsHidden = false);
            }


            if (e != null)
            {
                uiModel = e.UIModel;
            }
        }
		[ApiExplorerSettings(IgnoreApi = true)]
        protected override UIModel<secWFProcessModel> GetByForShow(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            // The caller's filter is URL-decoded, then the "q" query value is appended directly
            // to it with no separator.
            filter = HttpUtility.UrlDecode(filter);
            // For example, a filter "a" with ?q=b becomes "ab". A missing or empty "q" leaves the
            // decoded filter unchanged, and without a Request object the query string is not read
            // at all.
            if (Request != null)
                if (!string.IsNullOrEmpty(Request.Query["q"].ToString()))
                    filter += Request.Query["q"].ToString();

            // Unlike GetByJson, a missing context is not filled by GetContextRequest here. A new
            // ContextRequest is created and only its CurrentContext is set.
            if (contextRequest == null)
            {
                contextRequest = new ContextRequest();
                contextRequest.CurrentContext = Context.CurrentContext;
            }
            // Paging, ordering, the use mode and the extra parameters all go straight to the
            // business layer. This method does no paging or sorting of its own.
            List<secWFProcess> lstBusinessObject = Core.Security.BR.secWFProcessesBR.Instance.GetBy(filter, pageSize, page, orderBy, orderDir, GetUseMode(), contextRequest, extraParams);
            secWFProcessModel model = null;

            List<secWFProcessModel> lstModels = new List<secWFProcessModel>();
            foreach (secWFProcess item in lstBusinessObject)
            {
                model = new secWFProcessModel();
                model.Bind(item);
                lstModels.Add(model);
            }           
            // The Search form mode unhides Title, UpdatedDate and GuidProcess on the shared
            // property definitions before the items are attached.
            UIModel<secWFProcessModel> uiModel = GetContextModel(UIModelContextTypes.Search, null);
            uiModel.Items = lstModels;

            Showing(ref uiModel);

            return uiModel;
        }

		/// <summary>
		/// Reuses GetByForShow and drops the UI wrapper, so the "q" query value, the Showing hooks
		/// and the Search model setup all still run for plain list queries.
		/// </summary>
		[ApiExplorerSettings(IgnoreApi = true)]

        protected override List<secWFProcessModel> GetBy(string filter, int? pageSize, int? page, string orderBy, string orderDir, ContextRequest contextRequest, params object[] extraParams)
        {
            UIModel<secWFProcessModel> uimodel = GetByForShow(filter, pageSize, page, orderBy, orderDir, contextRequest, extraParams);

            return uimodel.Items;
        }
        /// <summary>
        /// Looks up by key without includes, and with dec choosing how the id is read.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
                
        protected secWFProcessModel GetByKey(string id, ContextRequest contextRequest, bool dec)
        {
            return GetByKey(id, null, contextRequest, dec);
        }
        /// <summary>
        /// Looks up with includes and no context, so the main overload always falls back to
        /// GetContextRequest.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
                
        protected secWFProcessModel GetByKey(string id, string includes, bool dec)
        {
            return GetByKey(id, includes, null, dec);
        }
        /// <summary>
        /// Reads the key and loads one record with the requested includes. Given a key and a
        /// context, it returns a bound model or null.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
                
        protected secWFProcessModel GetByKey(string id, string includes, ContextRequest contextRequest, bool dec)
        {
            secWFProcessModel result = null;
            ControllerEventArgs<secWFProcessModel> e = null;
            // Dashes are turned into slashes before decoding. For example, an encoded key "ab-cd"
            // reaches GetPropertyKey as "ab/cd". A null id throws here, before any lookup.
            string propertyKey = id.Replace("-", "/");
            
            bool cancel = false;
            secWFProcessModel item = null;

            if (e != null)
            {
                cancel = e.Cancel;
                item = e.Item;
            }
            
            if (!cancel && item == null)
            {
                Guid guidKey = Guid.Empty;

                if (dec){
                    // With dec set, id must be a Guid string the Guid constructor accepts, such as
                    // a 32-digit hex value with or without hyphens. Any other text throws a
                    // FormatException.
                    guidKey = new Guid(id);
                }else{
                    guidKey = new Guid(SOLLAVO.Core.Entities.Utils.GetPropertyKey(propertyKey, null));
                }
                result = new secWFProcessModel();
                // A null context is replaced by GetContextRequest. GetByForShow handles a null
                // context differently, by creating a new ContextRequest.
                if (contextRequest == null)
                {
                    contextRequest = GetContextRequest();
                }
                secWFProcess businessObject = SOLLAVO.Core.Security.BR.secWFProcessesBR.Instance.GetByKey(guidKey, GetUseMode(), contextRequest, includes);
                
                // An unknown key returns null straight away, so callers must check for null before
                // using the model. IsNew is set only on models that were found.
                if (businessObject != null)
                    result.Bind(businessObject);
                else
                    return null;
                
            }else{
                result = item;
            }
			// Marks the bound model as an existing record rather than a new one.
			result.IsNew = false;
            return result;
        }

        /// <summary>
        /// Builds the model with no decoded id, so GetProperties reads the route "id" through
        /// GetPropertyKey if the cache is still empty.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
                
        protected override UIModel<secWFProcessModel> GetContextModel(UIModelContextTypes formMode, secWFProcessModel model)
        {
            return GetContextModel(formMode, model, false, null);
        }

        /// <summary>
        /// Fills in fixed entity, module and controller keys and loads the property definitions. It
        /// then sets the default sort to UpdatedDate descending, changes visibility according to
        /// formMode, and finally calls SetDefaultProperties. Export, DetailPopup and Undefined
        /// leave visibility as the definitions set it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        private
        UIModel<secWFProcessModel> GetContextModel(UIModelContextTypes formMode, secWFProcessModel model, bool decript, Guid? id)
        {
            var uiModel = new UIModel<secWFProcessModel>(true, @"secWFProcesses");
            
                uiModel.UseMode = GetUseMode();
                
                uiModel.Controller = this;
                uiModel.OverrideApp = GetOverrideApp(null);
                uiModel.ContextType = formMode;
                
                uiModel.Id = @"secWFProcess";
                uiModel.ModuleKey = "SOLLAVOCoreSecurity";
                uiModel.ModuleNamespace = "SOLLAVO.Core.Security";
                uiModel.EntityKey = "secWFProcess";
                uiModel.EntitySetName = "secWFProcesses";
                uiModel.AreaAction = "SOLLAVOCoreSecurity";
            uiModel.ControllerAction = "secWFProcesses";
            uiModel.PropertyKeyName = "GuidProcess";
                // The returned list is the instance held in _properties, so the IsHidden changes
                // made below act on the cached definitions and carry over to later calls on this
                // controller instance.
                uiModel.Properties = GetProperties(uiModel, decript, id);
                uiModel.SortBy = "UpdatedDate";
                uiModel.SortDirection = UIModelSortDirection.Descending;
                switch (formMode)
                {
                    case UIModelContextTypes.Detail:
                // Detail first unhides everything that is not named "Id" and is not a foreign key,
                // then passes system properties other than Id to SetHide. For example, CreatedDate
                // is unhidden and then handed to SetHide, GuidProcess (tag Id) stays unhidden, and
                // GuidBusinessObject (foreign key) keeps its earlier state.
                uiModel.Properties.Where(p => p.PropertyName != "Id" && p.IsForeignKey == false).ToList().ForEach(p => p.IsHidden = false);
                uiModel.Properties.Where(p => p.SystemProperty.HasValue && p.SystemProperty != SystemProperties.Id).ToList().ForEach(p => uiModel.SetHide(p.PropertyName));
                        break;
                    case UIModelContextTypes.Edit:
                // A property with no SystemProperty compares as not equal to Id, so ordinary
                // columns are unhidden. GuidProcess is left as it was because of its Id tag, and
                // the audit columns, which are neither Id nor foreign keys, become visible in
                // Edit.
                uiModel.Properties.Where(p => p.SystemProperty != SystemProperties.Id && p.IsForeignKey == false && p.PropertyName != "Id").ToList().ForEach(p => p.IsHidden = false);
										if (model != null){}
                        break;

                    case UIModelContextTypes.Export:
                        break;

                    case UIModelContextTypes.DetailPopup:
                        break;

                    case UIModelContextTypes.Search:
                        // Find returns null when a definition is absent, for example when the
                        // cache was built from a specific-property list without Title. The null
                        // checks skip the update in that case.
                        if (uiModel.Properties.Find(p => p.PropertyName == "Title") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "Title").IsHidden = false;
                        }
                        if (uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "UpdatedDate").IsHidden = false;
                        }
                        if (uiModel.Properties.Find(p => p.PropertyName == "GuidProcess") != null)
                        {
                            uiModel.Properties.Find(p => p.PropertyName == "GuidProcess").IsHidden = false;
                        }
                        break;

                    case UIModelContextTypes.Undefined:
                        break;
                }

                // Runs after all visibility changes, so whatever SetDefaultProperties applies is
                // based on the final per-mode state.
                SetDefaultProperties(uiModel);
                return uiModel;
        }
	}
}
